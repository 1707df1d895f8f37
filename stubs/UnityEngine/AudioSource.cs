// Stand-in for UnityEngine's AudioSource: keeps its settings; a clip counts as playing until its
// length has passed, a looped one until stopped. Nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [System.NonSerialized] private float endTime = -1f;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get { return endTime >= 0f && (m_Loop || Time.time < endTime); } }

        public void Play()
        {
            if (!m_Clip || !isActiveAndEnabled) return;
            endTime = Time.time + m_Clip.length / Mathf.Max(Mathf.Abs(m_Pitch), 0.0001f);
        }

        public void PlayOneShot(AudioClip clip) { }

    }
}
