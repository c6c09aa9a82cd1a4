/*
 * Button built on Selectable that raises onClick with itself as the argument. Pointer clicks count
 * only for the left button and are dropped when they come sooner than clickMinInterval after the
 * last accepted one, measured in unscaled time. Submit events are not throttled; instead they hold
 * the Pressed visual state for the colour fade duration. Both paths go through Press, which does
 * nothing while the button is inactive or not interactable.
 */
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine;

namespace PriviRio.UI {
    /// <summary>
    /// 按钮类
    /// </summary>
    public class UIButton : Selectable, IPointerClickHandler, ISubmitHandler {
        /// <summary>
        /// 按钮可连续点击的最小时间间隔
        /// </summary>
        [SerializeField, Tooltip("按钮可连续点击的最小时间间隔")]
        private float m_ClickMinInterval = 0.3f;

        /// <summary>
        /// 获取或设置连续点击的最小时间间隔
        /// </summary>
        public float clickMinInterval {
            get { return m_ClickMinInterval; }
            set { m_ClickMinInterval = value; }
        }

        [SerializeField]
        private bool m_PlayClickAudio = true;

        public bool PlayClickAudio {
            get {
                return m_PlayClickAudio;
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent<UIButton> {
        }

        // Event delegates triggered on click.
        [FormerlySerializedAs("onClick")]
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        //最后一次点击时间
        private float lastClickTime = -1f;

        /// <summary>
        /// 获取或设置点击回调
        /// </summary>
        public ButtonClickedEvent onClick {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press() {
            if (!IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke(this);
        }

        /// <summary>
        /// 按钮触屏点击回调
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            //连续点击间隔检测
            if (m_ClickMinInterval > 0 && lastClickTime > 0) {
                // With a 0.3 s interval, clicks at 10.0 s and 10.2 s give a gap of 0.2, so the
                // second is ignored and the next gap is still measured from 10.0. A zero or
                // negative interval, or the first click while lastClickTime is still -1, skips the
                // check.
                float gap = Time.unscaledTime - lastClickTime;
                if (gap < m_ClickMinInterval)
                    return;
            }
            Press();
            // Recorded after Press even when Press returned early because the button was inactive
            // or not interactable.
            lastClickTime = Time.unscaledTime;
        }

        /// <summary>
        /// 按钮点击回调
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnSubmit(BaseEventData eventData) {
            Press();

            // if we get set disabled during the press
            // don't run the coroutine.
            if (!IsActive() || !IsInteractable())
                return;

            // Switches to Pressed with a fade rather than instantly; OnFinishSubmit later restores
            // the current state.
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(OnFinishSubmit());
        }

        private IEnumerator OnFinishSubmit() {
            var fadeTime = colors.fadeDuration;
            var elapsedTime = 0f;

            // Counts unscaled time, so the pressed look lasts the same length even when timeScale
            // is zero.
            while (elapsedTime < fadeTime) {
                elapsedTime += Time.unscaledDeltaTime;
                yield return null;
            }

            DoStateTransition(currentSelectionState, false);
        }

        // 防止手动滑动解锁界面之后不触发点击事件（应该是引擎问题 2019.3.19）这边强制执行一遍按钮抬起触发事件
        private void OnApplicationPause(bool isPause) {
            if (isPause == false && currentSelectionState != SelectionState.Normal && EventSystem.current != null) {
                // Sends a default pointer event to this GameObject's pointer-up handlers only.
                // Nothing is sent when the state is already Normal or there is no EventSystem.
                PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(gameObject, pointerEventData, ExecuteEvents.pointerUpHandler);
            }
        }
    }
}
