/*
 * Describes a window set up by Init with string-keyed actions, drawn in OnGUI and polled for
 * closing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PriviRio.Native {

    internal interface IOnGUI {

        void Init(int guiId, string title, string message, Dictionary<string, System.Action> actions);

        void OnGUI();

        bool ShouldCloseWindow();
    }
}
