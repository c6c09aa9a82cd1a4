// Stand-in for DOTween's ease evaluation: the standard (Penner) easing formulas on normalized time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        // DOTween's documented default overshoot.
        const float Overshoot = 1.70158f;

        // t in [0,1] -> eased fraction (may leave [0,1] for Back).
        public static float Evaluate(Ease ease, float t, AnimationCurve curve)
        {
            double x = t;
            switch (ease)
            {
                case Ease.InSine: return (float)(1 - Math.Cos(x * (Math.PI / 2)));
                case Ease.OutSine: return (float)Math.Sin(x * (Math.PI / 2));
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1));
                case Ease.OutQuad: return (float)(1 - (1 - x) * (1 - x));
                case Ease.OutBack:
                    double u = 1 - x; // OutBack is InBack (u * u * ((s + 1) * u - s)) mirrored
                    return (float)(1 - u * u * ((Overshoot + 1) * u - Overshoot));
                case Ease.INTERNAL_Custom: return curve != null ? curve.Evaluate(t) : t;
                default: return t;
            }
        }
    }
}
