// Stand-in for DOTween (DG.Tweening): Ease, LoopType, RotateMode, the ease evaluator and DOVirtual, written to run the game's scripts without the real package.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's Ease also has INTERNAL_Zero and INTERNAL_Custom, which are missing here; a value
    /// outside this enum reaches the fallback in Evaluate and comes back unchanged.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public static class DOVirtual
    {
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * EaseCurve.Evaluate(easeType, lifetimePercentage, EaseCurve.DefaultOvershoot, 0f);
        }
    }

    // Penner's easing equations on normalized time (start 0, change 1, duration 1).
    internal static class EaseCurve
    {
        internal const float DefaultOvershoot = 1.70158f;
        internal const Ease DefaultEase = Ease.OutQuad;

        internal static float Evaluate(Ease ease, float time, float overshootOrAmplitude, float period)
        {
            double t = time, s = overshootOrAmplitude;
            switch (ease)
            {
                // The four Flash eases fall back to linear and quadratic curves here, while
                // DOTween's flash back and forth as many times as the overshoot value.
                case Ease.Linear: case Ease.Flash: return time;
                case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InQuad: case Ease.InFlash: return (float)(t * t);
                case Ease.Unset: case Ease.OutQuad: case Ease.OutFlash: return (float)(1 - (1 - t) * (1 - t));
                case Ease.InOutQuad: case Ease.InOutFlash: return (float)(t < 0.5 ? 2 * t * t : 1 - Math.Pow(-2 * t + 2, 2) / 2);
                case Ease.InCubic: return (float)(t * t * t);
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - t, 3));
                case Ease.InOutCubic: return (float)(t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(-2 * t + 2, 3) / 2);
                case Ease.InQuart: return (float)(t * t * t * t);
                case Ease.OutQuart: return (float)(1 - Math.Pow(1 - t, 4));
                case Ease.InOutQuart: return (float)(t < 0.5 ? 8 * Math.Pow(t, 4) : 1 - Math.Pow(-2 * t + 2, 4) / 2);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuint: return (float)(1 - Math.Pow(1 - t, 5));
                case Ease.InOutQuint: return (float)(t < 0.5 ? 16 * Math.Pow(t, 5) : 1 - Math.Pow(-2 * t + 2, 5) / 2);
                case Ease.InExpo: return t == 0 ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    if (t == 0) return 0f;
                    if (t == 1) return 1f;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return (float)(t < 0.5 ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2);
                case Ease.InBack: return (float)(t * t * ((s + 1) * t - s));
                case Ease.OutBack: { double u = t - 1; return (float)(u * u * ((s + 1) * u + s) + 1); }
                case Ease.InOutBack:
                    {
                        double s2 = s * 1.525, u = 2 * t;
                        if (u < 1) return (float)(u * u * ((s2 + 1) * u - s2) / 2);
                        u -= 2;
                        return (float)((u * u * ((s2 + 1) * u + s2) + 2) / 2);
                    }
                case Ease.InElastic: return Elastic(t, s, period == 0 ? 0.3 : period, -1);
                case Ease.OutElastic: return Elastic(t, s, period == 0 ? 0.3 : period, 1);
                case Ease.InOutElastic: return Elastic(t, s, period == 0 ? 0.45 : period, 0);
                case Ease.InBounce: return (float)(1 - OutBounce(1 - t));
                case Ease.OutBounce: return (float)OutBounce(t);
                case Ease.InOutBounce: return (float)(t < 0.5 ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2);
            }
            return time;
        }

        static double OutBounce(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5 / d; return n * t * t + 0.75; }
            if (t < 2.5 / d) { t -= 2.25 / d; return n * t * t + 0.9375; }
            t -= 2.625 / d;
            return n * t * t + 0.984375;
        }

        // kind: -1 in, 1 out, 0 in-out.
        static float Elastic(double t, double a, double p, int kind)
        {
            if (t == 0) return 0f;
            if (t == 1) return 1f;
            double s;
            if (a < 1) { a = 1; s = p / 4; }
            else s = p / (2 * Math.PI) * Math.Asin(1 / a);
            double w = 2 * Math.PI / p;
            if (kind < 0) { t -= 1; return (float)(-(a * Math.Pow(2, 10 * t) * Math.Sin((t - s) * w))); }
            if (kind > 0) return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * w) + 1);
            t = 2 * t - 1;
            if (t < 0) return (float)(-0.5 * a * Math.Pow(2, 10 * t) * Math.Sin((t - s) * w));
            return (float)(0.5 * a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * w) + 1);
        }
    }
}
