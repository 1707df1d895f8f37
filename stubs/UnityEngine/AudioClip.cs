// Stand-in for UnityEngine's AudioClip: a named sound with a length in seconds (no samples are kept).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;
        public float length { get { return m_Length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}
