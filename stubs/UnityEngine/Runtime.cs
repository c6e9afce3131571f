// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application (playing an Android phone), PlayerPrefs
// (kept in a file under persistentDataPath), SystemInfo, Input (keys a caller can set) and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Time.time stays the frame's time inside FixedUpdate here, while Unity returns fixedTime
        /// there.
        /// </summary>
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Debug
    {
        static void Write(LogType type, string message, string stack = "")
        {
            Console.WriteLine(type == LogType.Log || type == LogType.Exception ? message : type + ": " + message);
            Application.Raise(message, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, message?.ToString()); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString()); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString()); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, IPhonePlayer, Android }

    public static class Application
    {
        static string persistentDataPath_;
        internal static bool quitting;
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }

        /// <summary>
        /// These give fixed values of an Android player whatever the host runs on, while Unity
        /// reports the real platform.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>The game's data folder: Assets/StreamingAssets beside the program, as in the Unity project.</summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets");
        /// <summary>Where the game keeps its save and PlayerPrefs; a setting of the host.</summary>
        public static string persistentDataPath
        {
            // Unlike Unity's read-only path, this one can be set. It defaults to a folder under
            // the system's temp path, which reading creates.
            get { Directory.CreateDirectory(persistentDataPath_ ??= Path.Combine(Path.GetTempPath(), "MyLovelyGarden")); return persistentDataPath_; }
            set { persistentDataPath_ = value; }
        }
        /// <summary>True once Quit was called: the loop of the host stops.</summary>
        public static bool isQuitting => quitting;

        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            foreach (var b in Engine.Live()) Engine.Send(b, "OnApplicationQuit");
        }
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        /// <summary>
        /// Each SetString writes the whole file at once, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value ?? "")));
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }
    public enum NPOTSupport { None, Restricted, Full }
    namespace Rendering
    {
        public enum GraphicsDeviceType { OpenGLES3 = 11 }
        [Flags] public enum CopyTextureSupport { None = 0, Basic = 1 }
    }

    /// <summary>The phone that the stand-in plays.</summary>
    public static class SystemInfo
    {
        /// <summary>This device's id; a setting, so that a test can play another device.</summary>
        public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName.ToLowerInvariant();
        /// <summary>
        /// These are fixed or host-machine values, not read from a phone as in Unity.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string deviceName => "Stand-in phone";
        public static string deviceModel => "Stand-in";
        public static int graphicsDeviceID => 0;
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.OpenGLES3;
        public static string graphicsDeviceName => "None";
        public static int graphicsShaderLevel => 30;
        public static int graphicsMemorySize => 0;
        public static string graphicsDeviceVersion => "None";
        public static bool graphicsMultiThreaded => false;
        public static string graphicsDeviceVendor => "None";
        public static int graphicsDeviceVendorID => 0;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int maxTextureSize => 4096;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Linux;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static Rendering.CopyTextureSupport copyTextureSupport => Rendering.CopyTextureSupport.None;
        public static int supportedRenderTargetCount => 1;
        public static bool supports3DTextures => false;
        public static bool supports2DArrayTextures => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsAudio => true;
        public static bool supportsComputeShaders => false;
        public static bool supportsCubemapArrayTextures => false;
        public static bool supportsGyroscope => false;
        public static bool supportsImageEffects => false;
        public static bool supportsInstancing => false;
        public static bool supportsLocationService => false;
        public static bool supportsMotionVectors => false;
        public static bool supportsRawShadowDepthSampling => false;
        public static bool supportsRenderToCubemap => false;
        public static bool supportsShadows => false;
        public static bool supportsSparseTextures => false;
        public static bool supportsVibration => true;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static bool usesReversedZBuffer => false;
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    /// <summary>Keys are pressed by a caller (PressKey) for the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static void PressKey(KeyCode key) { down.Add(key); }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// anyKey is true only in the frame a key was pressed, as no key is ever held. Unity's
        /// anyKey stays true while a key is held.
        /// </summary>
        public static bool anyKey => down.Count > 0;
        internal static void EndFrame() { down.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
