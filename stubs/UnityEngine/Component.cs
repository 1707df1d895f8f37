// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the GameObject link, component
// lookups, enabled (OnEnable/OnDisable), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject?.transform; } }
        public override string name { get { return mGameObject?.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        /// <summary>
        /// A tag missing from the project's tag list just gives false here, while Unity logs an
        /// error that the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) { return mGameObject.tag == t; }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        internal bool mAwoken, mEnableCalled, mStarted;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (mGameObject == null || mDestroyed) return;
                if (value) EngineHost.WakeBehaviour(this);
                else if (mEnableCalled) { mEnableCalled = false; EngineHost.Send(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled { get { return mEnableCalled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();


        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var it = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return it == null ? null : StartCoroutine(it, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || mDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            mCoroutines.Add(c);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in mCoroutines.ToArray()) if (c.mMethod == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in mCoroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time });
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoot;
        internal readonly string mMethod;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        object mWait;
        float mResumeAt;
        int mMinFrame;
        internal bool mDone;
        Coroutine mWaiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            mOwner = owner; mRoot = routine; mMethod = method;
            mStack.Push(routine);
        }

        internal void Stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (mDone) return false;
            if (mWait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount < mMinFrame) return false;
            if (mWait is WaitForSeconds) return Time.time >= mResumeAt;
            if (mWait is Coroutine c) return c.mDone;
            if (mWait is AsyncOperation a) return a.isDone;
            return true;
        }

        internal void Step()
        {
            while (!mDone)
            {
                IEnumerator top = mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(); return; }
                if (mDone) return;
                if (!more)
                {
                    mStack.Pop();
                    if (mStack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                mWait = y;
                mMinFrame = Time.frameCount + 1;
                if (y is IEnumerator e) { mStack.Push(e); continue; }
                if (y is Coroutine c) { if (c.mDone) continue; c.mWaiter = this; return; }
                if (y is AsyncOperation a && a.isDone) continue;
                if (y is WaitForSeconds w) mResumeAt = Time.time + w.mSeconds;
                return;
            }
        }

        void Finish()
        {
            Stop();
            var w = mWaiter;
            mWaiter = null;
            if (w != null && !w.mDone && w.mWait == this) w.Step();
        }
    }
}
