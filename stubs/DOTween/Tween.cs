// Stand-in for DOTween's Tween / Tweener classes and delegates: timing, loops, easing and callbacks of one tween.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;                 // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal AnimationCurve easeCurve;
        internal bool isRelative, isPaused, started, completed, active = true;
        internal UnityEngine.Object target;     // checked each step (safe mode)
        internal Sequence sequenceParent;       // nested tweens are driven by their sequence
        internal TweenCallback onComplete, onUpdate;
        internal double elapsed;                // time played, loops included
        internal int createdFrame;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            TweenManager.Add(this);
        }

        // Duration with loops (infinite loops: only inside a sequence, where they count once).
        internal double FullDuration() => loops < 0 ? (sequenceParent != null ? duration : double.PositiveInfinity) : (double)duration * loops;

        internal abstract void Startup();
        // Shows the state at time t (0..duration) of one loop, moving forward in time.
        internal abstract void Apply(double t);

        internal bool TargetDestroyed() => !ReferenceEquals(target, null) && target == null;

        // Steps a standalone tween by dt.
        internal void Update(float dt)
        {
            if (isPaused || !active) return;
            GotoTime(Math.Min(elapsed + dt, FullDuration()));
            if (completed && active) DoKill();
        }

        // Moves to time t (loops included): values, OnUpdate, and OnComplete when the end is reached.
        internal void GotoTime(double t)
        {
            if (TargetDestroyed()) { DoKill(); return; }
            if (!started)
            {
                started = true;
                TweenManager.Safely(this, Startup);
                if (!active) return;
            }
            elapsed = t;
            int loop; double pos;
            double full = FullDuration();
            bool done = !double.IsInfinity(full) && t >= full;
            if (duration <= 0) { loop = Math.Max(loops, 1) - 1; pos = duration; done = true; }
            else if (done) { loop = (int)Math.Round(full / duration) - 1; pos = duration; }
            else { loop = (int)Math.Floor(t / duration); pos = t - (double)loop * duration; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
            TweenManager.Safely(this, () => Apply(pos));
            if (!active) return;
            TweenManager.Invoke(onUpdate);
            if (done && !completed) { completed = true; TweenManager.Invoke(onComplete); }
            else if (!done) completed = false;
        }

        internal float EasedFraction(double t) =>
            duration > 0 ? EaseCurves.Evaluate(ease, (float)(t / duration), easeCurve) : 1f;

        internal virtual void DoKill()
        {
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
        internal abstract void SetFrom();
    }

    // A tweener of one value of type T reached through a getter and a setter.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;     // (from, to, eased fraction) -> value
        readonly Func<T, T, T> add;
        readonly T givenValue;
        T startValue, endValue;
        bool fromSet;
        internal Func<T, T, T> adjustEnd;       // (start, end) -> end, e.g. the shortest rotation

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, UnityEngine.Object target = null)
        {
            this.getter = getter; this.setter = setter; this.lerp = lerp; this.add = add;
            givenValue = endValue; this.duration = duration; this.target = target;
        }

        internal override void Startup()
        {
            if (fromSet) return;
            startValue = getter();
            endValue = isRelative ? add(startValue, givenValue) : givenValue;
            if (!isRelative && adjustEnd != null) endValue = adjustEnd(startValue, endValue);
        }

        // From(): the given value becomes the start and the current one the end; the target jumps there now.
        internal override void SetFrom()
        {
            if (started || fromSet || TargetDestroyed()) return;
            TweenManager.Safely(this, () =>
            {
                endValue = getter();
                startValue = isRelative ? add(endValue, givenValue) : givenValue;
                fromSet = true;
                setter(startValue);
            });
        }

        internal override void Apply(double t) => setter(lerp(startValue, endValue, EasedFraction(t)));
    }
}
