// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence. A tween is a pure function of
// its elapsed time (delay, then duration x loops); Goto moves it there and fires the callbacks
// crossed on the way (start, update, step complete, complete). DOTween's runner ticks them.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public object id;
        public float timeScale = 1f;
        public TweenCallback onPlay, onPause, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback onStart, startupHook;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, isRelative, independentUpdate, isPlaying = true, isComplete, isKilled, isSequenced, started;
        internal float elapsed;
        int doneLoops;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        protected abstract void Startup();
        protected abstract void SetValue(int loop, float easedFraction, bool backwards);
        internal virtual void SetFrom(bool relative) { }

        internal void Goto(float time)
        {
            if (time < elapsed)
            {
                isComplete = false;
                doneLoops = duration > 0f && time > delay ? (int)((time - delay) / duration) : 0;
                if (loops >= 0) doneLoops = Math.Min(doneLoops, loops);
            }
            elapsed = time;
            if (time < delay) { if (started) SetValue(0, EaseCurve.Evaluate(ease, 0f), false); return; }
            if (!started)
            {
                started = true;
                if (startupHook != null) startupHook();
                Startup();
                if (onStart != null) onStart();
            }
            float t = time - delay;
            int count = loops < 0 && duration <= 0f ? 1 : loops;
            if (count >= 0 && (t >= duration * count || time >= FullDuration))
            {
                int last = Math.Max(count - 1, 0);
                Apply(last, 1f);
                if (onUpdate != null) onUpdate();
                while (doneLoops < count) { doneLoops++; if (onStepComplete != null) onStepComplete(); }
                if (!isComplete) { isComplete = true; if (onComplete != null) onComplete(); }
                return;
            }
            int loop = (int)(t / duration);
            Apply(loop, (t - loop * duration) / duration);
            if (onUpdate != null) onUpdate();
            while (doneLoops < loop) { doneLoops++; if (onStepComplete != null) onStepComplete(); }
        }

        void Apply(int loop, float frac)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            SetValue(loop, EaseCurve.Evaluate(ease, back ? 1f - frac : frac), back);
        }

        internal void Tick(float dt)
        {
            if (isKilled || !isPlaying) return;
            var o = target as UnityEngine.Object;
            if (!ReferenceEquals(o, null) && o == null) { Kill(false, true); return; }
            Goto(Math.Min(elapsed + dt * timeScale, FullDuration));
            if (isComplete) { if (autoKill) Kill(false, false); else isPlaying = false; }
        }

        internal void CompleteNow()
        {
            if (isKilled || loops < 0) return;
            Goto(FullDuration);
            if (autoKill) Kill(false, false); else isPlaying = false;
        }

        internal virtual void Kill(bool complete, bool silent)
        {
            if (isKilled) return;
            if (complete) CompleteNow();
            if (isKilled) return;
            isKilled = true;
            isPlaying = false;
            DOTween.Remove(this);
            if (!silent && onKill != null) onKill();
        }
    }

    public abstract class Tweener : Tween { }

    // A tweener of one value through a getter/setter; lerp must not clamp (Back/Elastic overshoot).
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        internal Func<T, T, T> adjustEnd;
        T startValue, endValue;
        bool fromSet;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
            this.lerp = lerp; this.add = add;
        }

        protected override void Startup()
        {
            if (!fromSet)
            {
                startValue = getter();
                if (isRelative && add != null) endValue = add(startValue, endValue);
            }
            if (adjustEnd != null) endValue = adjustEnd(startValue, endValue);
        }

        internal override void SetFrom(bool relative)
        {
            if (started) return;
            T cur = getter();
            startValue = relative && add != null ? add(cur, endValue) : endValue;
            endValue = cur;
            fromSet = true;
            setter(startValue);
        }

        protected override void SetValue(int loop, float e, bool backwards)
        {
            if (loopType == LoopType.Incremental && loop > 0)
                setter(lerp(lerp(startValue, endValue, loop), lerp(startValue, endValue, loop + 1), e));
            else
                setter(lerp(startValue, endValue, e));
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item { public float time; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        float lastStart, prevPos = -1f;
        int curLoop = -1;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float time, Tween t, TweenCallback callback)
        {
            if (t != null)
            {
                DOTween.Remove(t);
                t.isSequenced = true;
                if (t.loops < 0) t.loops = 1;
                duration = Math.Max(duration, time + t.FullDuration);
            }
            else duration = Math.Max(duration, time);
            lastStart = time;
            items.Add(new Item { time = time, tween = t, callback = callback });
        }

        internal float End { get { return duration; } set { duration = value; } }
        internal float LastStart { get { return lastStart; } }

        protected override void Startup() { }

        protected override void SetValue(int loop, float e, bool backwards)
        {
            if (loop != curLoop)
            {
                bool back = loopType == LoopType.Yoyo && curLoop % 2 == 1;
                if (curLoop >= 0 && loop > curLoop) MoveTo(back ? 0f : duration, !back);
                curLoop = loop;
                prevPos = -1f;
            }
            MoveTo(e * duration, !backwards);
        }

        void MoveTo(float p, bool callbacks)
        {
            foreach (Item it in items.ToArray())
            {
                if (isKilled) return;
                if (it.tween != null) it.tween.Goto(Math.Max(0f, Math.Min(p - it.time, it.tween.FullDuration)));
                else if (callbacks && it.callback != null && it.time > prevPos && it.time <= p) it.callback();
            }
            prevPos = p;
        }

        internal override void Kill(bool complete, bool silent)
        {
            base.Kill(complete, silent);
            foreach (Item it in items) if (it.tween != null && !it.tween.isKilled) it.tween.Kill(false, true);
        }
    }
}
