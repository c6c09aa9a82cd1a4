/*
 * Plays view animations chosen by tag from a serialized list of EffectClip entries, handing the
 * found clip to EffectHelper. A tag with no clip still invokes the callback at once, so callers
 * waiting on it carry on. The two static helpers replace a component's whole list with a preset
 * enter/exit pair, all 0.3 s with OutSine easing. Screens slide in from the right and out to the
 * left; dialogs move 30 units with a fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI {
    /// <summary>
    /// 简单窗口视图动画
    /// </summary>
    public class SimpleViewEffect : UIViewAnimation {
        [SerializeField]
        private EffectClipList m_EffectClips;

        /// <summary>
        /// Reads and writes go through m_EffectClips, so that holder must exist before either is
        /// used.
        /// </summary>
        public List<EffectClip> effectClips {
            get {
                return m_EffectClips.effectClips;
            }
            set {
                m_EffectClips.effectClips = value;
            }
        }

        /// <summary>
        /// 通过指定tag获取动画参数曲线
        /// </summary>
        /// <param name="tag">tag名</param>
        /// <returns>动画参数acurv</returns>
        private EffectClip GetEffectClip(string tag) {
            // Linear scan: the first clip with a matching tag wins, later duplicates are never
            // reached, and null means no match.
            for (int i = 0; i < effectClips.Count; i++)
                if (effectClips[i].tag == tag) return effectClips[i];
            return null;
        }

        /// <summary>
        /// 执行指定tag动画
        /// </summary>
        /// <param name="clipTag">动画tag</param>
        /// <param name="callback">动画回调</param>
        public override void Play(string clipTag, Action callback = null) {
            EffectClip effAnim = GetEffectClip(clipTag);
            if (effAnim != null)
                EffectHelper.Play(effAnim, callback);
            else callback?.Invoke();
        }

        /// <summary>
        /// 设置场景默认进入退出动画
        /// </summary>
        /// <param name="targetEff">目标简单动画对象</param>
        public static void SetScreenDefault(SimpleViewEffect targetEff) {
            // A null target is ignored rather than throwing.
            if (targetEff == null) return;
            List<EffectClip> effAnims = new List<EffectClip>(){
                new EffectClip()
                {
                    // Both clips target the component's own RectTransform; the cast gives null if
                    // the transform is not a RectTransform.
                    tag = "enter",
                    target = targetEff.transform as RectTransform,
                    type = EffectType.FromRight,
                    duration = 0.3f,
                    ease = EffectEase.OutSine
                },
                new EffectClip()
                {
                    tag = "exit",
                    target = targetEff.transform as RectTransform,
                    type = EffectType.ToLeft,
                    duration = 0.3f,
                    ease = EffectEase.OutSine
                }
            };
            // Assigning replaces every clip already in the list, including ones with other tags.
            targetEff.effectClips = effAnims;
        }

        /// <summary>
        /// 设置dialog默认动画
        /// </summary>
        /// <param name="targetEff">目标简单动画对象</param>
        public static void SetDialogDefault(SimpleViewEffect targetEff) {
            if (targetEff == null) return;
            List<EffectClip> effAnims = new List<EffectClip>(){
                new EffectClip()
                {
                    tag = "enter",
                    target = targetEff.transform as RectTransform,
                    type = EffectType.FromTopFadeIn,
                    duration = 0.3f,
                    ease = EffectEase.OutSine,
                    moveDistance = 30f
                },
                new EffectClip()
                {
                    tag = "exit",
                    target = targetEff.transform as RectTransform,
                    type = EffectType.ToBottomFadeOut,
                    duration = 0.3f,
                    ease = EffectEase.OutSine,
                    moveDistance = 30f
                }
            };
            targetEff.effectClips = effAnims;
        }
    }
}
