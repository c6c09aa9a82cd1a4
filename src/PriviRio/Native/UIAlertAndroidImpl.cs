/*
 * Opens Android alert dialogs through static methods of a Java class. Each Java call returns an
 * integer dialog id, which becomes a string key in `UIAlertMessageReceiver`. The callback stored
 * under that key maps the status code sent back by the receiver to the matching user action.
 */
using UnityEngine;

namespace PriviRio.Native
{
    internal class UIAlertAndroidImpl : INativeUIAlert
    {
        private static string nativeDialogClassName = "com.infunity.nativeui.UIAlert";

        /// <summary>
        /// Created once, when the class is first used, and shared by every dialog.
        /// </summary>
        private static AndroidJavaClass nativeDialogClass = new AndroidJavaClass(nativeDialogClassName);

        public void OpenAlertDialog(string title, string message, string cancelLabel, System.Action actionCancel)
        {
            // The receiver name is passed so the Java side knows which GameObject to report to.
            // Reading it also runs the receiver's static constructor, which creates that
            // GameObject before the dialog opens.
            string alertDialogId = nativeDialogClass.CallStatic<int>("OpenAlertDialog", title, message, cancelLabel,
                UIAlertMessageReceiver.receiverName).ToString();
            UIAlertMessageReceiver.AddAction(alertDialogId, (statusCode) =>
            {
                actionCancel?.Invoke();
            });
        }

        public void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, System.Action actionOK, System.Action actionCancel)
        {
            string alertDialogId = nativeDialogClass.CallStatic<int>("OpenAlertDialog", title, message, okLabel, cancelLabel,
                    UIAlertMessageReceiver.receiverName).ToString();
            UIAlertMessageReceiver.AddAction(alertDialogId, (statusCode) =>
            {
                // 0 means cancel and 1 means OK; any other code runs neither action.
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
            string alertDialogId = nativeDialogClass.CallStatic<int>("OpenAlertDialog", title, message, okLabel, cancelLabel, neutralLabel,
                    UIAlertMessageReceiver.receiverName).ToString();
            UIAlertMessageReceiver.AddAction(alertDialogId, (statusCode) =>
            {
                // The same mapping as the two-button form, plus 2 for the neutral button.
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

        /// <summary>
        /// Does nothing on Android, so open dialogs stay until the user answers them.
        /// </summary>
        public void CloseAllAlertDialog()
        {
        }
    }
}
