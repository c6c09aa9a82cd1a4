/*
 * On load, after the base work, applies ToFull to the view's rect; if PlayEnterAudio is set and a
 * default enter-screen clip exists, plays that clip once.
 */
using PriviRio.Common;
using UnityEngine;

namespace PriviRio.UI {
    /// <summary>
    /// 场景ui视图
    /// </summary>
    public class ScreenView : UIView {
        /// <summary>
        /// 初始化时调用
        /// </summary>
        /// <param name="args"></param>
        public override void OnLoad(object args) {
            base.OnLoad(args);
            rectTransform.ToFull();
            if (PlayEnterAudio) {
                var audio = UIManager.DefaultAudio.enterScreenClip;
                if (audio != null) AudioPlayer.Inst.PlaySoundOneShot(audio);
            }
        }
    }
}
