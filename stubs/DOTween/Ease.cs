// Stand-in for DOTween's Ease enum and easing: the standard easing curves (sine, power, expo, circ,
// elastic, back, bounce) as plain formulas over x in 0..1.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        /// <summary>
        /// The stub's Ease enum has no Flash, InFlash, OutFlash or InOutFlash members, unlike
        /// DOTween's Ease, which has them.
        /// </summary>
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    internal static class EaseFunctions
    {
        /// <summary>
        /// The Back overshoot is fixed at this value in the stub, while DOTween lets SetEase take
        /// an overshoot argument for Back eases.
        /// </summary>
        private const float Back = 1.70158f;
        private const float PI = (float)Math.PI;

        public static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * PI / 2f);
                case Ease.OutSine: return (float)Math.Sin(x * PI / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(PI * x) - 1f) / 2f;
                case Ease.InQuad: return In(x, 2);
                case Ease.OutQuad: return Out(x, 2);
                case Ease.InOutQuad: return InOut(x, 2);
                case Ease.InCubic: return In(x, 3);
                case Ease.OutCubic: return Out(x, 3);
                case Ease.InOutCubic: return InOut(x, 3);
                case Ease.InQuart: return In(x, 4);
                case Ease.OutQuart: return Out(x, 4);
                case Ease.InOutQuart: return InOut(x, 4);
                case Ease.InQuint: return In(x, 5);
                case Ease.OutQuint: return Out(x, 5);
                case Ease.InOutQuint: return InOut(x, 5);
                case Ease.InExpo: return x <= 0f ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return x >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * x);
                case Ease.InOutExpo:
                    if (x <= 0f || x >= 1f) return x <= 0f ? 0f : 1f;
                    return x < 0.5f ? (float)Math.Pow(2, 20 * x - 10) / 2f : (2f - (float)Math.Pow(2, -20 * x + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - x * x);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc:
                    return x < 0.5f
                        ? (1f - (float)Math.Sqrt(1 - 4 * x * x)) / 2f
                        : ((float)Math.Sqrt(1 - (-2 * x + 2) * (-2 * x + 2)) + 1f) / 2f;
                case Ease.InElastic: return 1f - OutElastic(1f - x);
                case Ease.OutElastic: return OutElastic(x);
                case Ease.InOutElastic: return x < 0.5f ? (1f - OutElastic(1f - 2 * x)) / 2f : (1f + OutElastic(2 * x - 1)) / 2f;
                case Ease.InBack: return (Back + 1) * x * x * x - Back * x * x;
                case Ease.OutBack: { float y = x - 1f; return 1f + (Back + 1) * y * y * y + Back * y * y; }
                case Ease.InOutBack:
                {
                    const float c = Back * 1.525f;
                    return x < 0.5f
                        ? (4 * x * x * ((c + 1) * 2 * x - c)) / 2f
                        : ((2 * x - 2) * (2 * x - 2) * ((c + 1) * (x * 2 - 2) + c) + 2) / 2f;
                }
                case Ease.InBounce: return 1f - OutBounce(1f - x);
                case Ease.OutBounce: return OutBounce(x);
                case Ease.InOutBounce: return x < 0.5f ? (1f - OutBounce(1f - 2 * x)) / 2f : (1f + OutBounce(2 * x - 1)) / 2f;
                default: return Out(x, 2); // Unset: the default ease
            }
        }

        private static float In(float x, int p) => (float)Math.Pow(x, p);
        private static float Out(float x, int p) => 1f - (float)Math.Pow(1 - x, p);
        private static float InOut(float x, int p) =>
            x < 0.5f ? (float)Math.Pow(2, p - 1) * (float)Math.Pow(x, p) : 1f - (float)Math.Pow(-2 * x + 2, p) / 2f;

        private static float OutElastic(float x)
        {
            if (x <= 0f || x >= 1f) return x <= 0f ? 0f : 1f;
            return (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
        }

        private static float OutBounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1f / d) return n * x * x;
            if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
            x -= 2.625f / d;
            return n * x * x + 0.984375f;
        }
    }
}
