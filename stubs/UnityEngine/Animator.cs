// Stand-in for UnityEngine's Animator: keeps its parameters; the current state is the last state
// played or trigger set (a trigger is taken as moving to the state of that name), so IsName answers
// for it. Nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string mName;
        internal float mTime;
        public bool IsName(string name) { return mName != null && (mName == name || mName.EndsWith("." + name)); }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private float m_Speed = 1f;
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] private string state;
        [System.NonSerialized] private float stateStart;


        void Enter(string name) { state = name; stateStart = Time.time; }

        public void SetTrigger(string name) { Enter(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { mName = state, mTime = (Time.time - stateStart) * m_Speed };
        }
    }
}
