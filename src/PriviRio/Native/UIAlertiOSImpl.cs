/*
 * Opens iOS alert dialogs through `__Internal` plugin functions and routes their results through
 * `UIAlertMessageReceiver`. The static constructor passes the receiver's GameObject name to the
 * plugin once, before any dialog can open. Each open call returns an integer id, and the callback
 * stored under that id as a string maps status 0, 1 or 2 to cancel, OK or neutral. Unlike the
 * other implementations, `CloseAllAlertDialog` is forwarded to native code.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace PriviRio.Native
{
    internal class UIAlertiOSImpl: INativeUIAlert
    {
        /// <summary>
        /// Reading `receiverName` here also runs the receiver's static constructor, so its
        /// GameObject exists before the plugin is told its name.
        /// </summary>
        static UIAlertiOSImpl()
        {
            _NativeUIAlertInit(UIAlertMessageReceiver.receiverName);
        }
        
        public void OpenAlertDialog(string title, string message, string cancelLabel, System.Action actionCancel)
        {
            // The native int id becomes the dictionary key used when the result comes back.
            string alertDialogId = _OpenAlertDialogOne(title, message, cancelLabel).ToString();
            UIAlertMessageReceiver.AddAction(alertDialogId, (statusCode) =>
            {
                actionCancel?.Invoke();
            });
        }

        public void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, System.Action actionOK, System.Action actionCancel)
        {
            string alertDialogId = _OpenAlertDialogTwo(title, message, okLabel, cancelLabel).ToString();
            UIAlertMessageReceiver.AddAction(alertDialogId, (statusCode) =>
            {
                // 0 means cancel and 1 means OK; other codes are ignored.
                if (statusCode == 0)
                {
                    actionCancel?.Invoke();
                }
                else if (statusCode == 1)
                {
                    actionOK?.Invoke();
                }
            });
        }

        public void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, string neutralLabel, System.Action actionOK, System.Action actionCancel, System.Action actionNeutral)
        {
            string alertDialogId = _OpenAlertDialogThree(title, message, okLabel, cancelLabel, neutralLabel).ToString();
            UIAlertMessageReceiver.AddAction(alertDialogId, (statusCode) =>
            {
                // As in the two-button form, with 2 added for the neutral button.
                if (statusCode == 0)
                {
                    actionCancel?.Invoke();
                }
                else if (statusCode == 1)
                {
                    actionOK?.Invoke();
                }
                else if (statusCode == 2)
                {
                    actionNeutral?.Invoke();
                }
            });
        }

        public void CloseAllAlertDialog()
        {
            // The int returned by the native call is not used.
            _CloseAllAlertDialog();
        }

        #region Plugin References

		[DllImport("__Internal")]
		private static extern int _OpenAlertDialogThree(string title, string message, string okLabel,string cancelLabel, string neutralLabel);

		[DllImport("__Internal")]
		private static extern int _OpenAlertDialogTwo(string title, string message, string okLabel, string cancelLabel);

		[DllImport("__Internal")]
		private static extern int _OpenAlertDialogOne(string title, string message, string cancelLabel);

		[DllImport("__Internal")]
		private static extern int _OpenAlertDialogThreeNoBlod(string title, string message, string okLabel,string cancelLabel, string neutralLabel);

		[DllImport("__Internal")]
		private static extern int _OpenAlertDialogTwoNoBlod(string title, string message, string okLabel, string cancelLabel);

		[DllImport("__Internal")]
		private static extern int _OpenAlertDialogOneNoBlod(string title, string message, string cancelLabel);

        [DllImport("__Internal")]
        private static extern int _CloseAllAlertDialog();

        [DllImport("__Internal")]
        private static extern int _NativeUIAlertInit(string receiver);

        #endregion

    }
}
