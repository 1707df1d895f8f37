// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on engine and UI types. Each tween's
// target is the object it was called on (DOKill/DOTween.Kill find it by that).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        { return DOTween.Make(target, get, set, end, duration, DOTween.LerpV3); }
        static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        { return DOTween.Make(target, get, set, end, duration, DOTween.LerpF); }

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        { return V3(t, () => t.position, v => t.position = v, endValue, duration); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        { return F(t, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        { return V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        { return F(t, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        { return V3(t, () => t.localScale, v => t.localScale = v, endValue, duration); }
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        // Euler angles, the short way round on each axis.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            var tw = DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, DOTween.LerpV3);
            tw.adjustEnd = (s, e) => s + new Vector3(Wrap(e.x - s.x), Wrap(e.y - s.y), Wrap(e.z - s.z));
            return tw;
        }
        static float Wrap(float d) { d %= 360f; if (d > 180f) d -= 360f; else if (d <= -180f) d += 360f; return d; }

        // UI
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        { return DOTween.Make(g, () => g.color, v => g.color = v, endValue, duration, DOTween.LerpC); }

        // Camera
        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        { return F(c, () => c.fieldOfView, v => c.fieldOfView = v, endValue, duration); }

        // Kill the tweens whose target is this object.
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
