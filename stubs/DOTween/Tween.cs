// Stand-in for DOTween (DG.Tweening): Tween and Tweener. A tween is a pure function of its elapsed
// time (delay, then duration x loops); Goto moves it there and fires the callbacks crossed on the
// way (update, complete). DOTween's runner ticks them.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public TweenCallback onUpdate, onComplete;
        internal float delay, duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool isComplete, isKilled, started;
        internal float elapsed;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        protected abstract void Startup();
        protected abstract void SetValue(float easedFraction);
        internal virtual void SetFrom() { }

        internal void Goto(float time)
        {
            elapsed = time;
            if (time < delay) { if (started) SetValue(EaseCurve.Evaluate(ease, 0f)); return; }
            if (!started)
            {
                started = true;
                Startup();
            }
            float t = time - delay;
            int count = loops < 0 && duration <= 0f ? 1 : loops;
            if (count >= 0 && (t >= duration * count || time >= FullDuration))
            {
                SetValue(EaseCurve.Evaluate(ease, 1f));
                if (onUpdate != null) onUpdate();
                if (!isComplete) { isComplete = true; if (onComplete != null) onComplete(); }
                return;
            }
            int loop = (int)(t / duration);
            SetValue(EaseCurve.Evaluate(ease, (t - loop * duration) / duration));
            if (onUpdate != null) onUpdate();
        }

        internal void Tick(float dt)
        {
            if (isKilled) return;
            var o = target as UnityEngine.Object;
            if (!ReferenceEquals(o, null) && o == null) { Kill(false); return; }
            Goto(Math.Min(elapsed + dt, FullDuration));
            // A finished tween is always killed. There is no SetAutoKill(false) here to keep it
            // for rewinding or replaying, as DOTween allows.
            if (isComplete) Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (isKilled) return;
            if (complete && loops >= 0) Goto(FullDuration);
            isKilled = true;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween { }

    // A tweener of one value through a getter/setter; lerp must not clamp (Back overshoots).
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        internal Func<T, T, T> adjustEnd;
        T startValue, endValue;
        bool fromSet;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
            this.lerp = lerp;
        }

        protected override void Startup()
        {
            if (!fromSet) startValue = getter();
            if (adjustEnd != null) endValue = adjustEnd(startValue, endValue);
        }

        internal override void SetFrom()
        {
            if (started) return;
            T cur = getter();
            startValue = endValue;
            endValue = cur;
            fromSet = true;
            setter(startValue);
        }

        protected override void SetValue(float e) { setter(lerp(startValue, endValue, e)); }
    }
}
