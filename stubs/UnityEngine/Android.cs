// Stand-in for the Unity engine (UnityEngine): the bridge to Android's Java classes, with a
// stand-in of the Java side the game talks to. Every call is recorded in AndroidJavaObject.Calls
// (stand-in only). The local-notification plug-in
// (net.agasper.unitynotification.UnityNotificationManager) keeps what is scheduled in
// AndroidJavaClass.ScheduledNotifications (stand-in only) until it is cancelled. The phone has
// the Google Play Games app installed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Stand-in only: every CallStatic, Call and GetStatic, in order.
        public static readonly List<(string ClassName, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        internal readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add((m_ClassName, methodName, args));
            if (m_ClassName == AndroidJavaClass.NotificationManager)
                AndroidJavaClass.EngineNotificationCall(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Calls.Add((m_ClassName, fieldName, new object[0]));
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerNativeActivity");
            return default(FieldType);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Calls.Add((m_ClassName, methodName, args));
            AndroidJavaObject result = null;
            if (methodName == "getPackageManager")
                result = new AndroidJavaObject("android.content.pm.PackageManager");
            else if (methodName == "getLaunchIntentForPackage" && args.Length == 1 && (args[0] as string) == "com.google.android.play.games")
                result = new AndroidJavaObject("android.content.Intent");
            return (ReturnType)(object)result;
        }

        internal static void EngineReset()
        {
            Calls.Clear();
            AndroidJavaClass.ScheduledNotifications.Clear();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        internal const string NotificationManager = "net.agasper.unitynotification.UnityNotificationManager";

        // Stand-in only: the notifications scheduled and not cancelled (delay in milliseconds;
        // a repeating one repeats every RepeatMs, else RepeatMs is 0).
        public static readonly List<(int Id, long DelayMs, string Title, string Message, long RepeatMs)> ScheduledNotifications = new List<(int, long, string, string, long)>();

        public AndroidJavaClass(string className) : base(className)
        {
        }

        // SetNotification(id, delayMs, title, message, ticker, ...) and
        // SetRepeatingNotification(id, delayMs, title, message, ticker, repeatMs, ...) replace any
        // notification with the same id; CancelNotification(id) removes it.
        internal static void EngineNotificationCall(string methodName, object[] args)
        {
            if (methodName != "SetNotification" && methodName != "SetRepeatingNotification" && methodName != "CancelNotification")
                return;
            int id = (int)args[0];
            ScheduledNotifications.RemoveAll(n => n.Id == id);
            if (methodName == "SetNotification")
                ScheduledNotifications.Add((id, (long)args[1], (string)args[2], (string)args[3], 0));
            else if (methodName == "SetRepeatingNotification")
                ScheduledNotifications.Add((id, (long)args[1], (string)args[2], (string)args[3], (long)args[5]));
        }
    }
}
