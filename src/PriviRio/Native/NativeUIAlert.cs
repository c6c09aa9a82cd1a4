using System;
using UnityEngine;

namespace PriviRio.Native
{
    // ReSharper disable once InconsistentNaming
    public static class NativeUIAlert
    {
        private static INativeUIAlert nativeUIAlertImpl;

        /// <summary>
        /// Runs once, before first use, so the chosen implementation is fixed for the whole
        /// session.
        /// </summary>
        static NativeUIAlert()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                nativeUIAlertImpl = new UIAlertAndroidImpl();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                nativeUIAlertImpl = new UIAlertiOSImpl();
            }
            else
            {
                // Any platform that is neither Android nor iPhone falls back to the immediate-mode
                // GUI version.
                nativeUIAlertImpl = new UIAlertEditorImpl();
            }
        }

        public static void OpenAlertDialog(string title, string message, string cancelLabel, Action actionCancel)
        {
            nativeUIAlertImpl.OpenAlertDialog(title, message, cancelLabel, actionCancel);
        }

        public static void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel,
            Action actionOK, Action actionCancel)
        {
            nativeUIAlertImpl.OpenAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
        }

        public static void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel,
            string neutralLabel, Action actionOK, Action actionCancel, Action actionNeutral)
        {
            nativeUIAlertImpl.OpenAlertDialog(title, message, okLabel, cancelLabel, neutralLabel, actionOK, actionCancel,
                actionNeutral);
        }

        public static void CloseAllAlertDialog()
        {
            nativeUIAlertImpl.CloseAllAlertDialog();
        }
    }
}
