/*
 * Gives static C# access to Android-side services through Unity's Java bridge. Most methods call a
 * static method of one native device service class by name and return its result. The two storage
 * path getters instead go through the cached current activity's application context, and each
 * keeps the first path it gets.
 */
using UnityEngine;

namespace PriviRio.Native {

    public class AndroidNative {
	
        /// <summary>
        /// This is the Java class whose static methods most wrappers below call. Its methods are
        /// looked up by string name, so a name that does not match on the Java side only fails when
        /// the wrapper is called.
        /// </summary>
        private static string nativeDeviceServiceClassName = "com.alralor.nativecommon.DeviceService";
        private static AndroidJavaObject _currentActivity = null;
        private static string intrStoragePath = null;
        private static string extStoragePath = null;

        public static AndroidJavaObject currentActivity {
            get {
                // The activity is fetched once from Unity's player class and then reused. In the
                // Windows or macOS editor the lookup is skipped and this stays null, so callers
                // that dereference it, such as the storage path getters, need a device build.
                if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
                    if (_currentActivity == null)
                        _currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                }
                return _currentActivity;
            }
        }

        public static string GetEncryptKey() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            string key = ajc.CallStatic<string>("GetEncryptKey");

            return key;
        }

        public static string GetInternalStoragePath() {
            // A null or empty value means the path has not been fetched yet. The absolute path of
            // the app's private files directory is then stored and returned on later calls without
            // crossing the bridge again.
            if (string.IsNullOrEmpty(intrStoragePath)) {
                AndroidJavaObject appCtx = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
                AndroidJavaObject fold = appCtx.Call<AndroidJavaObject>("getFilesDir");
                intrStoragePath = fold.Call<string>("getAbsolutePath");
            }
			
            return intrStoragePath;
        }

        public static string GetExternalStoragePath() {
            if (string.IsNullOrEmpty(extStoragePath)) {
                AndroidJavaObject appCtx = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
                // The same caching as for the internal path applies here. getExternalFilesDir is
                // asked for its top-level app-specific directory rather than a typed subfolder.
                AndroidJavaObject fold = appCtx.Call<AndroidJavaObject>("getExternalFilesDir", null);
                extStoragePath = fold.Call<string>("getAbsolutePath");
            }

            return extStoragePath;
        }

        public static string GetDeviceId() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            return ajc.CallStatic<string>("GetAndroidID");
        }

        public static string GetGoogleAdvertiseID() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            return ajc.CallStatic<string>("GetGoogleAdvertiseID");
        }

        public static string GetCountryCode() {
            AndroidJavaClass ajc = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject jo = ajc.CallStatic<AndroidJavaObject>("getDefault");

            // This returns the country of the default Java locale, which can be an empty string
            // when the locale has no country part.
            return jo.Call<string>("getCountry");
        }

        public static int GetElapsedRealtime() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            long millis = ajc.CallStatic<long>("GetElapsedRealtime");
			
            // Integer division drops the sub-second part before the cast, so for example 90,500
            // milliseconds becomes 90 seconds.
            return 	(int)(millis/1000);
        }

        public static void GotoAddGoogleAccount() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            ajc.CallStatic("StartAddGoogleAccountIntent");
        }

        public static void CopyToClipboard(string message) {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            ajc.CallStatic("CopyToClipboard", message);
        }

        public static long GetFirstInstalltime() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            // Unlike GetElapsedRealtime, the value is passed through unconverted as a long.
            return ajc.CallStatic<long>("GetFirstInstalltime");
        }

        public static long GetLastUpdatetime() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            return ajc.CallStatic<long>("GetLastUpdatetime");
        }

        public static void OpenOverlayPermission() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            ajc.CallStatic("OpenOverlayPermission");
        }

        public static void OpenAppSettings() {
            AndroidJavaClass ajc = new AndroidJavaClass(nativeDeviceServiceClassName);
            ajc.CallStatic("OpenAppSettings");
        }
    }
}
