/*
 * Base for window views with a cancellable close. The Android back button and the close button
 * both call NormalClose, which acts once per close. It raises onBeginClose with closeDetail and,
 * unless a listener calls CancelClose during that event, asks UIManager to close the dialog with
 * its normal effect. When the exit finishes, OnExitEnd raises onClose with the same closeDetail.
 * OnLoad resets the close state, so a reused instance starts open.
 */
using System;
using PriviRio.Common;
using UnityEngine;
using UnityEngine.Events;

namespace PriviRio.UI {
    /// <summary>
    /// 窗口ui视图基类
    /// </summary>
    public class WindowView : UIView {
        /// <summary>
        /// 窗口关闭事件类
        /// </summary>
        public class WindowCloseEvent : UnityEvent<int> {
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        [HideInInspector]
        public WindowCloseEvent onClose = new WindowCloseEvent();

        /// <summary>
        /// 开始关闭窗口
        /// </summary>
        [HideInInspector]
        public WindowCloseEvent onBeginClose = new WindowCloseEvent();

        /// <summary>
        /// 关闭代号
        /// </summary>
        [NonSerialized]
        public int closeDetail = 0;

        /// <summary>
        /// 是否取消关闭
        /// </summary>
        bool _closeCancelled = false;

        /// <summary>
        /// 是否正在关闭
        /// </summary>
        protected bool _closing = false;

        /// <summary>
        /// 是否正在关闭
        /// </summary>
        public bool Closing {
            get {
                return _closing;
            }
        }

        /// <summary>
        /// 初始化时调用
        /// </summary>
        /// <param name="args"></param>
        public override void OnLoad(object args) {
            base.OnLoad(args);
            rectTransform.ToFull();
            if (PlayEnterAudio) {
                var audio = UIManager.DefaultAudio.popupWindowClip;
                if (audio != null) AudioPlayer.Inst.PlaySoundOneShot(audio);
            }
            closeDetail = 0;
            _closeCancelled = false;
            _closing = false;
        }

        public override void OnExitEnd() {
            base.OnExitEnd();
            onClose.Invoke(closeDetail);
        }

        /// <summary>
        /// 正常关闭窗口接口
        /// </summary>
        protected virtual void NormalClose() {
            // Further calls while a close is under way, such as repeated back presses, do nothing.
            if (!_closing) {
                _closing = true;
                // Cleared before the event, so only a CancelClose made by an onBeginClose listener
                // can stop this close.
                _closeCancelled = false;
                onBeginClose.Invoke(closeDetail);
                if (!_closeCancelled) UIManager.CloseDialogNormalEffect(this);
            }
        }

        /// <summary>
        /// android手机返回按钮消息注册回调
        /// </summary>
        protected override void OnAndroidBack() {
            NormalClose();
        }

        /// <summary>
        /// 关闭按钮回调
        /// </summary>
        protected virtual void OnBtnCloseClick() {
            NormalClose();
        }

        /// <summary>
        /// 取消窗口关闭
        /// </summary>
        public void CancelClose() {
            // Also clears _closing so a later NormalClose can start again. If the dialog close has
            // already been requested, calling this does not stop it.
            _closeCancelled = true;
            _closing = false;
        }
    }
}
