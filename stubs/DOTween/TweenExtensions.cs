// Stand-in for DOTween's chained settings (SetEase, SetDelay, SetLoops, OnComplete, Append...) and
// controls (Kill, Complete, Pause, Play, Restart, IsActive...). Null-safe, as callers check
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

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null) t.easeCurve = animCurve;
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

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started) t.isRelative = isRelative;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s?.DoAppend(t);
        public static Sequence Join(this Sequence s, Tween t) => s?.DoJoin(t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s?.DoInsert(atPosition, t);
        public static Sequence Prepend(this Sequence s, Tween t) => s?.DoPrepend(t);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s?.DoInsertCallback(s.duration, callback);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s?.DoInsertCallback(atPosition, callback);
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

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.playing) { t.playing = false; t.onPause?.Invoke(); }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.playing && !t.complete) { t.playing = true; t.onPlay?.Invoke(); }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null) return;
            if (t.playing) t.Pause(); else t.Play();
        }

        /// <summary>Back to the start values and playing again from the beginning (delay included).</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.RewindValues();
            t.ResetPlayhead();
            if (!includeDelay && t.started) t.elapsed = t.delay;
            t.playing = true;
        }

        /// <summary>Back to the start values, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.RewindValues();
            t.ResetPlayhead();
            t.playing = false;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;

        /// <summary>Length of one loop, or of all loops (infinite when looping forever).</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true) =>
            t == null ? 0f : System.Math.Max(0f, t.elapsed - t.delay);

        /// <summary>A coroutine step that waits until the tween is complete or killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

        private sealed class WaitForTween : CustomYieldInstruction
        {
            private readonly Tween _t;
            public WaitForTween(Tween t) { _t = t; }
            public override bool keepWaiting => _t != null && _t.active && !_t.complete;
        }
    }
}
