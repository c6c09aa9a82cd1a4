/*
 * Static entry point for haptic feedback. Each public method turns its request into a bridge call,
 * casting enum values to int where it has one. Only Impact checks the user's shake setting first.
 * IsSupport returns whatever its bridge returns, which here is false.
 */
using UnityEngine;

namespace TapticPlugin
{
    public static class TapticManager
    {
        #region [Notification] : Notificationが来た感覚

        /// <summary>    
        /// Notificationが来た感覚
        /// </summary>
        public static void Notification(NotificationFeedback feedback)
        {
            // The enum is passed as its int value. No user setting is checked, unlike Impact.
            _unityTapticNotification((int)feedback);
        }

        #endregion

        #region [Impact] : 何かに触れた感覚

        /// <summary>
        /// 何かに触れた感覚（短い）
        /// </summary>
        public static void Impact(ImpactFeedback feedback)
        {
            // Impact haptics fire only when the user's shake option is on. Notification and
            // Selection skip this check.
            if (UserInfoUtils.bOpenShake)
            {
                _unityTapticImpact((int)feedback);
            }
        }

        #endregion

        #region [Selectoin] : スワイプ、ドラッグで何かの選択が切り替わる感覚

        /// <summary>
        /// スワイプ、ドラッグで何かの選択が切り替わる感覚
        /// </summary>
        public static void Selection()
        {
            _unityTapticSelection();
        }

        #endregion

        #region [IsSupport] : 対応端末かどうか

        /// <summary>
        /// 対応端末かどうか
        /// </summary>
        public static bool IsSupport()
        {
            // Callers get the bridge's result directly, so this currently reports false.
            return _unityTapticIsSupport();
        }

        #endregion

        #region Bridge

        static void _unityTapticNotification(int type)
        {
        }

        static void _unityTapticSelection()
        {
        }


        static void _unityTapticImpact(int style)
        {
        }

        static bool _unityTapticIsSupport()
        {
            return false;
        }
        #endregion
    }
}
