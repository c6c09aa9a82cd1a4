/*
 * Describes native alert dialogs with one, two or three buttons, each label paired with the Action
 * run for it, plus closing every open dialog.
 */
using System;
using UnityEngine;

namespace PriviRio.Native {
    internal interface INativeUIAlert {

        void OpenAlertDialog(string title, string message, string cancelLabel, Action actionCancel);
        void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel);
        void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, string neutralLabel, Action actionOK, Action actionCancel, Action actionNeutral);
        void CloseAllAlertDialog();
    }
}
