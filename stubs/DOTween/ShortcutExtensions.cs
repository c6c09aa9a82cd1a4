// Stand-in for DOTween's shortcut extensions (Transform, RectTransform, CanvasGroup, Graphic) the project calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Tweeners.Vector3(target, () => target.position, v => target.position = v, endValue, duration);

        /// <summary>
        /// Unlike DOTween, whose axis move shortcuts also take an optional snapping argument, these
        /// take none, so a call passing one does not compile against this stub.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration);

        // The project never asks for snapping (rounding the values to integers).
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweeners.Vector3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        /// <summary>
        /// The local axis moves likewise lack DOTween's snapping argument.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.localPosition.z, v => { Vector3 p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration);

        // Transform: rotation and scale

        // Fast: each Euler angle takes the shorter way (never beyond 360); relative rotates by the given angles.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = Tweeners.Vector3(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);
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
            Tweeners.Vector3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Tweeners.Vector2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            Tweeners.Vector2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        // Fades (alpha)

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        // Image and Text fade through their Graphic colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Tweeners.Float(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration);
    }
}
