// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence. A tween's playhead is moved by the
// frame loop (TweenManager); it takes its start values when it starts, applies eased values each
// frame, fires OnUpdate, and at its end applies the end value and fires OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public object id;
        public object target;

        internal float delay;
        internal float duration;
        internal int loops = 1;                 // < 0: infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = DOTween.defaultEaseType;
        internal AnimationCurve easeCurve;
        internal bool isIndependentUpdate;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool isRelative;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal Sequence parent;
        internal bool active = true;            // false once killed
        internal bool playing = true;
        internal bool started;                  // start values taken, OnStart fired
        internal bool complete;
        internal float elapsed;                 // playhead: time since play began, delay included
        private int _loop;                      // loop the playhead was last in

        /// <summary>Delay plus all loops; infinite loops count as one inside a sequence.</summary>
        internal float Span => delay + duration * (loops < 0 ? 1 : loops);

        /// <summary>True when the target is a Unity object that has been destroyed.</summary>
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Takes the start values (called once, when the playhead first passes the delay).</summary>
        internal abstract void Begin();

        /// <summary>Applies the state at <paramref name="position"/> seconds into one loop (already mirrored for Yoyo).</summary>
        internal abstract void Evaluate(float position, int loop, bool backwards);

        /// <summary>Puts back the start values of a started tween (rewind).</summary>
        internal abstract void RewindValues();

        /// <summary>Moves the playhead to <paramref name="t"/> seconds after play began and applies that state.</summary>
        internal void Goto(float t)
        {
            elapsed = t;
            if (t < delay) return;
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
            }

            float tt = t - delay;
            int loop;
            float pos;
            bool done = false;
            if (duration <= 0f)
            {
                loop = loops < 0 ? 0 : loops - 1;
                pos = 0f;
                done = loops >= 0;
            }
            else if (loops >= 0 && tt >= duration * loops - 1e-5f)
            {
                loop = loops - 1;
                pos = duration;
                done = true;
            }
            else
            {
                loop = (int)Math.Floor(tt / duration);
                if (loops >= 0 && loop >= loops) loop = loops - 1;
                pos = Math.Min(duration, tt - loop * duration);
            }

            if (loop < _loop) _loop = loop;
            while (_loop < loop)
            {
                EvaluateLoop(_loop, duration);
                onStepComplete?.Invoke();
                _loop++;
            }
            EvaluateLoop(loop, pos);
            onUpdate?.Invoke();

            if (!done) { complete = false; return; }
            if (complete) return;
            complete = true;
            onStepComplete?.Invoke();
            onComplete?.Invoke();
        }

        private void EvaluateLoop(int loop, float pos)
        {
            bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
            Evaluate(back ? duration - pos : pos, loop, back);
        }

        internal void ResetPlayhead()
        {
            elapsed = 0f;
            _loop = 0;
            complete = false;
        }

        /// <summary>0..1 progress through one loop, shaped by the ease (or the ease curve).</summary>
        internal float Eased(float position)
        {
            if (duration <= 0f) return 1f;
            float x = Math.Max(0f, Math.Min(1f, position / duration));
            return easeCurve != null ? easeCurve.Evaluate(x) : EaseFunctions.Evaluate(ease, x);
        }
    }

    /// <summary>A tween of one value: at start it reads the value and builds how to apply a progress.</summary>
    public class Tweener : Tween
    {
        internal Func<Action<float>> plugin;    // reads start values; returns apply(progress), progress 0..1 (+loop for Incremental)
        private Action<float> _apply;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
        }

        internal override void Begin() => _apply = plugin();

        internal override void Evaluate(float position, int loop, bool backwards)
        {
            if (TargetDestroyed) return;
            float u = Eased(position);
            if (loopType == LoopType.Incremental) u += loop;
            _apply(u);
        }

        internal override void RewindValues()
        {
            if (started && !TargetDestroyed) _apply(0f);
        }
    }

    /// <summary>A timeline of tweens, callbacks and intervals; nested tweens take their start values when reached.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Entry> _entries = new List<Entry>();  // ordered by time, then by insertion
        private float _lastInsertAt;
        private float _lastPos = -1f;
        private int _evalLoop;

        internal Sequence() { ease = Ease.Linear; }

        private void Add(Entry e)
        {
            int i = _entries.Count;
            while (i > 0 && _entries[i - 1].at > e.at) i--;
            _entries.Insert(i, e);
            if (e.tween != null) duration = Math.Max(duration, e.at + e.tween.Span);
            else duration = Math.Max(duration, e.at);
        }

        private bool Adopt(Tween t)
        {
            if (t == null || t.parent != null || !t.active || t == this) return false;
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            TweenManager.Remove(t);
            return true;
        }

        internal Sequence DoInsert(float at, Tween t)
        {
            if (!Adopt(t)) return this;
            _lastInsertAt = at;
            Add(new Entry { at = at, tween = t });
            return this;
        }

        internal Sequence DoAppend(Tween t) => DoInsert(duration, t);
        internal Sequence DoJoin(Tween t) => DoInsert(_lastInsertAt, t);

        internal Sequence DoInsertCallback(float at, TweenCallback cb)
        {
            if (cb != null) Add(new Entry { at = at, callback = cb });
            return this;
        }

        internal Sequence DoAppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        internal override void Begin() { }

        internal override void Evaluate(float position, int loop, bool backwards)
        {
            if (loop != _evalLoop)
            {
                _evalLoop = loop;
                if (backwards) _lastPos = duration + 1f;
                else
                {
                    if (loopType != LoopType.Yoyo) RewindNested();
                    _lastPos = -1f;
                }
            }

            if (!backwards || position >= _lastPos)
            {
                for (int i = 0; i < _entries.Count; i++)
                {
                    var e = _entries[i];
                    if (e.callback != null)
                    {
                        if (e.at > _lastPos && e.at <= position) e.callback();
                        continue;
                    }
                    float local = position - e.at;
                    if (local < 0f) continue;
                    float to = Math.Min(local, e.tween.Span);
                    if (!e.tween.started || e.tween.elapsed != to) e.tween.Goto(to);
                }
            }
            else
            {
                for (int i = _entries.Count - 1; i >= 0; i--)
                {
                    var e = _entries[i];
                    if (e.callback != null)
                    {
                        if (e.at < _lastPos && e.at >= position) e.callback();
                        continue;
                    }
                    if (!e.tween.started) continue;
                    float to = Math.Max(e.tween.delay, Math.Min(position - e.at, e.tween.Span));
                    if (e.tween.elapsed != to) e.tween.Goto(to);
                }
            }
            _lastPos = position;
        }

        private void RewindNested()
        {
            for (int i = _entries.Count - 1; i >= 0; i--)
            {
                var t = _entries[i].tween;
                if (t == null || !t.started) continue;
                t.ResetPlayhead();
                t.RewindValues();
            }
        }

        internal override void RewindValues()
        {
            RewindNested();
            _lastPos = -1f;
            _evalLoop = 0;
        }
    }
}
