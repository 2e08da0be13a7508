// Stand-in for the tween library's tween types: Tween, Tweener, Sequence, their callback and enums.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        OutBounce
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
        W = 16
    }

    internal enum TweenState
    {
        Running,
        Completed,
        Killed
    }

    /// <summary>
    /// Something that plays over time. The runner (or the sequence that owns it) advances it
    /// with Step; it completes once, calling its OnComplete, or is killed.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal Sequence owner;
        internal bool killed;

        /// <summary>
        /// Advances by dt seconds. On completion, rest is the part of dt left over.
        /// </summary>
        internal abstract TweenState Step(float dt, out float rest);

        /// <summary>
        /// True when the target is an engine object that has been destroyed.
        /// </summary>
        internal bool IsTargetDestroyed()
        {
            UnityEngine.Object obj = target as UnityEngine.Object;
            return (object)obj != null && obj == null;
        }

        /// <summary>
        /// Runs a callback; an exception in it is reported as a warning and the tween goes on.
        /// </summary>
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;

            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween callback threw " + e.GetType().Name + ": " + e.Message);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        // A ball dropped at t = 0 that lands at t = 1 after bounces of falling height.
        private static float Bounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;

            if (t < 1f / d)
                return k * t * t;
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }

    /// <summary>
    /// A tween of one value: onStart reads the start value when it starts playing, apply sets the
    /// target for an eased fraction 0..1. Without apply it only waits (a delayed call).
    /// </summary>
    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Action onStart;
        private readonly Action<float> apply;
        private float elapsed;
        private bool started;

        internal Tweener(object target, float duration, Action onStart, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.onStart = onStart;
            this.apply = apply;
        }

        internal override TweenState Step(float dt, out float rest)
        {
            rest = 0f;

            if (IsTargetDestroyed())
                return TweenState.Killed;

            if (!started)
            {
                started = true;
                if (onStart != null)
                    onStart();
            }

            elapsed += dt;

            if (duration <= 0f || (loops > 0 && elapsed >= duration * loops))
            {
                rest = duration <= 0f ? elapsed : elapsed - duration * loops;
                // An even number of yoyo loops ends back at the start.
                bool atStart = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
                Apply(atStart ? 0f : 1f);
                Call(onComplete);
                return TweenState.Completed;
            }

            int loop = (int)(elapsed / duration);
            float t = (elapsed - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1f - t;
            Apply(t);
            return TweenState.Running;
        }

        private void Apply(float t)
        {
            if (apply != null)
                apply(Evaluate(ease, t));
        }
    }

    /// <summary>
    /// Plays its tweens and callbacks one after another, once. Its update type (SetUpdate) drives
    /// the whole sequence; the nested tweens' own update types are not used. A nested tween whose
    /// target is destroyed kills the whole sequence.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int index;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            if (t == null)
                return this;

            DOTween.Detach(t);
            t.owner = this;
            items.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Tweener call = new Tweener(null, 0f, null, null);
            call.onComplete = callback;
            return Append(call);
        }

        internal override TweenState Step(float dt, out float rest)
        {
            rest = 0f;
            float left = dt;

            while (index < items.Count)
            {
                TweenState state = items[index].Step(left, out left);
                if (state == TweenState.Killed || killed)
                    return TweenState.Killed;
                if (state == TweenState.Running)
                    return TweenState.Running;
                index++;
            }

            rest = left;
            Call(onComplete);
            return TweenState.Completed;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// loops -1 repeats for ever. Yoyo plays every second loop backwards.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// true: the tween runs on unscaled time, so it goes on while timeScale is 0.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
