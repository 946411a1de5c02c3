// Stand-in for the Unity engine's static services (Time, Input, Random, Debug, Application, SceneManager, PlayerPrefs, QualitySettings, Screen, Resources, JsonUtility, WWW, yield instructions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { Alpha0, Alpha1, Mouse0, LeftShift, Tab, W, A, S, D }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Unknown }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public static class Time
    {
        internal static float levelStart;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad => time - levelStart;
    }

    /// <summary>
    /// GetAxis gives -1, 0 or 1 at once and reads W and S for any name but Horizontal; Unity
    /// smooths keyboard axes and throws for an axis that is not set up.
    /// </summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);

        /// <summary>"Horizontal" from D and A, "Vertical" from W and S, as Unity's default axes.</summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0)
            : (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        static string data = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        static string persistent = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");

        /// <summary>
        /// Reading creates the folder, and the path can be set; Unity's dataPath is read-only.
        /// </summary>
        public static string dataPath
        {
            get => Directory.CreateDirectory(data).FullName;
            set => data = value;
        }

        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(persistent).FullName;
            set => persistent = value;
        }

        /// <summary>The language of the machine's UI culture (LANG); Unknown for one Unity does not name.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string english = code == "iv" ? string.Empty : new CultureInfo(code).EnglishName;
                return Enum.TryParse(english, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>Switches to the scene at the end of this frame.</summary>
        public static void LoadLevel(string name) => Engine.pendingScene = name;

        public static void Quit() => Engine.Quit();

        /// <summary>Writes a PNG of the screen, which is blank: there is no renderer. Like Unity, it creates no folder: where the folder is missing it logs an error and writes nothing.</summary>
        public static void CaptureScreenshot(string filename)
        {
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(filename))))
            {
                Debug.LogError("Could not write the screenshot " + filename);
                return;
            }
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public class AsyncOperation
    {
        internal string scene;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so values last for the process; Unity saves PlayerPrefs to disk and
        /// keeps them across runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class QualitySettings
    {
        static int level;

        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = Math.Clamp(index, 0, 2);

        internal static void Reset()
        {
            level = 1;
            antiAliasing = 0;
            anisotropicFiltering = AnisotropicFiltering.Enable;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable fixed sizes here; in Unity, Screen.width and height are read-only and report
        /// the real window.
        /// </summary>
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 360;
    }

    public static class Resources
    {
        /// <summary>Loads Resources/name.png beside the program as a Texture2D; null when there is none.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file))
            {
                return null;
            }
            Texture2D texture = new Texture2D(1, 1) { name = path };
            texture.Load(File.ReadAllBytes(file));
            return texture;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes and reads public properties; Unity's JsonUtility handles
        /// fields only.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>Reads the bytes at a uri (a file here) at once.</summary>
    public class WWW
    {
        public byte[] bytes { get; }

        public WWW(string url)
        {
            bytes = File.ReadAllBytes(Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile ? uri.LocalPath : url);
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.Load(bytes);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress rises while frames pass, then the scene switches as LoadLevel does; null for a scene not in the build.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Engine.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}
