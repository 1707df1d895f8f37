// Stand-in for UnityEngine's AnimationState: one clip's play position in a legacy Animation; its
// time runs with Time.time while it plays (nothing is animated).
namespace UnityEngine
{
    public class AnimationState
    {
        internal bool playing;
        float start, frozen;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed = 1f;
        public float length { get { return clip ? clip.length : 0f; } }

        public float time
        {
            get { return playing ? (Time.time - start) * speed : frozen; }
            set { frozen = value; start = Time.time - value / Mathf.Max(speed, 0.0001f); }
        }

    }
}
