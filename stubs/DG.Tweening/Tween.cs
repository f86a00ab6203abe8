// Stand-in for DOTween (DG.Tweening): Tween, Tweener and their settings (ease, delay, loops, id, From, callbacks).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal bool killed;
        private bool started;
        private float elapsed;
        private int completedLoops;

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            killed = true;
            if (complete)
            {
                Start();
                Apply(Position(1f, loops < 0 ? 0 : loops - 1));
                onComplete?.Invoke();
            }
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            float time = elapsed - delay;
            if (time < 0f)
            {
                return;
            }
            Start();
            while (!killed)
            {
                float inLoop = time - completedLoops * duration;
                if (inLoop < duration)
                {
                    Apply(Position(inLoop / duration, completedLoops));
                    return;
                }
                Apply(Position(1f, completedLoops));
                completedLoops++;
                onStepComplete?.Invoke();
                if (loops >= 0 && completedLoops >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                }
            }
        }

        private void Start()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        // Eased progress (0 = start value, 1 = end value) at this fraction of the given loop; Yoyo runs odd loops backwards.
        private float Position(float fraction, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            return curve != null ? curve.Evaluate(fraction) : Evaluate(ease, fraction);
        }

        internal abstract void Startup();

        internal abstract void Apply(float position);

        internal abstract void MakeFrom();

        private static float Evaluate(Ease ease, float t)
        {
            string name = ease.ToString();
            if (name.StartsWith("InOut", StringComparison.Ordinal))
            {
                string family = name.Substring(5);
                return t < 0.5f ? EaseIn(family, 2f * t) / 2f : 1f - EaseIn(family, 2f - 2f * t) / 2f;
            }
            if (name.StartsWith("Out", StringComparison.Ordinal))
            {
                return 1f - EaseIn(name.Substring(3), 1f - t);
            }
            if (name.StartsWith("In", StringComparison.Ordinal))
            {
                return EaseIn(name.Substring(2), t);
            }
            // Flash and the In/Out/InOut Flash eases come out linear here: Flash returns on this
            // line, and the others reach EaseIn's default. DOTween's flash eases oscillate
            // instead.
            return t;
        }

        private static float EaseIn(string family, float t)
        {
            switch (family)
            {
                case "Sine":
                    return 1f - MathF.Cos(t * MathF.PI / 2f);
                case "Quad":
                    return t * t;
                case "Cubic":
                    return t * t * t;
                case "Quart":
                    return t * t * t * t;
                case "Quint":
                    return t * t * t * t * t;
                case "Expo":
                    return t == 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
                case "Circ":
                    return 1f - MathF.Sqrt(1f - t * t);
                case "Back":
                    return t * t * (2.70158f * t - 1.70158f);
                case "Elastic":
                    return t == 0f || t == 1f ? t : -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * 2f * MathF.PI / 3f);
                case "Bounce":
                    return 1f - BounceOut(1f - t);
                default:
                    return t;
            }
        }

        private static float BounceOut(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of one value of type T: read at startup (or at From), eased towards its end value.
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;
        private T endValue;
        private bool from;

        internal TweenerCore(object target, Func<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            if (!from)
            {
                startValue = getter();
            }
        }

        internal override void Apply(float position)
        {
            setter(lerp(startValue, endValue, position));
        }

        // The given end value becomes the start, the current value the end; applied at once.
        internal override void MakeFrom()
        {
            from = true;
            startValue = endValue;
            endValue = getter();
            setter(startValue);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = Ease.INTERNAL_Custom;
            t.curve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // loops: -1 = forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }
    }
}
