// Stand-in for the engine's services (not the engine): time, input, screen, application, saved preferences,
// logging, resources, web download and its cache. Setters marked "stand-in only" are for the host and tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;
        internal static double now, unscaledNow;
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>
        /// A fixed sixtieth of a second, whatever the real frame took, so the scaled deltaTime
        /// outside FixedUpdate is fixed too. The engine measures each frame.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60;
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : unscaledDeltaTime * scale;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// An axis that was never set gives 0 here. The engine throws an ArgumentException for an
        /// axis name that is not defined in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        // Stand-in only: an axis keeps its value until set again; a pressed key is down during the next frame.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressKey(KeyCode key) => queued.Add(key);
        internal static void NextFrame() { down = queued; queued = new HashSet<KeyCode>(); }
        internal static void Reset() { queued.Clear(); down.Clear(); axes.Clear(); acceleration = new Vector3(0, 0, -1); }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        static Screen() => Reset();
        internal static void Reset() { width = 1280; height = 720; dpi = 320; }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "flightgame-data");
        public static bool QuitRequested;
        public static string bundleIdentifier { get; set; } = "com.example.flight";
        public static string persistentDataPath { get => dataPath; set => dataPath = value; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL only logs the address, and Quit only sets QuitRequested and logs. The engine
        /// opens the address and ends the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    // Kept in a file under persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, object> Data { get { if (data == null || loadedFrom != Application.persistentDataPath) Reload(); return data; } }

        // Stand-in only: reads the file again, as a restarted game would.
        public static void Reload()
        {
            loadedFrom = Application.persistentDataPath;
            data = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
            {
                string v = Uri.UnescapeDataString(p[2]);
                data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Data.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key)
                + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        static void Set(string key, object value) { Data[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Debug
    {
        public static event Action<string> Logged;
        public static void Log(object message, Object context = null) => Write(message, context);
        /// <summary>
        /// Warnings and errors go out exactly like plain logs, to standard output with no level
        /// mark. The engine tags them as warnings or errors.
        /// </summary>
        public static void LogWarning(object message, Object context = null) => Write(message, context);
        public static void LogError(object message, Object context = null) => Write(message, context);
        // Nothing is drawn: there is no scene view.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0, bool depthTest = true) { }
        static void Write(object message, Object context)
        {
            string line = (message ?? "Null") + (ReferenceEquals(context, null) ? "" : " (" + context.name + ")");
            Console.Out.WriteLine(line);
            Logged?.Invoke(line);
        }
    }

    public static class Resources
    {
        // The project's resources are textures, so an untyped load gives a texture.
        public static Object Load(string path) => Load(path, typeof(Texture2D));
        /// <summary>
        /// Any path gives a new object of the requested type, named after the path. The engine
        /// returns null when no asset exists at that path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = (Object)Activator.CreateInstance(systemTypeInstance, true);
            o.name = path;
            return o;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        // Placeholders hold nothing to unload.
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public static class Caching
    {
        internal static string Folder => Path.Combine(Application.persistentDataPath, "Cache");
        public static bool CleanCache()
        {
            try { if (Directory.Exists(Folder)) Directory.Delete(Folder, true); return true; }
            catch (IOException) { return false; }
        }
    }

    // Reads the address in the background with progress from the content length.
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        public string url { get; }
        public bool isDone => done;
        public float progress { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        public WWW(string url) : this(url, null) { }
        WWW(string url, string cacheFile) { this.url = url; Task.Run(() => Fetch(cacheFile)); }
        public static WWW LoadFromCacheOrDownload(string url, int version) =>
            new WWW(url, Path.Combine(Caching.Folder, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url)))[..16] + "_" + version));
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public void Dispose() => cancel.Cancel();

        async Task Fetch(string cacheFile)
        {
            try
            {
                if (cacheFile != null && File.Exists(cacheFile)) { bytes = File.ReadAllBytes(cacheFile); progress = 1; return; }
                using HttpResponseMessage r = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                if (!r.IsSuccessStatusCode) { error = (int)r.StatusCode + " " + r.ReasonPhrase; return; }
                long? length = r.Content.Headers.ContentLength;
                using Stream s = await r.Content.ReadAsStreamAsync(cancel.Token);
                var ms = new MemoryStream();
                var buffer = new byte[65536];
                for (int n; (n = await s.ReadAsync(buffer, cancel.Token)) > 0;)
                {
                    ms.Write(buffer, 0, n);
                    if (length > 0) progress = Math.Min(1, (float)ms.Length / length.Value);
                }
                bytes = ms.ToArray();
                progress = 1;
                if (cacheFile != null) { Directory.CreateDirectory(Caching.Folder); File.WriteAllBytes(cacheFile, bytes); }
            }
            catch (Exception e) { error = e.Message; }
            finally { done = true; }
        }
    }
}
