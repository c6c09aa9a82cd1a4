// Stand-in for DOTween's shortcut extensions (Transform, RectTransform, CanvasGroup, Graphic) the project calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Float(UnityEngine.Object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            new TweenerCore<float>(get, set, end, duration, Lerp.Float, (a, b) => a + b, target);

        static Tweener Vec3(UnityEngine.Object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
            new TweenerCore<Vector3>(get, set, end, duration, Lerp.Vector3, (a, b) => a + b, target);

        static Tweener Vec2(UnityEngine.Object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration) =>
            new TweenerCore<Vector2>(get, set, end, duration, Lerp.Vector2, (a, b) => new Vector2(a.x + b.x, a.y + b.y), target);

        // Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vec3(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Float(target, () => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Float(target, () => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration);

        // snapping rounds the values to integers
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vec3(target, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v,
                endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localPosition.z, v => { Vector3 p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration);

        // Transform: rotation and scale

        // Fast: each Euler angle takes the shorter way (never beyond 360); relative rotates by the given angles.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = new TweenerCore<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, Lerp.Vector3, (a, b) => a + b, target);
            t.adjustEnd = (from, to) => from + new Vector3(Shortest(to.x - from.x), Shortest(to.y - from.y), Shortest(to.z - from.z));
            return t;
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta <= -180f) delta += 360f;
            return delta;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            Vec2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        // Fades (alpha)

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        // Image and Text fade through their Graphic colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Float(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration);
    }
}
