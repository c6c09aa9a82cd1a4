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
            new TweenerCore<float>(getter, setter, endValue, duration, Lerp.Float, (a, b) => a + b);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int>(getter, setter, endValue, duration, Lerp.Int, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(getter, setter, endValue, duration, Lerp.Vector3, (a, b) => a + b);

        public static Sequence Sequence() => new Sequence();
    }

    // Unclamped interpolation (Back and Elastic eases overshoot).
    internal static class Lerp
    {
        public static float Float(float a, float b, float e) => a + (b - a) * e;
        public static int Int(int a, int b, float e) => (int)Math.Round(a + (b - a) * (double)e);
        public static Vector2 Vector2(Vector2 a, Vector2 b, float e) => new Vector2(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e);
        public static Vector3 Vector3(Vector3 a, Vector3 b, float e) => a + (b - a) * e;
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
