// Stand-in for UnityEngine's ParticleSystem: keeps its timing settings and whether it was played
// (no particles are simulated or drawn).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private uint m_RandomSeed;
        [System.NonSerialized] private bool playing;

        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public uint randomSeed { get { return m_RandomSeed; } set { m_RandomSeed = value; } }

        public void Play() { playing = true; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { playing = false; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
}
