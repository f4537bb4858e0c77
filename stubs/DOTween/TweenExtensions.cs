// Stand-in for DOTween's chained settings (SetEase, SetDelay, SetLoops, SetTarget, OnComplete, Append...) and
// controls (Kill, Complete, IsActive...). Null-safe, as callers check
// IsActive() on a tween field that may still be null.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.ease = ease; t.easeCurve = null; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = System.Math.Max(0f, delay);
            return t;
        }

        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < 0 ? -1 : System.Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started) t.isRelative = isRelative;
            return t;
        }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s?.DoAppend(t);
        public static Sequence Join(this Sequence s, Tween t) => s?.DoJoin(t);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s?.DoInsertCallback(s.duration, callback);
        public static Sequence AppendInterval(this Sequence s, float interval) => s?.DoAppendInterval(interval);
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with <paramref name="complete"/> it first jumps to its end.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) t.Complete();
            if (!t.active) return;
            t.active = false;
            t.onKill?.Invoke();
        }

        /// <summary>Jumps to the end (OnComplete fires); an infinitely looping tween is left as it is.</summary>
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            if (t == null || !t.active || t.parent != null || t.loops < 0) return;
            if (!t.complete) t.Goto(t.Span);
            if (t.autoKill) t.Kill();
            else t.playing = false;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;
    }
}
