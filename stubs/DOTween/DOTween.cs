// Stand-in for DOTween's static DOTween class and its frame-loop manager: running tweens advance once
// per frame on UnityHost.onUpdate (Time.deltaTime),
// and are cleared on UnityHost.onReset. A tween whose Unity target was destroyed is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        public static Sequence Sequence()
        {
            var s = new DG.Tweening.Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Kills the running tweens whose target or id is <paramref name="targetOrId"/>; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Matching(targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>Sends the tweens of that target or id to their end (OnComplete fires); returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Matching(targetOrId)) { t.Complete(); n++; }
            return n;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var t in TweenManager.Matching(targetOrId))
                if (!alsoCheckIfIsPlaying || t.playing) return true;
            return false;
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;
        internal static System.Random random = new System.Random(12345);

        internal static void Add(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                UnityHost.onUpdate += Tick;
                UnityHost.onReset += Clear;
            }
            _tweens.Add(t);
        }

        internal static void Remove(Tween t) => _tweens.Remove(t);

        internal static void Clear()
        {
            foreach (var t in _tweens) t.active = false;
            _tweens.Clear();
            random = new System.Random(12345);
            // Hooks are taken again by the next tween, whether or not the host's reset dropped them.
            UnityHost.onUpdate -= Tick;
            UnityHost.onReset -= Clear;
            _hooked = false;
        }

        /// <summary>Live top-level tweens whose target or id is <paramref name="targetOrId"/> (every one when all).</summary>
        internal static List<Tween> Matching(object targetOrId, bool all = false)
        {
            var list = new List<Tween>();
            if (targetOrId == null && !all) return list;
            foreach (var t in _tweens)
            {
                if (!t.active || t.parent != null) continue;
                if (all || ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId)))
                    list.Add(t);
            }
            return list;
        }

        private static void Tick()
        {
            float dt = Time.deltaTime * DOTween.timeScale;
            float udt = Time.unscaledDeltaTime * DOTween.timeScale;
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                if (t.TargetDestroyed) { t.active = false; continue; }
                if (!t.playing) continue;
                try
                {
                    t.Goto(t.elapsed + (t.isIndependentUpdate ? udt : dt));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false;
                    continue;
                }
                if (t.complete)
                {
                    if (t.autoKill) t.Kill();
                    else t.playing = false;
                }
            }
            _tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        /// <summary>A tween from the current value (read when it starts) to <paramref name="end"/>.</summary>
        internal static Tweener Value<T>(object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tw = new Tweener(target, duration);
            tw.plugin = () =>
            {
                T s = get();
                T e = tw.isRelative ? add(s, end) : end;
                return u => set(lerp(s, e, u));
            };
            Add(tw);
            return tw;
        }

        /// <summary>A tween around the start value: <paramref name="at"/>(start, progress) gives the value.</summary>
        internal static Tweener Shaped(object target, Func<Vector3> get, Action<Vector3> set, float duration,
            Func<Vector3, Func<float, Vector3>> build)
        {
            var tw = new Tweener(target, duration) { ease = Ease.Linear };
            tw.plugin = () =>
            {
                var f = build(get());
                return u => set(f(u));
            };
            Add(tw);
            return tw;
        }
    }
}
