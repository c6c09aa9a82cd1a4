/*
 * Base message view. Show moves the view to the anchored origin, fades it in, waits three seconds,
 * fades it out, and then passes ViewName to the optional close callback.
 */
using System;
using PriviRio.Common;
using DG.Tweening;
using UnityEngine;

namespace PriviRio.UI {
    /// <summary>
    /// 消息ui视图基类
    /// </summary>
    public class MessageView : UIView {
        /// <summary>
        /// 显示消息window
        /// </summary>
        /// <param name="msg">消息内容</param>
        /// <param name="title">消息标题</param>
        /// <param name="args">额外参数</param>
        /// <param name="closeCallback">关闭回调</param>
        public virtual void Show(string msg, string title = null, object args = null,
            Action<string> closeCallback = null) {
            // 消息框淡入显示
            rectTransform.anchoredPosition = new Vector2(0, 0);
            // From() makes this tween run from alpha 0 up to the group's current alpha over 0.3 s.
            canvasGroup.DOFade(0.0f, 0.3f).From().OnComplete(() => {
                WaitForSecondsDo(3.0f, () => {
                    canvasGroup.DOFade(0.0f, 0.3f).OnComplete(() => {
                        closeCallback?.Invoke(ViewName);
                    });
                });
            });
        }
    }
}
