/*
 * Exposes a handful of native iOS plugin functions to C#: console mirroring, clipboard copy, an
 * encryption key, country code, device identifiers and device uptime. Each public method calls one
 * `__Internal` extern and returns its value unchanged. The only state is `logAlreadyOn`, which
 * `ShowDebugLog` uses to remember whether it has subscribed to Unity's log event.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace PriviRio.Common
{
    public static class iOSNative
    {
        /// <summary>
        /// Records whether `ShowDebugLog` has attached its handler, so repeated calls with the same
        /// flag do nothing.
        /// </summary>
        private static bool logAlreadyOn;

        #region Private Methods

        [DllImport("__Internal")]
        private static extern void _DebugLog(string message);

        [DllImport("__Internal")]
        private static extern string _GetCountryCode();

        [DllImport("__Internal")]
        private static extern string _GetDeviceId();

        [DllImport("__Internal")]
        private static extern string _GetAdmobDeviceID();

        [DllImport("__Internal")]
        private static extern int _GetUptimeInseconds();

        [DllImport("__Internal")]
        private static extern void _CopyToClipboard(string message);

        [DllImport("__Internal")]
        private static extern string _GetEncryptKey();

        #endregion

        #region Public Methods

        public static void ShowDebugLog(bool isOpen)
        {
            // Forwards only the message text to the native log with a "[unity]" prefix; the stack
            // trace and log type are dropped.
            Application.LogCallback logCallback = (string condition, string stackTrace, LogType logType) =>
            {
                _DebugLog(String.Format("[unity]{0}", condition));
            };

            // Turning on while already on, or off while already off, falls through both branches
            // and changes nothing.
            if (isOpen && !logAlreadyOn)
            {
                Application.logMessageReceived += logCallback;
                logAlreadyOn = true;

                return;
            }

            if (!isOpen && logAlreadyOn)
            {
                Application.logMessageReceived -= logCallback;
                logAlreadyOn = false;

                return;
            }
        }

        public static string GetEncryptKey()
        {
            return _GetEncryptKey();
        }

        public static string GetCountryCode()
        {
            return _GetCountryCode();
        }

        public static string GetDeviceId()
        {
            return _GetDeviceId();
        }

        public static string GetAdmobDeviceID()
        {
            return _GetAdmobDeviceID();
        }

        /// <summary>
        /// The value comes from the native uptime function and is in seconds, as an int.
        /// </summary>
        public static int GetElapsedRealtime()
        {
            return _GetUptimeInseconds();
        }
        
        
        public static void CopyToClipboard(string message)
        {
            _CopyToClipboard(message);
        }
        #endregion
    }
}
