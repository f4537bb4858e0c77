// Stand-in for DOTween's shortcut extensions (the DO* methods the game calls on Transform, RectTransform,
// CanvasGroup, Graphic/Image/TMP text, Slider, ScrollRect and Light), plus DOKill/DOComplete by target.
// Shakes and punches are plain own formulas: offsets around the start value that die out to it.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float u) => a + (b - a) * u;
        private static float Add(float a, float b) => a + b;
        private static Vector3 Add(Vector3 a, Vector3 b) => a + b;

        // ---- Transform ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            TweenManager.Value(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped, Add);

        /// <summary>
        /// snapping is ignored in the stub (as in DOMove, DOAnchorPosY and DONormalizedPos), unlike
        /// DOTween, which rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            TweenManager.Value(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped, Add);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            TweenManager.Value(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped, Add);

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration) =>
            TweenManager.Value(target, () => target.localScale.z,
                v => { var s = target.localScale; target.localScale = new Vector3(s.x, s.y, v); }, endValue, duration, Lerp, Add);

        /// <summary>Swings the scale towards start+punch and back, dying out; ends at the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            TweenManager.Shaped(target, () => target.localScale, v => target.localScale = v, duration,
                start => Punch(start, punch, duration, vibrato, elasticity));

        /// <summary>
        /// randomness is ignored in the stub (here and in DOShakeScale), and each axis gets its own
        /// random offset up to strength, unlike DOTween, which uses randomness to spread the shake
        /// direction.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            TweenManager.Shaped(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration,
                start => Shake(start, new Vector3(strength, strength, strength), duration, vibrato, fadeOut));

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            TweenManager.Shaped(target, () => target.localScale, v => target.localScale = v, duration,
                start => Shake(start, new Vector3(strength, strength, strength), duration, vibrato, fadeOut));

        /// <summary>Moves to <paramref name="endValue"/> while hopping <paramref name="numJumps"/> times up by <paramref name="jumpPower"/>.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            var hop = TweenManager.Shaped(target, () => target.position, v => target.position = v, duration,
                start => u => Vector3.LerpUnclamped(start, endValue, u) +
                              new Vector3(0f, jumpPower * Math.Abs((float)Math.Sin(u * jumps * Math.PI)), 0f));
            var seq = DOTween.Sequence();
            seq.target = target;
            return seq.Append(hop);
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            TweenManager.Value(target, () => target.anchoredPosition.y,
                v => { var p = target.anchoredPosition; target.anchoredPosition = new Vector2(p.x, v); }, endValue, duration, Lerp, Add);

        // ---- UI ----
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            TweenManager.Value(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp, Add);

        /// <summary>Fades the graphic's colour alpha (Image, RawImage, TMP text...).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            TweenManager.Value(target, () => target.color.a,
                v => { var c = target.color; target.color = new Color(c.r, c.g, c.b, v); }, endValue, duration, Lerp, Add);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            TweenManager.Value(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped, (a, b) => a + b);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            TweenManager.Value(target, () => target.fillAmount, v => target.fillAmount = v,
                Math.Max(0f, Math.Min(1f, endValue)), duration, Lerp, Add);

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) =>
            TweenManager.Value(target, () => target.value, v => target.value = snapping ? (float)Math.Round(v) : v,
                endValue, duration, Lerp, Add);

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false) =>
            TweenManager.Value(target, () => target.normalizedPosition, v => target.normalizedPosition = v,
                endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b);

        // ---- Light ----
        public static Tweener DOIntensity(this Light target, float endValue, float duration) =>
            TweenManager.Value(target, () => target.intensity, v => target.intensity = v, endValue, duration, Lerp, Add);

        // ---- by target ----
        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        // ---- shapes ----
        private static Func<float, Vector3> Punch(Vector3 start, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            float swings = Math.Max(1f, vibrato * duration);
            return u =>
            {
                float s = (float)Math.Sin(u * swings * Math.PI);
                if (s < 0f) s *= elasticity;
                return start + punch * (s * (1f - u));
            };
        }

        private static Func<float, Vector3> Shake(Vector3 start, Vector3 strength, float duration, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var pts = new Vector3[n + 1];
            // The stub draws from TweenManager's shared System.Random, which is re-seeded with the
            // same seed on each reset, so shakes repeat from run to run, unlike DOTween, which
            // uses UnityEngine.Random.
            var rnd = TweenManager.random;
            for (int i = 1; i < n; i++)
            {
                float f = fadeOut ? 1f - (float)i / n : 1f;
                pts[i] = new Vector3(strength.x * (float)(rnd.NextDouble() * 2 - 1), strength.y * (float)(rnd.NextDouble() * 2 - 1),
                    strength.z * (float)(rnd.NextDouble() * 2 - 1)) * f;
            }
            return u =>
            {
                float x = Math.Max(0f, Math.Min(1f, u)) * n;
                int i = Math.Min((int)x, n - 1);
                return start + Vector3.LerpUnclamped(pts[i], pts[i + 1], x - i);
            };
        }
    }
}
