/*
 * Serializable data for UI transition effects. EffectClipList wraps a list of EffectClip entries.
 * Each EffectClip holds a target, an effect type, timing, distance, scale, alpha and easing, which
 * EffectHelper.Play reads to build its tweens.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace PriviRio.UI
{
    [Serializable]
    public class EffectClipList
    {
        [SerializeField]
        private List<EffectClip> m_EffectClips;
        public List<EffectClip> effectClips
        {
            get
            {
                return m_EffectClips;
            }
            set
            {
                m_EffectClips = value;
            }
        }

        public EffectClipList()
        {
            effectClips = new List<EffectClip>();
        }
    }

    [Serializable]
    public class EffectClip
    {
        public string tag;

        public RectTransform target;

        public EffectType type = EffectType.None;

        /// <summary>
        /// Seconds; Play gives every tween it creates for this clip this duration.
        /// </summary>
        public float duration = .3f;

        /// <summary>
        /// Zero makes Play slide by the full canvas width or height.
        /// </summary>
        public float moveDistance = 0;

        public Vector2 zoomScale = new Vector2(.1f, .1f);

        public float fadeValue = 0;

        public EffectEase ease = EffectEase.Linear;

        public AnimationCurve customCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    }
}
