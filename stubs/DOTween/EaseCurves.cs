// Stand-in for DOTween's ease evaluation: the standard (Penner) easing formulas on normalized time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        // DOTween's documented defaults: overshoot/amplitude 1.70158, period 0 (= the standard period).
        const float Overshoot = 1.70158f;
        const double HalfPi = Math.PI / 2;

        // t in [0,1] -> eased fraction (may leave [0,1] for Back and Elastic).
        public static float Evaluate(Ease ease, float t, AnimationCurve curve)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(x * HalfPi));
                case Ease.OutSine: return (float)Math.Sin(x * HalfPi);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1));
                case Ease.InQuad: return (float)In(x, 2);
                case Ease.Unselected:
                case Ease.OutQuad: return (float)Out(x, 2);
                case Ease.InOutQuad: return (float)InOut(x, 2);
                case Ease.InCubic: return (float)In(x, 3);
                case Ease.OutCubic: return (float)Out(x, 3);
                case Ease.InOutCubic: return (float)InOut(x, 3);
                case Ease.InQuart: return (float)In(x, 4);
                case Ease.OutQuart: return (float)Out(x, 4);
                case Ease.InOutQuart: return (float)InOut(x, 4);
                case Ease.InQuint: return (float)In(x, 5);
                case Ease.OutQuint: return (float)Out(x, 5);
                case Ease.InOutQuint: return (float)InOut(x, 5);
                case Ease.InExpo: return x <= 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
                case Ease.OutExpo: return x >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InOutExpo:
                    if (x <= 0) return 0;
                    if (x >= 1) return 1;
                    return (float)(x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc:
                    return (float)(x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2
                                           : (Math.Sqrt(1 - (2 - 2 * x) * (2 - 2 * x)) + 1) / 2);
                case Ease.InElastic:
                case Ease.OutElastic:
                case Ease.InOutElastic: return (float)Elastic(ease, x);
                case Ease.InBack: return (float)InBack(x, Overshoot);
                case Ease.OutBack: return (float)(1 - InBack(1 - x, Overshoot));
                case Ease.InOutBack:
                    return (float)(x < 0.5 ? InBack(2 * x, Overshoot * 1.525) / 2 : 1 - InBack(2 - 2 * x, Overshoot * 1.525) / 2);
                case Ease.InBounce: return (float)(1 - OutBounce(1 - x));
                case Ease.OutBounce: return (float)OutBounce(x);
                case Ease.InOutBounce: return (float)(x < 0.5 ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2);
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash: return (float)Flash(ease, x);
                case Ease.INTERNAL_Zero: return 1;
                case Ease.INTERNAL_Custom: return curve != null ? curve.Evaluate(t) : t;
                default: return t;
            }
        }

        static double In(double x, int p) => Math.Pow(x, p);
        static double Out(double x, int p) => 1 - Math.Pow(1 - x, p);
        static double InOut(double x, int p) => x < 0.5 ? Math.Pow(2, p - 1) * Math.Pow(x, p) : 1 - Math.Pow(2 - 2 * x, p) / 2;

        static double InBack(double x, double s) => x * x * ((s + 1) * x - s);

        // Amplitude 1.70158 (>= 1, so the phase shift follows from it); period 0.3 (0.45 for InOut) of the time.
        static double Elastic(Ease ease, double x)
        {
            if (x <= 0) return 0;
            if (x >= 1) return 1;
            double a = Overshoot, p = ease == Ease.InOutElastic ? 0.45 : 0.3;
            double s = p / (2 * Math.PI) * Math.Asin(1 / a), w = 2 * Math.PI / p;
            if (ease == Ease.InElastic) return -(a * Math.Pow(2, 10 * (x - 1)) * Math.Sin((x - 1 - s) * w));
            if (ease == Ease.OutElastic) return a * Math.Pow(2, -10 * x) * Math.Sin((x - s) * w) + 1;
            double u = 2 * x - 1;
            return u < 0 ? -0.5 * a * Math.Pow(2, 10 * u) * Math.Sin((u - s) * w)
                         : 0.5 * a * Math.Pow(2, -10 * u) * Math.Sin((u - s) * w) + 1;
        }

        static double OutBounce(double x)
        {
            const double n = 7.5625, d = 2.75;
            if (x < 1 / d) return n * x * x;
            if (x < 2 / d) { x -= 1.5 / d; return n * x * x + 0.75; }
            if (x < 2.5 / d) { x -= 2.25 / d; return n * x * x + 0.9375; }
            x -= 2.625 / d;
            return n * x * x + 0.984375;
        }

        // Flash eases: the overshoot is the number of flashes (an even count ends on the start value,
        // an odd one on the end value); each flash goes to the end value and back, shaped by the In/Out variant.
        static double Flash(Ease ease, double x)
        {
            int n = Math.Max(1, (int)Math.Round(Overshoot));
            double s = Math.Min(x, 1) * n;
            int i = Math.Min((int)Math.Floor(s), n - 1);
            double f = s - i;
            if (ease == Ease.InFlash) f = In(f, 2);
            else if (ease == Ease.OutFlash) f = Out(f, 2);
            else if (ease == Ease.InOutFlash) f = InOut(f, 2);
            return i % 2 == 0 ? f : 1 - f;
        }
    }
}
