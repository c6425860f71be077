// Stands in for DOTween's Tween, Tweener, Sequence and Ease: tweens stepped over frames by the runner.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here, unlike DOTween's Ease with its many curves; Evaluate runs any
    /// value other than Linear and OutBack through the OutQuad curve.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBack }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool complete;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal abstract bool TargetGone { get; }
        internal abstract void Startup();
        internal abstract void Apply(float time);

        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = time >= duration - 1e-4f ? duration : time;
            Apply(elapsed);
            if (elapsed >= duration && !complete)
            {
                complete = true;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                default: return p * (2 - p);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object _target;
        readonly Func<Action<float>> _setup;
        readonly bool _raw;
        Action<float> _apply;

        // setup captures the start value when the tween starts and returns the setter for a 0..1 progress
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup, bool raw = false)
        {
            _target = target;
            this.duration = duration;
            _setup = setup;
            _raw = raw;
            DOTween.Add(this);
        }

        internal override bool TargetGone { get { return _target == null; } }
        internal override void Startup() { _apply = _setup(); }

        internal override void Apply(float time)
        {
            float p = duration <= 0 ? 1 : time / duration;
            _apply(_raw ? p : Evaluate(ease, p));
        }
    }

    public class Sequence : Tween
    {
        class Entry { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Entry> _entries = new List<Entry>();

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            _entries.Add(new Entry { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _entries.Add(new Entry { at = duration, callback = callback });
            return this;
        }

        internal override bool TargetGone { get { return _entries.Exists(e => e.tween != null && e.tween.TargetGone); } }
        internal override void Startup() { }

        /// <summary>
        /// A Sequence's own ease is never applied, since each entry gets the raw sequence time,
        /// whereas DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Apply(float time)
        {
            foreach (var e in _entries.ToArray())
            {
                if (time < e.at)
                    continue;
                if (e.tween != null)
                {
                    if (!e.tween.complete)
                        e.tween.Goto(time - e.at);
                }
                else if (!e.fired)
                {
                    e.fired = true;
                    e.callback?.Invoke();
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { return t; }  // tweens play from creation
    }
}
