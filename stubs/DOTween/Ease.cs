// Stand-in for DOTween (DG.Tweening): the enums and the easing curves (the usual textbook
// formulas: power 2, 4, 5, back, bounce).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only six of DOTween's eases exist here.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutQuart, InQuint, InBack, InOutBounce }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    internal static class EaseCurve
    {
        const float Back = 1.70158f;

        public static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2 * t)) / 2f : (1f + OutBounce(2 * t - 1f)) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float InOut(float t, int p) { return t < 0.5f ? (float)(Math.Pow(2, p - 1) * Math.Pow(t, p)) : 1f - (float)Math.Pow(2 - 2 * t, p) / 2f; }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }
}
