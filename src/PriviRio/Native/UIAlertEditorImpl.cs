/*
 * Fakes native alert dialogs with Unity's immediate-mode GUI when no native plugin is available.
 * Each open call creates a new GameObject with an `AlertDialogEditorHelper`, passing a dictionary
 * of button label to action. The helper picks a renderer by the number of entries and draws it
 * every `OnGUI` pass. The renderer calls the chosen action and raises its close flag, and the
 * helper then destroys the GameObject. Renderers read entries by position, so the order in which
 * the open methods add them (cancel, OK, neutral) decides which button gets which action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PriviRio.Native
{
    internal class UIAlertEditorImpl : INativeUIAlert
    {
        /// <summary>
        /// Shared counter across all dialogs. It gives each GameObject a distinct name and each
        /// renderer its own GUI depth, so newer dialogs draw above older ones.
        /// </summary>
        static int guiId = 0;
        
        public void OpenAlertDialog(string title, string message, string cancelLabel, Action actionCancel)
        {
            guiId++;
            // Passing the component type to the GameObject constructor attaches the helper
            // immediately, so `GetComponent` on the next line finds it.
            var gobj = new GameObject(string.Format("AlertDialog_{0}", guiId), typeof(AlertDialogEditorHelper));
            AlertDialogEditorHelper helper = gobj.GetComponent<AlertDialogEditorHelper>();
            // The collection initializer uses `Add`, so a null label throws here.
            helper.Init(guiId, title, message, new Dictionary<string, Action>()
            {
                { cancelLabel, actionCancel }
            });
        }

        public void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
        {
            guiId++;
            var gobj = new GameObject(string.Format("AlertDialog_{0}", guiId), typeof(AlertDialogEditorHelper));
            AlertDialogEditorHelper helper = gobj.GetComponent<AlertDialogEditorHelper>();
            // Labels are dictionary keys, so identical OK and cancel labels make `Add` throw and
            // no dialog is set up.
            helper.Init(guiId, title, message, new Dictionary<string, Action>()
            {
                { cancelLabel, actionCancel },
                { okLabel, actionOK },
            });
        }

        public void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, string neutralLabel, Action actionOK, Action actionCancel, Action actionNeutral)
        {
            guiId++;
            var gobj = new GameObject(string.Format("AlertDialog_{0}", guiId), typeof(AlertDialogEditorHelper));
            AlertDialogEditorHelper helper = gobj.GetComponent<AlertDialogEditorHelper>();
            helper.Init(guiId, title, message, new Dictionary<string, Action>()
            {
                { cancelLabel, actionCancel },
                { okLabel, actionOK },
                { neutralLabel, actionNeutral },
            });
        }

        public void CloseAllAlertDialog()
        {
        }
    }

    /// <summary>
    /// Holds one dialog renderer and removes its own GameObject when the dialog reports it should
    /// close.
    /// </summary>
    internal class AlertDialogEditorHelper : MonoBehaviour
    {
        private IOnGUI alertDialogGUI;

        /// <summary>
        /// Evaluated once, when the component is created. For example, a 1600-pixel-wide screen
        /// gives size 40.
        /// </summary>
        private int fontSize = Screen.width / 40;

        public void Init(int guiId, string title, string message, Dictionary<string, Action> actions)
        {
            // Three or more entries select the three-button renderer, two select two, and one
            // selects one. A null or empty dictionary leaves no renderer, and the object is
            // destroyed at once.
            if (actions != null)
            {
                if (actions.Count >= 3)
                {
                    alertDialogGUI = new AlertDialogEditorThree();
                }
                else if (actions.Count >= 2)
                {
                    alertDialogGUI = new AlertDialogEditorTwo();
                }
                else if (actions.Count >= 1)
                {
                    alertDialogGUI = new AlertDialogEditorOne();
                }
            }
            if (alertDialogGUI != null)
            {
                alertDialogGUI.Init(guiId, title, message, actions);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnGUI()
        {
            // Sets the shared skin's sizes on every pass, which affects every IMGUI label and
            // button drawn after this point, not just this dialog.
            GUI.skin.label.fontSize = fontSize;
            GUI.skin.button.fontSize = fontSize;

            if (alertDialogGUI == null)
            {
                return;
            }
            
            alertDialogGUI.OnGUI();
            
            // Destruction happens after the frame in which a button was pressed, once the action
            // has already run.
            if (alertDialogGUI.ShouldCloseWindow())
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Draws a single-button dialog and takes the first dictionary entry as its label and action.
    /// </summary>
    internal class AlertDialogEditorOne : IOnGUI
    {
        bool isInitialized;

        private int mGuiId;

        private bool shouldCloseWindow;

        private string alertTitle;

        private string alertMessage;

        private string alertCancelLabel;

        private Action alertActionCancel;

        private Vector2 scrollPosition;

        public void Init(int guiId, string title, string message, Dictionary<string, Action> actions)
        {
            // If this guard returns, `isInitialized` stays false and `OnGUI` draws nothing.
            if (actions == null || actions.Count < 1)
            {
                return;
            }

            this.mGuiId = guiId;
            this.alertTitle = title;
            this.alertMessage = message;
            this.alertCancelLabel = actions.Keys.ElementAt(0);
            this.alertActionCancel = actions.Values.ElementAt(0);
            this.isInitialized = true;
        }

        public bool ShouldCloseWindow()
        {
            return this.shouldCloseWindow;
        }

        public void OnGUI()
        {
            if (!this.isInitialized)
                return;

            // A higher id gives a more negative depth. Dialog 2 at -2 draws above dialog 1 at -1.
            GUI.depth = -1 * mGuiId;

            // A box four-fifths of the screen wide and a quarter tall, centred. On a 1000×800
            // screen: width 800, height 200, x 100, y 300.
            int width = Screen.width * 4 / 5;
            int height = Screen.height / 4;

            int y = (Screen.height - height) / 2;
            int x = (Screen.width - width) / 2;

            // This changes the skin's own label style, not a copy, so the centring persists for
            // later labels.
            GUIStyle style = GUI.skin.GetStyle("Label");
            style.alignment = TextAnchor.UpperCenter;

            GUI.Box(new Rect(x, y, width, height), "");

            GUILayout.BeginArea(new Rect(x, y, width, height));

            GUILayout.Label(this.alertTitle, style);
            GUILayout.Space(5f);
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.Label(this.alertMessage, style);
            GUILayout.EndScrollView();
            // The spacer reserves the bottom quarter of the box for the button row drawn after the
            // area.
            GUILayout.Space(height / 4);

            GUILayout.EndArea();

            // The button takes the right half of the bottom quarter. With the 800×200 box at
            // (100,300), it spans x 500–900 and y 450–500.
            int acWidth = width / 2;
            int acHeight = height / 4;

            int acX = x + width - acWidth;
            int acY = y + height - acHeight;

            // `GUI.Button` is true only on the pass where the click happens, so the action runs
            // once before the close flag is set.
            if (GUI.Button(new Rect(acX, acY, acWidth, acHeight), this.alertCancelLabel))
            {
                if (this.alertActionCancel != null)
                {
                    this.alertActionCancel();
                }

                this.shouldCloseWindow = true;
            }
        }
    }

    /// <summary>
    /// Draws a two-button dialog from the first two dictionary entries.
    /// </summary>
    internal class AlertDialogEditorTwo : IOnGUI
    {
        bool isInitialized;

        private int mGuiId;

        private bool shouldCloseWindow;

        private string alertTitle;

        private string alertMessage;

        private string alertOkLabel;

        private string alertCancelLabel;

        private Action alertActionCancel;

        private Action alertActionOk;

        private Vector2 scrollPosition;

        public void Init(int guiId, string title, string message, Dictionary<string, Action> actions)
        {
            if (actions == null || actions.Count < 2)
            {
                return;
            }

            this.mGuiId = guiId;
            this.alertTitle = title;
            this.alertMessage = message;
            // Entry 0 is cancel and entry 1 is OK, matching the order used by `UIAlertEditorImpl`.
            this.alertCancelLabel = actions.Keys.ElementAt(0);
            this.alertActionCancel = actions.Values.ElementAt(0);
            this.alertOkLabel = actions.Keys.ElementAt(1);
            this.alertActionOk = actions.Values.ElementAt(1);
            this.isInitialized = true;
        }

        public bool ShouldCloseWindow()
        {
            return this.shouldCloseWindow;
        }

        public void OnGUI()
        {
            if (!this.isInitialized)
                return;

            GUI.depth = -1 * mGuiId;

            int width = Screen.width * 4 / 5;
            int height = Screen.height / 4;

            int y = (Screen.height - height) / 2;
            int x = (Screen.width - width) / 2;

            GUIStyle style = GUI.skin.GetStyle("Label");
            style.alignment = TextAnchor.UpperCenter;

            GUI.Box(new Rect(x, y, width, height), "");

            GUILayout.BeginArea(new Rect(x, y, width, height));

            GUILayout.Label(this.alertTitle, style);
            GUILayout.Space(5f);
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.Label(this.alertMessage, style);
            GUILayout.EndScrollView();
            GUILayout.Space(height / 4);

            GUILayout.EndArea();

            // OK fills the left half of the bottom quarter, and cancel fills the right half.
            int okWidth = width / 2;
            int okHeight = height / 4;

            int okX = x;
            int okY = y + height - okHeight;

            if (GUI.Button(new Rect(okX, okY, okWidth, okHeight), alertOkLabel))
            {
                if (alertActionOk != null)
                {
                    this.alertActionOk();
                }

                this.shouldCloseWindow = true;
            }

            int acWidth = width / 2;
            int acHeight = height / 4;

            int acX = x + width - acWidth;
            int acY = y + height - acHeight;

            if (GUI.Button(new Rect(acX, acY, acWidth, acHeight), alertCancelLabel))
            {
                if (this.alertActionCancel != null)
                {
                    this.alertActionCancel();
                }

                this.shouldCloseWindow = true;
            }
        }
    }

    /// <summary>
    /// Draws a three-button dialog from the first three dictionary entries: cancel, OK, neutral.
    /// </summary>
    internal class AlertDialogEditorThree : IOnGUI
    {
        bool isInitialized;

        private int mGuiId;

        private bool shouldCloseWindow;

        private string alertTitle;

        private string alertMessage;

        private string alertOkLabel;

        private string alertCancelLabel;

        private string alertNeutralLabel;

        private Action alertActionCancel;

        private Action alertActionOk;

        private Action alertActionNeutral;

        private Vector2 scrollPosition;

        public void Init(int guiId, string title, string message, Dictionary<string, Action> actions)
        {
            if (actions == null || actions.Count < 3)
            {
                return;
            }

            this.mGuiId = guiId;
            this.alertTitle = title;
            this.alertMessage = message;
            this.alertCancelLabel = actions.Keys.ElementAt(0);
            this.alertActionCancel = actions.Values.ElementAt(0);
            this.alertOkLabel = actions.Keys.ElementAt(1);
            this.alertActionOk = actions.Values.ElementAt(1);
            this.alertNeutralLabel = actions.Keys.ElementAt(2);
            this.alertActionNeutral = actions.Values.ElementAt(2);
            this.isInitialized = true;
        }

        public bool ShouldCloseWindow()
        {
            return this.shouldCloseWindow;
        }

        public void OnGUI()
        {
            if (!this.isInitialized)
                return;

            GUI.depth = -1 * mGuiId;

            int width = Screen.width * 4 / 5;
            int height = Screen.height / 4;

            int y = (Screen.height - height) / 2;
            int x = (Screen.width - width) / 2;

            GUIStyle style = GUI.skin.GetStyle("Label");
            style.alignment = TextAnchor.UpperCenter;

            GUI.Box(new Rect(x, y, width, height), "");

            GUILayout.BeginArea(new Rect(x, y, width, height));

            GUILayout.Label(this.alertTitle, style);
            GUILayout.Space(5f);
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.Label(this.alertMessage, style);
            GUILayout.EndScrollView();
            GUILayout.Space(height / 4);

            GUILayout.EndArea();

            // Three third-width buttons: OK on the left, cancel on the right, neutral centred.
            // With width 800 and x 100, OK spans 100–366, cancel 634–900 and neutral 367–633,
            // because 100 + 400 − 133 = 367.
            int okWidth = width / 3;
            int okHeight = height / 4;

            int okX = x;
            int okY = y + height - okHeight;

            if (GUI.Button(new Rect(okX, okY, okWidth, okHeight), alertOkLabel))
            {
                if (alertActionOk != null)
                {
                    alertActionOk();
                }

                shouldCloseWindow = true;
            }

            int acWidth = width / 3;
            int acHeight = height / 4;

            int acX = x + width - acWidth;
            int acY = y + height - acHeight;

            if (GUI.Button(new Rect(acX, acY, acWidth, acHeight), alertCancelLabel))
            {
                if (this.alertActionCancel != null)
                {
                    this.alertActionCancel();
                }

                this.shouldCloseWindow = true;
            }

            int atWidth = width / 3;
            int atHeight = height / 4;

            int atX = x + width / 2 - atWidth / 2;
            int atY = y + height - atHeight;

            if (GUI.Button(new Rect(atX, atY, atWidth, atHeight), alertNeutralLabel))
            {
                if (this.alertActionNeutral != null)
                {
                    this.alertActionNeutral();
                }

                this.shouldCloseWindow = true;
            }
        }
    }
}
