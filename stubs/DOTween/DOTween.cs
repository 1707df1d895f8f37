// Stand-in for DOTween (DG.Tweening): the static DOTween class. Live tweens are ticked every frame
// (Update, Time.deltaTime or unscaled with SetUpdate(true)) by a DontDestroyOnLoad runner object
// made on the first tween and made again if it was destroyed (EngineHost.Reset); tweens of the
// destroyed runner's world are dropped then.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;
        static bool hadRunner;

        internal static DOTweenRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    if (hadRunner) tweens.Clear();
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<DOTweenRunner>();
                    hadRunner = true;
                }
                return runner;
            }
        }

        internal static T Add<T>(T t) where T : Tween { if (Runner != null) tweens.Add(t); return t; }
        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.isKilled || t.isSequenced) continue;
                try { t.Tick(t.independentUpdate ? unscaledDeltaTime : deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static ValueTweener<T> Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var t = new ValueTweener<T>(getter, setter, endValue, duration, lerp, add) { target = target };
            return Add(t);
        }

        internal static readonly Func<float, float, float, float> LerpF = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Vector2, Vector2, float, Vector2> LerpV2 = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Vector3, Vector3, float, Vector3> LerpV3 = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Color, Color, float, Color> LerpC = (a, b, t) => a + (b - a) * t;

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        { return Make(null, getter, setter, endValue, duration, LerpF, (a, b) => a + b); }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        { return Make(null, getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b); }
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        { return Make(null, getter, setter, endValue, duration, LerpV2, (a, b) => a + b); }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        { return Make(null, getter, setter, endValue, duration, LerpV3, (a, b) => a + b); }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        { return Make(null, getter, setter, endValue, duration, LerpC, (a, b) => a + b); }

        static bool Matches(Tween t, object targetOrId)
        {
            return ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.isKilled && Matches(t, targetOrId)) { t.Kill(complete, false); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray()) if (!t.isKilled) { t.Kill(complete, false); n++; }
            return n;
        }

        public static int Complete(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.isKilled && Matches(t, targetOrId)) { t.CompleteNow(); n++; }
            return n;
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in tweens) if (!t.isKilled && t.isPlaying && Matches(t, targetOrId)) return true;
            return false;
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime); }
    }
}
