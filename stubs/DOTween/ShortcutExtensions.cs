// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on engine and UI types. Each tween's
// target is the object it was called on (DOKill/DOTween.Kill find it by that).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        { return DOTween.Make(target, get, set, end, duration, DOTween.LerpV3, (a, b) => a + b); }
        static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        { return DOTween.Make(target, get, set, end, duration, DOTween.LerpF, (a, b) => a + b); }
        static Tweener C(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration)
        { return DOTween.Make(target, get, set, end, duration, DOTween.LerpC, (a, b) => a + b); }
        static Color Alpha(Color c, float a) { c.a = a; return c; }

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        { return V3(t, () => t.position, v => t.position = v, endValue, duration); }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, endValue, duration); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration); }
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.position.z, v => { Vector3 p = t.position; p.z = v; t.position = p; }, endValue, duration); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        { return V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.localPosition.x, v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.localPosition.z, v => { Vector3 p = t.localPosition; p.z = v; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        { return V3(t, () => t.localScale, v => t.localScale = v, endValue, duration); }
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rotate(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, mode); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rotate(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, mode); }

        // Euler angles; Fast takes the short way round on each axis, the *AxisAdd modes are relative.
        static Tweener Rotate(Transform t, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, RotateMode mode)
        {
            var tw = DOTween.Make(t, get, set, end, duration, DOTween.LerpV3, (a, b) => a + b);
            if (mode == RotateMode.Fast)
                tw.adjustEnd = (s, e) => s + new Vector3(Wrap(e.x - s.x), Wrap(e.y - s.y), Wrap(e.z - s.z));
            else if (mode != RotateMode.FastBeyond360) tw.isRelative = true;
            return tw;
        }
        static float Wrap(float d) { d %= 360f; if (d > 180f) d -= 360f; else if (d <= -180f) d += 360f; return d; }

        // Swings the scale by punch and back, vibrato half-swings that die out; ends where it began.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            var tw = DOTween.Make(t, () => 0f, f =>
            {
                float s = Mathf.Sin(f * vibrato * Mathf.PI) * (1f - f);
                t.localScale = from + punch * (s < 0f ? s * elasticity : s);
            }, 1f, duration, DOTween.LerpF, null);
            tw.startupHook = () => from = t.localScale;
            tw.ease = Ease.Linear;
            return tw;
        }

        // Random offsets up to strength (fading out with fadeOut); ends where it began.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            var tw = DOTween.Make(t, () => 0f, f =>
            {
                float k = f >= 1f ? 0f : strength * (fadeOut ? 1f - f : 1f);
                t.position = from + new Vector3(Random.Range(-k, k), Random.Range(-k, k), Random.Range(-k, k));
            }, 1f, duration, DOTween.LerpF, null);
            tw.startupHook = () => from = t.position;
            tw.ease = Ease.Linear;
            return tw;
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        { return DOTween.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, DOTween.LerpV2, (a, b) => a + b); }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.anchoredPosition.x, v => { Vector2 p = t.anchoredPosition; p.x = v; t.anchoredPosition = p; }, endValue, duration); }
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        { return F(t, () => t.anchoredPosition.y, v => { Vector2 p = t.anchoredPosition; p.y = v; t.anchoredPosition = p; }, endValue, duration); }
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        { return DOTween.Make(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, DOTween.LerpV2, (a, b) => a + b); }

        // UI
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        { return F(g, () => g.alpha, v => g.alpha = v, endValue, duration); }
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        { return F(g, () => g.color.a, v => g.color = Alpha(g.color, v), endValue, duration); }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        { return C(g, () => g.color, v => g.color = v, endValue, duration); }
        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
        { return F(s, () => s.value, v => s.value = v, endValue, duration); }

        // Writes the new text over the old one, character by character.
        public static Tweener DOText(this Text t, string endValue, float duration, bool richTextEnabled = true)
        {
            return DOTween.Make(t, () => t.text, v => t.text = v, endValue ?? "", duration, (a, b, f) =>
            {
                int n = Mathf.Clamp(Mathf.RoundToInt(b.Length * f), 0, b.Length);
                return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
            }, (a, b) => a + b);
        }

        // Camera
        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        { return F(c, () => c.fieldOfView, v => c.fieldOfView = v, endValue, duration); }

        // Kill/complete the tweens whose target is this object.
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOComplete(this Component target) { return DOTween.Complete(target); }
    }
}
