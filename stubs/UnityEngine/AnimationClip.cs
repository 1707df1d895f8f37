// Stand-in for UnityEngine's AnimationClip: a named clip with a length in seconds (the host sets the
// length, since there are no curves to measure).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length = 1f;
        public float length { get { return m_Length; } set { m_Length = value; } }
    }
}
