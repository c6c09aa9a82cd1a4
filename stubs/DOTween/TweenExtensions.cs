// Stand-in for DOTween's TweenExtensions: controlling a tween (Kill, Pause, Duration) as the project does.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: first jump to the end (end of the current loop if infinite) and run OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && t.sequenceParent == null)
            {
                double full = t.FullDuration();
                if (double.IsInfinity(full))
                    full = t.duration > 0 ? (System.Math.Floor(t.elapsed / t.duration) + 1) * t.duration : 0;
                t.GotoTime(full);
                if (!t.completed) TweenManager.Invoke(t.onComplete);
            }
            t.DoKill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.isPaused = true;
            return t;
        }

        // Loops included (infinite loops: positive infinity).
        public static float Duration(this Tween t) => (float)t.FullDuration();
    }
}
