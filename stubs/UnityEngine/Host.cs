// Stand-in host for the Unity player: settings, scenes, frame stepping, input and focus for the start and the tests.
using System;

namespace UnityEngine
{
    public static partial class Host
    {
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static Rect? SafeArea;                // Screen.safeArea in pixels; null: the whole screen
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static string PersistentDataPath;   // null: a default folder under the system temp folder

        public static bool QuitRequested { get; internal set; }

        // Raised each frame after input and before Start/Update (trigger detection).
        internal static event Action PhysicsStep;

        // Raised each frame just before the OnGUI calls.
        internal static event Action GuiFrame;

        // build creates the scene's objects; their Awake/OnEnable run after it returns.
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            PlayerLoop.RegisterScene(buildIndex, build);
        }

        // Loads a registered scene at once, replacing the loaded ones (DontDestroyOnLoad objects stay).
        public static void LoadScene(int buildIndex) { PlayerLoop.LoadSceneNow(buildIndex, false); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) PlayerLoop.RunFrame();
        }

        public static void Run(float seconds) { Step((int)Math.Round(seconds * 60.0)); }

        // Input.GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key) { Input.Press(key); }

        // Losing focus: OnApplicationFocus(false), OnApplicationPause(true); gaining: the reverse.
        public static void SetFocus(bool focused)
        {
            if (focused)
            {
                PlayerLoop.SendApplicationMessage("OnApplicationPause", false);
                PlayerLoop.SendApplicationMessage("OnApplicationFocus", true);
            }
            else
            {
                PlayerLoop.SendApplicationMessage("OnApplicationFocus", false);
                PlayerLoop.SendApplicationMessage("OnApplicationPause", true);
            }
        }

        // Objects created inside build are assets (prefabs, templates): outside every scene, no
        // lifecycle, not found by Find*; Instantiate copies them into the active scene.
        public static T Asset<T>(Func<T> build)
        {
            T result = default(T);
            PlayerLoop.BuildAsset(() => result = build());
            return result;
        }

        // Destroys every object, forgets scenes, resets the clock, input and settings.
        public static void Reset()
        {
            PlayerLoop.Reset();
            Input.Reset();
            QuitRequested = false;
            ScreenWidth = 1080;
            ScreenHeight = 1920;
            SafeArea = null;
            Platform = RuntimePlatform.LinuxPlayer;
            PersistentDataPath = null;
        }

        internal static void RaisePhysicsStep() { Raise(PhysicsStep); }

        internal static void RaiseGuiFrame() { Raise(GuiFrame); }

        static void Raise(Action e)
        {
            if (e == null) return;
            try { e(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
