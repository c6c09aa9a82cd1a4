// Stand-in for DOTween's static DOTween class and its tween manager: tweens are stepped each frame by a hidden updater.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Recycling is not modelled (every tween is a new object); safe mode and logging are kept.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            TweenManager.EnsureUpdater();
            TweenManager.safeMode = useSafeMode;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweeners.Float(null, getter, setter, endValue, duration);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int>(getter, setter, endValue, duration, (a, b, e) => (int)Math.Round(a + (b - a) * (double)e), (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweeners.Vector3(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();
    }

    // Tweeners of one value type: unclamped interpolation (Back eases overshoot) and addition (SetRelative).
    internal static class Tweeners
    {
        internal static TweenerCore<float> Float(UnityEngine.Object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            new TweenerCore<float>(get, set, end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b, target);

        internal static TweenerCore<Vector2> Vector2(UnityEngine.Object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration) =>
            new TweenerCore<Vector2>(get, set, end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b, target);

        internal static TweenerCore<Vector3> Vector3(UnityEngine.Object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
            new TweenerCore<Vector3>(get, set, end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b, target);
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;
        internal static bool safeMode = true;

        // Host.Reset() destroys the updater: its tweens went with the old world, so start afresh.
        internal static void EnsureUpdater()
        {
            if (updater != null) return;
            tweens.Clear();
            safeMode = true;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<DOTweenComponent>();
        }

        internal static void Add(Tween t)
        {
            EnsureUpdater();
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
        }

        // One frame: every standalone tween created before this frame advances by the frame's time.
        internal static void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.sequenceParent == null && t.createdFrame != frame)
                    t.Update(dt);
            tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }

        // Setter/getter failures kill the tween: silently in safe mode, logged otherwise.
        internal static void Safely(Tween t, Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (!safeMode) Debug.LogException(e);
                t.DoKill();
            }
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => TweenManager.Update();
    }
}
