// Stand-in for DOTween (DG.Tweening): the static DOTween class. Live tweens are ticked every frame
// (Update, Time.deltaTime) by a DontDestroyOnLoad runner object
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

        internal static void Tick(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.isKilled) continue;
                try { t.Tick(deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static ValueTweener<T> Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            var t = new ValueTweener<T>(getter, setter, endValue, duration, lerp) { target = target };
            return Add(t);
        }

        internal static readonly Func<float, float, float, float> LerpF = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Vector3, Vector3, float, Vector3> LerpV3 = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Color, Color, float, Color> LerpC = (a, b, t) => a + (b - a) * t;

        /// <summary>
        /// Matches only a tween's target, by reference; DOTween also matches ids given with SetId.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.isKilled && ReferenceEquals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Tick(Time.deltaTime); }
    }
}
