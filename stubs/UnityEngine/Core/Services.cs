// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Frame time from the fixed step of the host, scaled by timeScale.</summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode { None, W, A, S, D, F, R, T, K, Tab, Escape, LeftShift, Space, Mouse0, Mouse1 }

    /// <summary>Keys and buttons as the host holds them in each frame.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.held.Contains(key) && !Engine.heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => !GetKey(KeyCode.Mouse0 + button) && Engine.heldBefore.Contains(KeyCode.Mouse0 + button);

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                // Only the W, A, S and D keys count here. Unity's default Horizontal and Vertical
                // axes also read the arrow keys and joysticks.
                case "Horizontal": return (GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.S) ? 1f : 0f);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
    }

    /// <summary>Log lines go to the console; lines are drawn nowhere, as there is no renderer.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration) { }
    }

    /// <summary>Saved settings, kept in a file so that they are read back on the next start.</summary>
    public static class PlayerPrefs
    {
        /// <summary>The file; the host or a test may point it elsewhere.</summary>
        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "PlayerPrefs.txt");
        private static Dictionary<string, float> values;
        private static string loadedFrom;

        private static Dictionary<string, float> Values()
        {
            if (values == null || loadedFrom != FilePath)
            {
                values = new Dictionary<string, float>();
                loadedFrom = FilePath;
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = float.Parse(line.Substring(eq + 1), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            return values;
        }

        public static float GetFloat(string key, float defaultValue) => Values().TryGetValue(key, out float value) ? value : defaultValue;
        /// <summary>
        /// Values set here reach the file only through Save. Unity also writes its stored
        /// preferences to disk when the application quits.
        /// </summary>
        public static void SetFloat(string key, float value) => Values()[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            List<string> lines = new List<string>();
            foreach (var pair in Values()) lines.Add(pair.Key + "=" + pair.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; }
    /// <summary>
    /// The required type is dropped, so nothing can act on it. Unity adds the named component
    /// whenever a script carrying this attribute is added to an object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>Scenes are loaded at the end of the frame from the host's build list.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(Engine.SceneIndex(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
