/*
 * Puts a blurred snapshot of the screen behind modal content and animates it in and out. Start
 * must run before Enter or Exit, because it builds the parts they use: an Image on this object, a
 * full-size BlurRTGraphic child, and a tinted mask child that starts fully transparent. Enter
 * shrinks the Screen layer and captures the camera with the Popup layer hidden. It then scales the
 * blur graphic down to one while the mask fades in and the blur passes start. Exit scales the blur
 * graphic back up and fades the mask out; when that finishes, the Screen layer scale is restored,
 * the callback runs and the overlay destroys itself.
 */
using System;
using PriviRio.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI {
    /// <summary>
    /// 模糊遮罩
    /// </summary>
    public class BlurModalOverlay : ModalOverlay {
        [SerializeField]
        private Sprite m_backgroundSprite;

        /// <summary>
        /// Scale given to the Screen layer during Enter. Its reciprocal is the blur graphic's start
        /// and exit scale, so 0.95 gives about 1.053.
        /// </summary>
        [SerializeField]
        private Vector2 m_ZoomOutScale = new Vector2(0.95f, 0.95f);

        [SerializeField]
        private Color m_OverlayColor = new Color(0, 0, 0, 0.3f);

        [SerializeField]
        private float m_EnterDuration = 0.3f;

        [SerializeField]
        private float m_ExitDuration = 0.3f;

        /// <summary>
        /// when enter animation completed
        /// </summary>
        private Action<ModalOverlay> _enterCmplCallback;

        /// <summary>
        /// when exit animaiton completed
        /// </summary>
        private Action<ModalOverlay> _exitCmplCallback;

        private BlurRTGraphic blurRTGraphic;

        [SerializeField]
        private Shader m_BlurShader;

        private RectTransform screenLayer;

        private Image overlayImage;
        private Image bgImage;

        // Use this for initialization
        protected override void Start() {
            base.Start();
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            (transform as RectTransform).ToFull();

            screenLayer = uiManager.GetLayer(LayerName.Screen);

            var blurGo = new GameObject("blurGraphic");
            RectTransform blurRectTransform = blurGo.AddComponent<RectTransform>();
            blurRectTransform.SetParent(transform);
            blurRectTransform.localPosition = Vector3.zero;
            blurRectTransform.localScale = Vector3.one;
            blurRectTransform.ToFull();

            blurRTGraphic = blurGo.AddComponent<BlurRTGraphic>();
            blurRTGraphic.blurShader = m_BlurShader;
            blurRTGraphic.enabled = false;

            bgImage = gameObject.AddComponent<Image>();
            // Without a sprite, the background takes the main camera's clear colour, forced
            // opaque, so the area behind the two children is solid.
            if (m_backgroundSprite != null)
                bgImage.sprite = m_backgroundSprite;
            else {
                bgImage.color = Camera.main.backgroundColor;
                bgImage.SetAlpha(1f);
            }
            bgImage.enabled = false;

            var overlayMask = new GameObject("overlayMask");
            RectTransform overlayRectTransform = overlayMask.AddComponent<RectTransform>();
            overlayRectTransform.SetParent(transform);
            overlayRectTransform.localPosition = Vector3.zero;
            overlayRectTransform.localScale = Vector3.one;
            overlayRectTransform.ToFull();

            overlayImage = overlayMask.AddComponent<Image>();
            overlayImage.color = m_OverlayColor;
            // The mask starts invisible; Enter fades it up to the alpha of m_OverlayColor.
            overlayImage.SetAlpha(0);
        }

        /// <summary>
        /// when exit animation completed
        /// </summary>
        private void OnExitComplete() {
            // Undoes the zoom-out from Enter before the callback runs, including when ExitNow
            // skips the tweens.
            screenLayer.localScale = Vector3.one;
            _exitCmplCallback?.Invoke(this);
            Destroy(gameObject);
        }

        /// <summary>
        /// exit with animation
        /// </summary>
        public override void Exit(Action<ModalOverlay> callback = null) {
            _exitCmplCallback = callback;

            var rectTrans = blurRTGraphic.GetComponent<RectTransform>();
            // Only the scale tween signals completion; the fade uses the same duration, so both
            // end together.
            rectTrans.DOScale(new Vector3(1 / m_ZoomOutScale.x, 1 / m_ZoomOutScale.y, 1), m_ExitDuration).OnComplete(OnExitComplete);
            overlayImage.DOFade(0, m_ExitDuration);
        }

        /// <summary>
        /// exit without animaiton
        /// </summary>
        public override void ExitNow() {
            OnExitComplete();
        }

        /// <summary>
        /// when enter animation completed
        /// </summary>
        private void OnEnterComplete() {
            _enterCmplCallback?.Invoke(this);
        }

        /// <summary>
        /// enter with animaiton
        /// </summary>
        public override void Enter(Action<ModalOverlay> callback = null) {
            _enterCmplCallback = callback;
            // Shrunk before the capture, so the captured image shows the Screen layer already
            // zoomed out.
            screenLayer.localScale = new Vector3(m_ZoomOutScale.x, m_ZoomOutScale.y, 1);
            var popupLayer = uiManager.GetLayer(LayerName.Popup);
            // The Popup layer is transparent only for the synchronous camera render inside
            // CaptureTexture, which keeps its content out of the snapshot.
            popupLayer.GetOrAddComponent<CanvasGroup>().alpha = 0;
            blurRTGraphic.CaptureTexture();
            popupLayer.GetOrAddComponent<CanvasGroup>().alpha = 1;
            bgImage.enabled = true;
            blurRTGraphic.enabled = true;

            overlayImage.DOFade(m_OverlayColor.a, m_EnterDuration);
            var rectTrans = blurRTGraphic.GetComponent<RectTransform>();
            // Starting at the reciprocal scale makes the shrunk snapshot first appear at full
            // size; the tween to one then shows the zoom-out.
            rectTrans.localScale = new Vector3(1 / m_ZoomOutScale.x, 1 / m_ZoomOutScale.y, 1);
            rectTrans.DOScale(Vector3.one, m_EnterDuration).OnComplete(OnEnterComplete);
            // The pass count comes from the fixed step: 0.3 s / 0.02 s gives 15. The coroutine
            // then runs one pass per frame.
            blurRTGraphic.ZoomOut((int)(m_EnterDuration / Time.fixedDeltaTime));
        }
    }
}
