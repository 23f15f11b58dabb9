// Stand-in for Unity's platform services (Debug, Input, PlayerPrefs, Application, SystemInfo, UnityEngine.XR,
// Android, Social) and the components the game uses (Camera, MeshRenderer, Rigidbody, AudioSource, Canvas,
// CanvasGroup). Not Unity: input is set by the host, and the log goes to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum KeyCode { Escape }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    /// <summary>Input as the host has set it; a button's down or up is seen in the one frame after the change.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static int touchCount;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        /// <summary>
        /// Any axis or button the host has not set reads as 0 or false here, whereas Unity throws
        /// an ArgumentException for a name missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float value; return axes.TryGetValue(axisName, out value) ? value : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetButton(string buttonName, bool pressed) { if (pressed ? held.Add(buttonName) : held.Remove(buttonName)) (pressed ? down : up).Add(buttonName); }
        public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame() { down.Clear(); up.Clear(); keysUp.Clear(); }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            EndFrame();
            touchCount = 0;
            gyro = new Gyroscope();
        }
    }

    /// <summary>Kept in memory, read at first use from one file in Application.persistentDataPath, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        internal static string loadedFrom;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue) { string value; return Prefs.TryGetValue(key, out value) ? int.Parse(value) : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue) { string value; return Prefs.TryGetValue(key, out value) ? value : defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        /// <summary>
        /// Nothing reaches the file except through this call, and Unity also writes the preferences
        /// by itself when the application quits.
        /// </summary>
        public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(Prefs)); }
    }

    public static class Application
    {
        static string dataPath = Path.GetFullPath("save");

        /// <summary>Settable by the host and tests; created on demand.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = Path.GetFullPath(value); }
        }

        /// <summary>Host: true once the game has asked to quit.</summary>
        public static bool isQuitting { get; internal set; }

        /// <summary>
        /// Only logs and raises isQuitting: the process goes on and no preferences are saved,
        /// whereas Unity's player shuts down.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isQuitting = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        /// <summary>
        /// Fixed to true whatever the machine, while Unity reports whether the device has a
        /// gyroscope.
        /// </summary>
        public static bool supportsGyroscope = true;
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// The type is ignored, so adding this component adds nothing else, whereas Unity's
    /// AddComponent also adds the required component.
    /// </summary>
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Camera : MonoBehaviour
    {
        public static Camera main
        {
            get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { return colors.GetValueOrDefault(propertyName); }
    }

    public class MeshRenderer : Component { public Material[] materials = { new Material() }; }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal int wakeUps;
        public void WakeUp() { wakeUps++; }
    }

    public class AudioSource : Behaviour { public void Play() { Debug.Log(name + ": sound"); } }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour { public RenderMode renderMode; }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
        public float alpha = 1f;
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; }
        public Collision(Vector3 relativeVelocity) { this.relativeVelocity = relativeVelocity; }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>No Android here: a call with a runnable runs it, any other call is logged.</summary>
    public class AndroidJavaObject
    {
        protected readonly string javaName;
        public AndroidJavaObject(string javaName) { this.javaName = javaName; }

        public void Call(string methodName, params object[] args)
        {
            AndroidJavaRunnable runnable = args.OfType<AndroidJavaRunnable>().FirstOrDefault();
            if (runnable != null) runnable();
            else Debug.Log("Android: " + javaName + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) { return Make<T>(javaName + "." + fieldName); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("Android: " + javaName + "." + methodName);
            return Make<T>(javaName + "." + methodName + "()");
        }

        /// <summary>
        /// Any type but AndroidJavaObject gives default(T), such as null for a string or 0 for an
        /// int, where Unity returns the Java value.
        /// </summary>
        static T Make<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T); }
    }

    /// <summary>Routed to the platform that PlayGamesPlatform.Activate() sets; before that nobody is signed in.</summary>
    public static class Social
    {
        internal static ISocialPlatform Active;

        class Nobody : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static ILocalUser localUser { get { return Active != null ? Active.localUser : new Nobody(); } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else callback(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else callback(false);
        }

        public static void ShowAchievementsUI() { if (Active != null) Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Empty here: the namespace is imported but nothing of it is used.</summary>
    internal static class GameCenterPlatform { }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled;
        public static string loadedDeviceName { get; private set; } = "";
        public static string[] supportedDevices = { "None", "cardboard" };

        public static void LoadDeviceByName(string deviceName) { LoadDeviceByName(new[] { deviceName }); }

        /// <summary>Loads the first name given; "" unloads.</summary>
        public static void LoadDeviceByName(string[] prioritizedDeviceNameList)
        {
            // The first name is taken at once, unchecked against supportedDevices, while Unity
            // loads the first supported device from the list at the end of the frame.
            loadedDeviceName = prioritizedDeviceNameList.FirstOrDefault() ?? "";
            Debug.Log("XR device: '" + loadedDeviceName + "'");
        }
    }

    public static class InputTracking
    {
        public static void Recenter() { Debug.Log("XR: recentered"); }
    }
}
