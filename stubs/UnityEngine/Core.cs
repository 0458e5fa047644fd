// Stand-in for Unity's core scripting API beside the object model: value types, Time, Input,
// PlayerPrefs (kept in a file that the setting UNITY_PLAYERPREFS names, if any), Application, Resources,
// scene management, quality settings and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>Keeps Euler angles only, which is all the scripts read.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        /// <summary>
        /// A negative t stays negative because % keeps the sign. PingPong(-0.5f, 1) gives -0.5 here
        /// but 0.5 in Unity, which first wraps t into the range 0 to 2 × length.
        /// </summary>
        public static float PingPong(float t, float length) { t %= 2 * length; return t > length ? 2 * length - t : t; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// max is never returned because NextDouble stays below 1, whereas Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is read-only and tied to the frame step, unlike Unity, where fixedDeltaTime can be
        /// set and is separate from the frame time.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameStep;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None, UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D, R, Escape }

    public static class Input
    {
        public static bool multiTouchEnabled;
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
    }

    /// <summary>Kept in memory for the run. When the setting UNITY_PLAYERPREFS names a file, they are read from it at
    /// first use and written to it after every change, one key and its value a line, so that they are kept between runs
    /// as on the device.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
        static Dictionary<string, int> stored;
        internal static Dictionary<string, int> prefs => stored ??= Read();
        public static int GetInt(string key) => prefs.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) { prefs[key] = value; Write(); }
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() { prefs.Clear(); Write(); }

        static Dictionary<string, int> Read()
        {
            var read = new Dictionary<string, int>();
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int space = line.LastIndexOf(' ');
                    if (space > 0) read[line.Substring(0, space)] = int.Parse(line.Substring(space + 1));
                }
            return read;
        }

        static void Write()
        {
            if (!string.IsNullOrEmpty(file)) File.WriteAllLines(file, prefs.Select(pref => pref.Key + " " + pref.Value));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability => Engine.reachability;
        public static string loadedLevelName => Engine.activeScene;
        public static void LoadLevel(string name) => Engine.LoadScene(name);
        /// <summary>There is no browser: the address is logged.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.Asset(path);
    }

    public static class QualitySettings
    {
        internal static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString());
        public static void LogError(object message) => Write("ERROR " + message);
        static void Write(string line) { Engine.log.Add(line); Console.WriteLine(line); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
