// Stand-in for the Unity engine (UnityEngine): Application, Debug, SystemInfo and Screen of an
// Android phone (1080x1920, 420 dpi, on a local network), running the product "Factory". The save
// folder comes from the GAME_DATA_PATH environment variable (else ~/.factory-game) and can be moved with
// Application.SetPersistentDataPath (stand-in only); the system language from
// GAME_SYSTEM_LANGUAGE (else English).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Raised by every Debug.Log*.
        public static event LogCallback logMessageReceived;

        private static string s_PersistentDataPath;

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_PersistentDataPath = string.IsNullOrEmpty(path)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".factory-game")
                        : path;
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        // Stand-in only: moves the save folder; PlayerPrefs and the device id are read from the
        // new folder from now on.
        public static void SetPersistentDataPath(string path)
        {
            s_PersistentDataPath = path;
            PlayerPrefs.EngineReload();
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string productName
        {
            get { return "Factory"; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string name = Environment.GetEnvironmentVariable("GAME_SYSTEM_LANGUAGE");
                if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out language))
                    return language;
                return SystemLanguage.English;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // Stand-in only: the last address OpenURL was given (no browser is opened).
        public static string LastOpenedUrl { get; private set; }

        // Stand-in only: set once Quit has been called.
        public static bool IsQuitting { get; private set; }

        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        // Sends OnApplicationQuit to the scripts, once; the host ends the program when it sees
        // IsQuitting.
        public static void Quit()
        {
            if (IsQuitting)
                return;
            IsQuitting = true;
            EngineLoop.SendApplicationQuit();
        }

        internal static void EngineLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null)
                return;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception)
            {
                // As in Unity, a failing log handler does not break the logging code.
            }
        }

        internal static void EngineReset()
        {
            LastOpenedUrl = null;
            IsQuitting = false;
        }
    }

    public static class Debug
    {
        [ThreadStatic]
        private static bool t_Logging;

        public static void Log(object message)
        {
            Write(LogType.Log, message, "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        // To the console with the level in front, then to Application.logMessageReceived (a log
        // written by a handler of that event is not passed on again).
        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine("[" + type + "] " + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
            if (t_Logging)
                return;
            t_Logging = true;
            try
            {
                Application.EngineLog(text, stackTrace, type);
            }
            finally
            {
                t_Logging = false;
            }
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    // Unity's values: the game stores them as numbers and builds file names from the names.
    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class SystemInfo
    {
        private const string DeviceIdFile = "DeviceId.txt";

        // Made once per save folder and kept in a file in a folder of its own there (the game deletes
        // the files at the top of its save folder on a new game).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "Engine", DeviceIdFile);
                if (File.Exists(file))
                {
                    string id = File.ReadAllText(file).Trim();
                    if (id.Length > 0)
                        return id;
                }
                string newId = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, newId);
                return newId;
            }
        }

        public static string operatingSystem
        {
            get { return "Android OS 8.0 / API-26"; }
        }
    }

    public static class Screen
    {
        private static int s_SleepTimeout = -2;

        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 420f; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            set { s_SleepTimeout = value; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
