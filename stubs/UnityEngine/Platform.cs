// Stand-in for Unity's platform services (Application, Debug, SystemInfo, PlayerPrefs, Resources)
// and the Android bridge (AndroidJavaClass/AndroidJavaObject): not the real engine.
// Paths come from one setting, the environment variable UNITY_DATA_DIR (default <repo>/run, where
// <repo> is the folder above the program holding Assets/StreamingAssets):
// persistentDataPath = $UNITY_DATA_DIR/persistent, temporaryCachePath = $UNITY_DATA_DIR/cache,
// dataPath = <repo>/Assets, streamingAssetsPath = <repo>/Assets/StreamingAssets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string repo;

        static string Repo
        {
            get
            {
                if (repo != null) return repo;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets")))
                            return repo = d.FullName;
                return repo = Directory.GetCurrentDirectory();
            }
        }

        static string DataDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
                return Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(Repo, "run") : dir);
            }
        }

        static string Made(string dir)
        {
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string persistentDataPath { get { return Made(Path.Combine(DataDir, "persistent")); } }
        public static string temporaryCachePath { get { return Made(Path.Combine(DataDir, "cache")); } }
        public static string dataPath { get { return Path.Combine(Repo, "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(Repo, "Assets", "StreamingAssets"); } }

        // "1.0.0" unless UNITY_APP_VERSION is set.
        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_APP_VERSION");
                // Unity takes this from the version set in the project's Player Settings, not from
                // an environment variable.
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        public static NetworkReachability internetReachability
        {
            // Fixed in this stub; Unity reports the device's actual connection, including
            // NotReachable when it is offline.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity hands it to the system to open, such as in a browser.
            Debug.Log("OpenURL: " + url);
        }

        // Only sets the flag (UnityHost.QuitRequested); the host ends the run.
        public static void Quit()
        {
            Engine.quitRequested = true;
        }

        [ThreadStatic] static bool raising;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null || raising) return;
            raising = true;
            try
            {
                handlers(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
            finally
            {
                raising = false;
            }
        }

        internal static void Reset()
        {
            logMessageReceived = null;
        }
    }

    // One line on standard output each (errors, warnings and exceptions prefixed by their type;
    // an exception with its stack, as Unity's console shows it), then Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), new System.Diagnostics.StackTrace(1, true).ToString());
        }

        // The message, then the stack it was thrown from.
        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace ?? "";
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + "\n" + trace);
            Application.Raise(exception.GetType().Name + ": " + exception.Message, trace, LogType.Exception);
        }

        static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(LogType type, string text, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.WriteLine(prefix + text);
            Application.Raise(text, stackTrace, type);
        }
    }

    public static class SystemInfo
    {
        // Kept in a file in persistentDataPath, so it stays the same from run to run.
        public static string deviceUniqueIdentifier
        {
            // Unity derives this identifier from the device; here it is a random GUID, so deleting
            // the file or changing UNITY_DATA_DIR gives a new one.
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier.txt");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }

        public static string deviceName { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

        /// <summary>
        /// Always Handheld here, even on a desktop machine; Unity reports the kind of device the
        /// player runs on.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }

    // Kept in persistentDataPath/PlayerPrefs.json: read on first use, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                {
                    Dictionary<string, string[]> saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file));
                    foreach (KeyValuePair<string, string[]> p in saved)
                    {
                        if (p.Value[0] == "int") values[p.Key] = int.Parse(p.Value[1], CultureInfo.InvariantCulture);
                        else if (p.Value[0] == "float") values[p.Key] = float.Parse(p.Value[1], CultureInfo.InvariantCulture);
                        else values[p.Key] = p.Value[1];
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> p in Values)
            {
                if (p.Value is int) saved[p.Key] = new[] { "int", ((int)p.Value).ToString(CultureInfo.InvariantCulture) };
                else if (p.Value is float) saved[p.Key] = new[] { "float", ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) };
                else saved[p.Key] = new[] { "string", (string)p.Value };
            }
            string file = FilePath;
            File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(saved));
            File.Move(file + ".tmp", file, true);
        }

        internal static void Reset()
        {
            values = null;
            loadedFrom = null;
        }
    }

    public static class Resources
    {
        // A TextAsset from <repo>/Assets/Resources: the file named path plus any extension.
        public static Object Load(string path)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = File.Exists(full) ? full : null;
            if (file == null)
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                    if (!f.EndsWith(".meta")) { file = f; break; }
            if (file == null) return null;
            // Only a TextAsset comes back; Unity loads whatever asset type the file holds, such as
            // a texture or a prefab.
            TextAsset asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        /// <summary>
        /// Internal here, so only AndroidJavaClass makes one; Unity's AndroidJavaObject has a
        /// public constructor that builds a Java object from a class name and arguments.
        /// </summary>
        internal AndroidJavaObject(string className, bool unused)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            // Goes to a C# delegate registered for the class name; Unity calls the static Java
            // method through JNI.
            AndroidJavaClass.Dispatch(className, methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object v = AndroidJavaClass.Dispatch(className, fieldName, null);
            return v is FieldType ? (FieldType)v : default(FieldType);
        }

        /// <summary>
        /// Empty in this stub; Unity's Dispose releases the Java reference the object holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    // No Java here: a stand-in for a Java class registers itself with Register; calls on other
    // classes are logged and answer the default value.
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Func<string, object[], object>> registry = new Dictionary<string, Func<string, object[], object>>();

        public AndroidJavaClass(string className) : base(className, false)
        {
        }

        // staticCall(member, args) answers CallStatic (args as passed) and GetStatic (args null).
        public static void Register(string className, Func<string, object[], object> staticCall)
        {
            registry[className] = staticCall;
        }

        internal static object Dispatch(string className, string member, object[] args)
        {
            Func<string, object[], object> f;
            if (registry.TryGetValue(className, out f)) return f(member, args);
            Debug.Log("AndroidJavaClass " + className + "." + member + ": no stand-in for this Java class");
            return null;
        }
    }
}
