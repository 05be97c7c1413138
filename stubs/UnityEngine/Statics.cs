// Stand-in for Unity's static services: Time, Input, PlayerPrefs, Debug, Application, Resources,
// Screen, SystemInfo, Physics, LayerMask and the plain settings classes. Time, Input (set by the host),
// PlayerPrefs (one file), Resources (the host's registry) and LayerMask names are real.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float _time, _deltaTime, _fixedTime, _frameDelta;
        static bool inFixed;

        public static float time { get { return inFixed ? _fixedTime : _time; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : _deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { _time = _deltaTime = _fixedTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }

        internal static void BeginFrame(float dt)
        {
            _frameDelta = dt * timeScale;
            _deltaTime = _frameDelta;
            _time += _frameDelta;
        }

        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0 || _fixedTime + fixedDeltaTime > _time + 1E-06f) { inFixed = false; return false; }
            _fixedTime += fixedDeltaTime;
            inFixed = true;
            return true;
        }

        internal static void EndFixedSteps() { inFixed = false; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// A button that was never set gives false here, where Unity throws an ArgumentException
        /// for a button that is not defined in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        /// <summary>
        /// An axis that was never set gives 0 here, where Unity throws an ArgumentException for an
        /// axis that is not defined in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

        // The host's side: what the player presses.
        public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        /// <summary>Pressed now and released once the next frame has seen it.</summary>
        public static void TapKey(KeyCode key) { PressKey(key); releaseAfterFrame.Add(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetButton(string buttonName, bool pressed) { if (pressed) buttons.Add(buttonName); else buttons.Remove(buttonName); }
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !mouse[button]) mouseDown[button] = true;
            if (!pressed && mouse[button]) mouseUp[button] = true;
            mouse[button] = pressed;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
            foreach (KeyCode k in releaseAfterFrame.ToArray())
                if (held.Remove(k)) up.Add(k);
            releaseAfterFrame.Clear();
        }

        internal static void ResetAll()
        {
            held.Clear(); down.Clear(); up.Clear(); releaseAfterFrame.Clear(); axes.Clear(); buttons.Clear();
            for (int i = 0; i < 3; i++) mouse[i] = mouseDown[i] = mouseUp[i] = false;
            touches = new Touch[0];
            acceleration = Vector3.zero;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>A real key-value store, written to one file (FilePath) on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string _filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        /// <summary>The one setting: where the prefs live. Setting it reloads the store from that file.</summary>
        public static string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; store = null; }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (File.Exists(_filePath))
                    foreach (string line in File.ReadAllLines(_filePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        if (parts[1] == "int") store[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        else if (parts[1] == "float") store[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                        else store[parts[0]] = parts[2];
                    }
                return store;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
        public static void SetInt(string key, int value) { Store[key] = value; }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Store.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
        public static void SetString(string key, string value) { Store[key] = value; }
        public static void SetFloat(string key, float value) { Store[key] = value; }
        public static void DeleteAll() { Store.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(_filePath, Store.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
                p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" +
                Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        /// <summary>The host's view of every key, for its `prefs` command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> AllEntries() { return Store.OrderBy(p => p.Key, StringComparer.Ordinal).ToArray(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context is dropped here, where Unity uses it to highlight the object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogException(Exception e) { Console.WriteLine("EXCEPTION: " + e); }
        /// <summary>
        /// Does nothing here, where Unity pauses the Editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>
        /// Only logs the URL here, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>Logged; the prefs are written, as Unity writes them on quit, and the host's loop ends.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }

        public static void LoadLevelAdditive(int index)
        {
            if (EngineHost.LevelLoader != null) EngineHost.LevelLoader(index);
            else Debug.LogError("Level " + index + " couldn't be loaded");
        }
    }

    /// <summary>Resources.Load answers from the host's registry of loadable assets.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { asset.name = path.Substring(path.LastIndexOf('/') + 1); registry[path] = asset; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            return registry.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// Does nothing here, where Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Stays 1280 by 720 unless the host sets it, where Unity reports the real window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>Plain physics: no collider is ever hit.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
    }

    public struct LayerMask
    {
        public int value;

        static Dictionary<string, int> names;

        /// <summary>Unity's built-in layers, then ProjectSettings/Layers.txt ("index name" a line) beside the program.</summary>
        public static int NameToLayer(string layerName)
        {
            if (names == null)
            {
                names = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
                string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                        int index;
                        if (parts.Length == 2 && int.TryParse(parts[0], out index)) names[parts[1].Trim()] = index;
                    }
            }
            int layer;
            return names.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { LayerMask m; m.value = v; return m; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class GL
    {
        /// <summary>
        /// Ignored here, where Unity swaps which faces are culled.
        /// </summary>
        public static void SetRevertBackfacing(bool revertBackFaces) { }
    }

    public static class iPhoneSettings
    {
        public static bool screenCanDarken { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine, as a device's own identifier is: a hash of its name.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The type is dropped, so AddComponent here never adds the required component first, as Unity
    /// does.
    /// </summary>
    public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum TextAlignment { Left, Center, Right }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum SystemLanguage { Arabic = 1, Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }
}
