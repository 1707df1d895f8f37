// Stand-in for UnityEngine's AudioListener: the global volume and pause (nothing is heard).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
