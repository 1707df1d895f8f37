// Stand-in for UnityEngine's legacy Animation: keeps its clips and which one plays; a state plays
// until its clip's length has passed (states of unknown clips are made on demand with no length).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] private List<string> m_Names = new List<string>();
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();


        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name gets a new, clipless state in this stub, unlike Unity, which
                // returns null.
                if (!states.TryGetValue(name, out s))
                    states[name] = s = new AnimationState { name = name, clip = GetClip(name) };
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Animations.Add(clip);
            m_Names.Add(newName);
            states.Remove(newName);
        }

        public AnimationClip GetClip(string name)
        {
            int i = m_Names.IndexOf(name);
            if (i >= 0) return m_Animations[i];
            return m_Animation && m_Animation.name == name ? m_Animation : null;
        }


        public bool Play(string animation)
        {
            foreach (var s in states.Values) s.playing = false;
            var st = this[animation];
            st.time = 0f;
            st.playing = true;
            // Always true in this stub, even when no clip has that name, unlike Unity, which
            // returns false.
            return true;
        }

        public void Stop() { foreach (var s in states.Values) { s.playing = false; s.time = 0f; } }
        public void Sample() { }

    }
}
