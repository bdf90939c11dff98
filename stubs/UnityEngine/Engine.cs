// Stand-ins for Unity's static services: Time (a fixed step per frame), Screen, Debug (the console),
// Application and SystemInfo (from the settings), PlayerPrefs (a JSON file) and the attributes the
// scripts carry. Settings are environment variables (STUB_DATA, STUB_DEVICE_ID, ...).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Game time here; Unity's realtimeSinceStartup counts real seconds.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// timeScale is ignored: time and deltaTime grow by the whole step, where Unity scales
        /// both.
        /// </summary>
        internal static void Advance(float step) { deltaTime = step; time += step; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here with fixed defaults; Unity's are read-only and give the real screen size.
        /// </summary>
        public static int width { get; set; } = 768;
        public static int height { get; set; } = 1024;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional, Unknown }

    internal static class Settings
    {
        internal static string Get(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        internal static string DataRoot { get { return Path.GetFullPath(Get("STUB_DATA", ".stub-data")); } }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }
        public static string identifier { get { return "com.example.app"; } }

        /// <summary>Set by the host (net on|off).</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>From the setting STUB_LANGUAGE (a SystemLanguage name), else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get { return Enum.TryParse(Settings.Get("STUB_LANGUAGE", "English"), out SystemLanguage l) ? l : SystemLanguage.English; }
        }

        /// <summary>
        /// Only prints; Unity opens the URL with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }

        /// <summary>
        /// Only prints; in a built player Unity ends the application.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); }

        static string Folder(string name)
        {
            string path = Path.Combine(Settings.DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Settings.Get("STUB_DEVICE_ID", "stub-device"); } }
        public static string deviceName { get { return "stub"; } }
        public static string deviceModel { get { return "stub-model"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    /// <summary>Kept in prefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return values;
            }
        }

        internal static void Reload() { values = null; }

        /// <summary>
        /// Each set writes the whole file at once, where Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
