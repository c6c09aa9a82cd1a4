/*
 * Plays one EffectClip on a RectTransform with DOTween. Play turns the clip's effect type name
 * into a slide, zoom or fade tween, and may pair it with a fade tween. It applies an ease mapped
 * from the clip's EffectEase and fires the callback when the main tween completes. Slide distances
 * default to the root canvas size, and that canvas is found once and cached in a static field.
 */
using System;
using System.Linq;

using DG.Tweening;

using PriviRio.Common;

using UnityEngine;

using Random = UnityEngine.Random;

namespace PriviRio.UI
{
    public class EffectHelper
    {
        /// <summary>
        /// Shared by all calls, so the first Canvas found above any target is reused for every
        /// later target.
        /// </summary>
        private static Canvas _canvas;
        private static Canvas GetRootCanvas(Transform t)
        {
            if (_canvas == null)
                _canvas = t.GetComponentInParent<Canvas>();

            return _canvas;
        }

        /// <summary>
        /// Matches the EffectEase name against DOTween's Ease names, ignoring case. A name
        /// containing "custom" maps to INTERNAL_Custom so Play uses the clip's curve; any other
        /// unmatched name falls back to Linear.
        /// </summary>
        private static Ease GetDoTweenEase(EffectEase effEase)
        {
            string customized = effEase.ToString().ToLower();

            string[] dotweeneases = Enum.GetNames(typeof(Ease));
            for (int i = 0; i < dotweeneases.Length; i++)
            {
                if (dotweeneases[i].ToLower() == customized)
                    return (Ease)i;
            }

            if (customized.ToLower().Contains("custom"))
                return Ease.INTERNAL_Custom;

            return Ease.Linear;
        }

        /// <summary>
        /// Returns null unless the type contains "fadein" or "fadeout". Fade-in uses From, so alpha
        /// starts at endValue and returns to the current alpha.
        /// </summary>
        private static Tweener FadeTarget(Transform target, string type, float endValue, float duration)
        {
            type = type.ToLower();

            Tweener tweener = null;
            if (type.Contains("fadein"))
                tweener = target.GetOrAddComponent<CanvasGroup>().DOFade(endValue, duration).From();
            else if (type.Contains("fadeout"))
                tweener = target.GetOrAddComponent<CanvasGroup>().DOFade(endValue, duration);

            return tweener;
        }

        public static void Play(EffectClip clip, Action callback = null)
        {
            RectTransform target = clip.target;
            var canvasRect = GetRootCanvas(target).GetComponent<RectTransform>().rect;
            float d = clip.duration;
            Ease e = GetDoTweenEase(clip.ease);
            AnimationCurve curve = clip.customCurve;
			Vector2 vector = target.localPosition;

			// The direction comes only from the type name, so the sign of the distance is dropped.
			float moveDistance = Mathf.Abs(clip.moveDistance);
			Vector2 zoomScale = clip.zoomScale;
			float fadeValue = clip.fadeValue;

			float end = 0;
            Tweener tweener = null;
            Tweener fadeTweener = null;
            string type = clip.type.ToString().ToLower();

            // "from" types start at the computed offset and tween back to the current position;
            // "to" types tween from the current position out to it.
            if (type.StartsWith("from") || type.StartsWith("to"))
            {
                // For example, localPosition.x 100 with moveDistance 50 gives end 150 for a
                // rightward slide; moveDistance 0 with a canvas 800 wide gives 900.
                if (type.Contains("right")) end = (moveDistance == 0) ? vector.x + canvasRect.width : vector.x + moveDistance;
                else if (type.Contains("left")) end = (moveDistance == 0) ? vector.x - canvasRect.width : vector.x - moveDistance;
                else if (type.Contains("top")) end = (moveDistance == 0) ? vector.y + canvasRect.height : vector.y + moveDistance;
                else if (type.Contains("bottom")) end = (moveDistance == 0) ? vector.y - canvasRect.height : vector.y - moveDistance;

                if (type.Contains("top") || type.Contains("bottom"))
                    tweener = target.DOLocalMoveY(end, d);
                else
                    tweener = target.DOLocalMoveX(end, d);

                // start state
                if (type.StartsWith("from"))
                    tweener.From();

                if (type.Contains("fade"))
                    fadeTweener = FadeTarget(target, type, fadeValue, d);
            }
            else if (type.StartsWith("zoomout"))
            {
                // Zoom-out tweens the scale to zoomScale; zoom-in below uses From, starting at
                // zoomScale and returning to the current scale.
                tweener = target.DOScale(zoomScale, d);
                if (type.Contains("fade"))
                    fadeTweener = FadeTarget(target, type, fadeValue, d);
            }
            else if (type.StartsWith("zoomin"))
            {
                tweener = target.DOScale(zoomScale, d).From();
                if (type.Contains("fade"))
                    fadeTweener = FadeTarget(target, type, fadeValue, d);
            }

			// fade
			else if (type == "fadeout")
				tweener = target.GetOrAddComponent<CanvasGroup>().DOFade(fadeValue, d);
			else if (type == "fadein")
				tweener = target.GetOrAddComponent<CanvasGroup>().DOFade(fadeValue, d).From();

			// ease
			if (fadeTweener != null)
            {
                // The paired fade tween gets the same ease or curve as the main tween.
                if (e == Ease.INTERNAL_Custom)
                    fadeTweener.SetEase(curve);
                else
                    fadeTweener.SetEase(e);
            }

            // A type that neither slides, zooms nor fades has no tween: the callback runs at once.
            if (tweener == null)
            {
                callback?.Invoke();
                return;
            }

            // ease
            if (e == Ease.INTERNAL_Custom)
                tweener.SetEase(curve);
            else
                tweener.SetEase(e);

            // Only the main tween's completion fires the callback.
            tweener.OnComplete(()=> {
                callback?.Invoke();
            });
        }
    }
}
