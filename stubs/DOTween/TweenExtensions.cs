// Stand-in for DOTween (DG.Tweening): settings (SetEase, SetDelay, SetLoops, From, callbacks...),
// sequence building and control (Kill, Complete, Pause, Play, Restart, WaitForCompletion).
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T From<T>(this T t) where T : Tweener { t.SetFrom(false); return t; }
        public static T From<T>(this T t, bool isRelative) where T : Tweener { t.SetFrom(isRelative); return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { t.onPause = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.End, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.LastStart, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.End += interval; return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.End, null, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete, false); }
        public static void Complete(this Tween t) { t.CompleteNow(); }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.isPlaying && !t.isKilled) { t.isPlaying = false; if (t.onPause != null) t.onPause(); }
            return t;
        }
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.isPlaying && !t.isKilled && !t.isComplete) { t.isPlaying = true; if (t.onPlay != null) t.onPlay(); }
            return t;
        }
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t.isKilled) return;
            t.Goto(includeDelay ? 0f : t.delay);
            t.isPlaying = true;
        }
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t.isKilled) return;
            t.Goto(0f);
            t.isPlaying = false;
        }
        public static bool IsActive(this Tween t) { return t != null && !t.isKilled; }
        public static bool IsPlaying(this Tween t) { return !t.isKilled && t.isPlaying && !t.isComplete; }
        public static bool IsComplete(this Tween t) { return t.isComplete; }
        public static float Duration(this Tween t, bool includeLoops = true)
        { return includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration; }
        public static float Elapsed(this Tween t, bool includeLoops = true) { return System.Math.Max(0f, t.elapsed - t.delay); }

        // A coroutine may yield this: it ends when the tween completes or is killed.
        public static YieldInstruction WaitForCompletion(this Tween t) { return DOTween.Runner.StartCoroutine(Wait(t)); }
        static IEnumerator Wait(Tween t) { while (!t.isKilled && !t.isComplete) yield return null; }
    }
}
