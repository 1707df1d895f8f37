// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent (runtime listeners, plus
// persistent calls - a target Object and a method name - that survive Instantiate as serialized data).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
        public bool hasBoolArgument, boolArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        List<PersistentCall> Persistent { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); } }
        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>
        /// Only the last matching listener is removed here, while Unity's RemoveListener drops
        /// every call with the same target and method.
        /// </summary>
        protected void RemoveCall(Delegate d) { int i = Calls.LastIndexOf(d); if (i >= 0) Calls.RemoveAt(i); }
        public void RemoveAllListeners() { Calls.Clear(); }


        // Host-side (the editor's UnityEventTools.AddPersistentListener): the delegate's target must
        // be a UnityEngine.Object; the call is kept as target + method name.
        // A bool argument is the static argument the inspector stores with the call.
        protected void AddPersistent(Delegate d, bool? argument = null)
        {
            Object t = d.Target as Object;
            if (t == null) throw new ArgumentException("persistent listener target must be a UnityEngine.Object");
            Persistent.Add(new PersistentCall { target = t, methodName = d.Method.Name, hasBoolArgument = argument.HasValue, boolArgument = argument ?? false });
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var pc in Persistent.ToArray())
            {
                if (pc.callState == UnityEventCallState.Off || pc.target == null || string.IsNullOrEmpty(pc.methodName)) continue;
                object[] a = pc.hasBoolArgument ? new object[] { pc.boolArgument } : args;
                MethodInfo m = FindMethod(pc.target.GetType(), pc.methodName, a.Length);
                if (m == null) continue;
                m.Invoke(pc.target, m.GetParameters().Length == 0 ? null : a);
            }
            // DynamicInvoke wraps a listener's exception in TargetInvocationException, while Unity
            // calls the delegate directly, so the listener's own exception comes out.
            foreach (var d in Calls.ToArray()) d.DynamicInvoke(args);
        }

        static MethodInfo FindMethod(Type t, string name, int argc)
        {
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo parameterless = null;
            for (; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(f | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc) return m;
                    if (n == 0) parameterless = parameterless ?? m;
                }
            return parameterless;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
        public void AddPersistentListener(UnityAction<bool> call, bool argument) { AddPersistent(call, argument); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
