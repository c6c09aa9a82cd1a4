using System;
using PriviRio.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI {
    public class SolidColorModalOverlay : ModalOverlay {
        [SerializeField]
        private Image m_Image;
        [SerializeField]
        private float m_InAlpha = 0.3f;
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

        // Use this for initialization
        protected override void Start() {
            base.Start();

            // Sits at the parent origin, unscaled and stretched over it.
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            (transform as RectTransform).ToFull();
            // A fallback Image starts fully transparent, and Enter fades it up to m_InAlpha.
            if (m_Image == null) {
                m_Image = gameObject.GetOrAddComponent<Image>();
                m_Image.color = new Color(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// when exit animation completed
        /// </summary>
        private void OnExitComplete() {
            // The callback runs before the overlay is destroyed.
            _exitCmplCallback?.Invoke(this);
            Destroy(gameObject);
        }

        /// <summary>
        /// exit with animation
        /// </summary>
        public override void Exit(Action<ModalOverlay> callback = null) {
            _exitCmplCallback = callback;
            m_Image.DOFade(0.0f, m_ExitDuration).OnComplete(OnExitComplete);
        }

        /// <summary>
        /// exit without animation
        /// </summary>
        public override void ExitNow() {
            // Skips the fade, but the callback still runs and the object is still destroyed.
            OnExitComplete();
        }

        /// <summary>
        /// when enter animation completed
        /// </summary>
        private void OnEnterComplete() {
            _enterCmplCallback?.Invoke(this);
        }

        /// <summary>
        /// enter with animation
        /// </summary>
        public override void Enter(Action<ModalOverlay> callback = null) {
            _enterCmplCallback = callback;
            // Fades to m_InAlpha, 0.3 by default, over m_EnterDuration.
            m_Image.DOFade(m_InAlpha, m_EnterDuration).OnComplete(OnEnterComplete);
        }
    }
}
