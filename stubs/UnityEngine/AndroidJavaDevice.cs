// Stand-in for the Android device behind the bridge: the Java classes the project names (UnityPlayer and its activity, DeviceService, Locale, the native UIAlert), each answering from this machine or from state kept here, and the host's press on an open native dialog.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

namespace UnityEngine
{
    // Java class name -> the C# type standing for it; public members carry the Java names.
    internal static class JavaClasses
    {
        static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(JavaUnityPlayer) },
            { "com.alralor.nativecommon.DeviceService", typeof(JavaDeviceService) },
            { "java.util.Locale", typeof(JavaLocale) },
            { "com.infunity.nativeui.UIAlert", typeof(JavaUIAlert) },
        };

        // JNI names ("java/util/Locale") and Java names ("java.util.Locale") both resolve.
        internal static Type Find(string className)
        {
            Type t;
            if (s_Classes.TryGetValue(className.Replace('/', '.'), out t)) return t;
            throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
        }

        internal static void Log(string call) => Debug.Log("android " + call);
    }

    // com.unity3d.player.UnityPlayer: the app's one activity, and UnitySendMessage for Java code
    // answering the scripts (the active GameObject of that name gets SendMessage(method, message)).
    internal sealed class JavaUnityPlayer
    {
        static JavaActivity s_Activity;

        public static JavaActivity currentActivity => s_Activity ?? (s_Activity = new JavaActivity());

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            foreach (Object o in PlayerLoop.FindLive(typeof(GameObject)))
                if (o.name == gameObjectName)
                {
                    ((GameObject)o).SendMessage(methodName, message);
                    return;
                }
            Debug.LogWarning("UnitySendMessage: object " + gameObjectName + " not found");
        }
    }

    // The game's activity: its context, and the ad and statistics methods the game's Android
    // implementations call. No ad network answers the stand-in, so no ad is ever loaded or cached
    // and the ad policy names no network; statistics events are logged.
    internal sealed class JavaActivity
    {
        readonly JavaContext m_Context = new JavaContext();

        public JavaContext getApplicationContext() => m_Context;

        public void InitAdsSdk(JavaActivity activity) => JavaClasses.Log("ads sdk init: no ad network");

        public bool bHaveCaches(string slotId, int type) => false;
        public bool isPlayInterSititial(string slotId, int level) => bHaveCaches(slotId, 2);
        public string getAdArray(int adsType, string slotName, string slotId) => "";
        public int getADShowRewordADNOInterstitialTime() => 0; // no policy received: no ad-free period

        public void LoadAds_inter(string slotId) => JavaClasses.Log("ad load " + slotId + ": no ad network");
        public void LoadAds_rwd(string slotId, int type) => JavaClasses.Log("ad load " + slotId + ": no ad network");
        public void ShowInterAds(string slotId) => JavaClasses.Log("ad show " + slotId + ": nothing cached");
        public void ShowRwdAds(string slotId, int type) => JavaClasses.Log("ad show " + slotId + ": nothing cached");

        public void initSdk() => JavaClasses.Log("statistics initSdk");
        public void statAdEvent(string type, string adsName, string slotId, string level) =>
            JavaClasses.Log("statistics statAdEvent " + type + " " + slotId + " level " + level);
        public void rewardAdSuccess(int adsType, string slotName, string slotId, string name) =>
            JavaClasses.Log("statistics rewardAdSuccess " + slotId + " " + name);
        public void statUserInfo(string type, string level, string userName, string date) =>
            JavaClasses.Log("statistics statUserInfo " + type + " level " + level);
    }

    // The application context: internal files under persistentDataPath/files; the external files
    // folder is persistentDataPath itself (as on Android), or a named subfolder of it.
    internal sealed class JavaContext
    {
        public JavaFile getFilesDir() => new JavaFile(Path.Combine(Application.persistentDataPath, "files"));

        public JavaFile getExternalFilesDir(string type) =>
            new JavaFile(type == null ? Application.persistentDataPath : Path.Combine(Application.persistentDataPath, type));
    }

    // java.io.File of a folder the context hands out (created then, as Android does).
    internal sealed class JavaFile
    {
        readonly string m_Path;

        public JavaFile(string path)
        {
            Directory.CreateDirectory(path);
            m_Path = path;
        }

        public string getAbsolutePath() => Path.GetFullPath(m_Path);
    }

    // com.alralor.nativecommon.DeviceService: ids made once per run of the device and kept, the
    // machine's uptime; nothing reads the clipboard back, and the settings screens it would open
    // don't exist here.
    internal static class JavaDeviceService
    {
        static readonly string s_AndroidId = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
        static readonly string s_AdvertisingId = Guid.NewGuid().ToString();
        static readonly string s_EncryptKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        static readonly long s_InstallTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); // first use = install

        public static string GetAndroidID() => s_AndroidId;
        public static string GetGoogleAdvertiseID() => s_AdvertisingId;
        public static string GetEncryptKey() => s_EncryptKey;
        public static long GetFirstInstalltime() => s_InstallTime;
        public static long GetLastUpdatetime() => s_InstallTime; // never updated
        public static long GetElapsedRealtime() => Environment.TickCount64; // ms since boot, as SystemClock.elapsedRealtime
        public static void CopyToClipboard(string text) { }

        public static void StartAddGoogleAccountIntent() => JavaClasses.Log("no account screen on the stand-in");
        public static void OpenOverlayPermission() => JavaClasses.Log("no overlay permission screen on the stand-in");
        public static void OpenAppSettings() => JavaClasses.Log("no app settings screen on the stand-in");
    }

    // java.util.Locale: the default is this machine's current culture; its country is the
    // culture's region, or "" for a culture without one.
    internal sealed class JavaLocale
    {
        readonly CultureInfo m_Culture;

        JavaLocale(CultureInfo culture) { m_Culture = culture; }

        public static JavaLocale getDefault() => new JavaLocale(CultureInfo.CurrentCulture);

        public string getCountry()
        {
            if (m_Culture.IsNeutralCulture || m_Culture.Name.Length == 0) return "";
            try { return new RegionInfo(m_Culture.Name).TwoLetterISORegionName; }
            catch (ArgumentException) { return ""; }
        }
    }

    // com.infunity.nativeui.UIAlert: an opened dialog gets an id and stays open until one of its
    // buttons is pressed; the press answers its receiver with OnPositive (ok), OnNegative (cancel)
    // or OnNeutral and the id, through UnitySendMessage.
    internal static class JavaUIAlert
    {
        internal sealed class Dialog
        {
            public int Id;
            public string Receiver;
            public string[] Labels;  // by method: OnPositive, OnNegative, OnNeutral (null: no such button)
        }

        internal static readonly string[] s_Methods = { "OnPositive", "OnNegative", "OnNeutral" };
        internal static readonly List<Dialog> s_Open = new List<Dialog>();
        static int s_LastId;

        public static int OpenAlertDialog(string title, string message, string cancelLabel, string receiver) =>
            Open(receiver, null, cancelLabel, null);

        public static int OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, string receiver) =>
            Open(receiver, okLabel, cancelLabel, null);

        public static int OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, string neutralLabel, string receiver) =>
            Open(receiver, okLabel, cancelLabel, neutralLabel);

        static int Open(string receiver, string ok, string cancel, string neutral)
        {
            var d = new Dialog { Id = ++s_LastId, Receiver = receiver, Labels = new[] { ok, cancel, neutral } };
            s_Open.Add(d);
            return d.Id;
        }
    }

    public static partial class Host
    {
        // Presses the button with this label on the newest open native Android dialog that has one:
        // the dialog closes and its receiver gets the answer. False when no open dialog has it.
        public static bool PressAndroidDialogButton(string label)
        {
            for (int i = JavaUIAlert.s_Open.Count - 1; i >= 0 && label != null; i--)
            {
                JavaUIAlert.Dialog d = JavaUIAlert.s_Open[i];
                int button = Array.IndexOf(d.Labels, label);
                if (button < 0) continue;
                JavaUIAlert.s_Open.RemoveAt(i);
                JavaUnityPlayer.UnitySendMessage(d.Receiver, JavaUIAlert.s_Methods[button], d.Id.ToString());
                return true;
            }
            return false;
        }
    }
}
