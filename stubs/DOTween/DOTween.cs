// Stand-in for DOTween (DG.Tweening): the shortcut tweens the scripts use, advanced each frame by
// one runner object on scaled time (or unscaled after SetUpdate(true)), eased OutQuad.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only Yoyo is defined, unlike DOTween, which also has Restart and Incremental. A tween
    /// without SetLoops keeps the default 0 and plays once.
    /// </summary>
    public enum LoopType { Yoyo = 1 }

    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal LoopOptions loops;
        internal bool independentUpdate, started, killed;
        internal float elapsed;
        internal TweenCallback onComplete;

        protected Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        protected abstract void Begin();
        protected abstract void Apply(float position);

        internal void Step(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += deltaTime;
            Apply(loops.Position(elapsed, duration, out bool done));
            if (done)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.independentUpdate = isIndependentUpdate;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = new LoopOptions { loops = loops, loopType = loopType };
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) => a + (b - a) * t;
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static TweenerCore<float> DOFade(this Image target, float endValue, float duration) =>
            new TweenerCore<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp);

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration) =>
            new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, Lerp);

        public static TweenerCore<float> DOScaleX(this Transform target, float endValue, float duration) =>
            new TweenerCore<float>(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration, Lerp);

        public static TweenerCore<float> DOMoveX(this Rigidbody2D target, float endValue, float duration) =>
            new TweenerCore<float>(target, () => target.position.x, x =>
            {
                Vector2 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, Lerp);

        // Ends the tweens of this target where they are, without completing them.
        public static void DOKill(this Component target) => TweenRunner.Kill(target);
    }

    // Runs every live tween once a frame; made on the first tween and again once it is gone.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner instance;

        internal static void Add(Tween tween)
        {
            if (!instance)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        /// <summary>
        /// Matches tweens by target object only and never completes them; DOTween's own DOKill on a
        /// target can complete them and returns how many it killed.
        /// </summary>
        internal static void Kill(UnityEngine.Object target)
        {
            foreach (Tween tween in tweens)
            {
                tween.killed |= ReferenceEquals(tween.target, target);
            }
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (!tween.target)
                {
                    tween.killed = true;
                    continue;
                }
                tween.Step(tween.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}

namespace DG.Tweening.Core
{
    // A tween of one value reached through a getter and a setter; the start is read on its first update.
    public sealed class TweenerCore<T> : Tween
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T startValue;

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        protected override void Begin() => startValue = getter();
        protected override void Apply(float position) => setter(lerp(startValue, endValue, position));
    }
}

namespace DG.Tweening.Plugins.Options
{
    // How a tween repeats: loops (0 or 1 once, -1 endless) of a LoopType.
    public struct LoopOptions
    {
        public int loops;
        public LoopType loopType;

        // Where the value stands after that much time: 0 at the start value, 1 at the end value.
        internal float Position(float elapsed, float duration, out bool done)
        {
            int count = loops == 0 ? 1 : loops;
            done = count > 0 && elapsed >= duration * count;
            int loop = done ? count - 1 : duration > 0 ? (int)(elapsed / duration) : 0;
            float t = done ? 1 : Mathf.Clamp01((elapsed - loop * duration) / duration);
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            if (back)
            {
                t = 1 - t;
            }
            return t * (2 - t);
        }
    }
}
