// Stand-in for the engine's runtime services the scripts call: coroutine yields, Time, Input,
// Screen, Application, PlayerPrefs (kept in a file under persistentDataPath), Debug, Cursor,
// Resources, TextAsset, scenes, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly System.Collections.IEnumerator Routine;
        internal readonly Stack<System.Collections.IEnumerator> Stack = new Stack<System.Collections.IEnumerator>();
        internal object Waiting;
        internal float ResumeAt;
        internal int Frame = -1;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) => _predicate = predicate;

        public override bool keepWaiting => !_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool _isDone;
        public bool isDone { get => _isDone; internal set => _isDone = value; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// These members are 0, 1 and 2, not Unity's key codes (Escape is 27 and Q is 113 there),
        /// so a KeyCode cast to or from int differs.
        /// </summary>
        None, Escape, Q,
    }

    public static class Input
    {
        public static Vector3 mousePosition => World.MousePosition;
        /// <summary>
        /// Only button 0 can be pressed here; Unity also reports buttons 1 and 2, which here always
        /// give false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && World.MouseDownThisFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && World.MouseUpThisFrame;
        public static bool GetMouseButton(int button) => button == 0 && World.MouseHeld;
        public static bool GetKeyDown(KeyCode key) => World.KeysDown.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Settable and fixed at 1920 by 1080, unlike Unity, where width and height are read-only
        /// and follow the window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Application
    {
        /// <summary>Every URL the game asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int QuitCount { get; private set; }
        /// <summary>
        /// Settable here, unlike Unity's read-only path; PlayerPrefs rereads its file whenever this
        /// path changes.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "adventure-data");
        public static bool isPlaying => true;

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[Application] OpenURL " + url);
        }

        /// <summary>
        /// Only counts the call and prints a line; play goes on, while Unity's player closes.
        /// </summary>
        public static void Quit()
        {
            QuitCount++;
            Console.WriteLine("[Application] Quit");
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitCount = 0;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;
        static string _loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Put(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        internal static void Reload() => _values = null;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();

        public static void Log(object message) => Write("[Log] " + message);
        public static void LogError(object message) => Write("[Error] " + message);

        static void Write(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum CursorMode
    {
        Auto,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D Texture { get; private set; }
        public static Vector2 HotSpot { get; private set; }

        /// <summary>
        /// cursorMode is ignored and nothing on screen changes; the texture and hotspot are only
        /// stored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Texture = texture;
            HotSpot = hotspot;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => World.LoadResource(path);
        public static T Load<T>(string path) where T : Object => World.LoadResource(path) as T;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] Types;

        public RequireComponent(Type type) => Types = new[] { type };
        public RequireComponent(Type type, Type type2) => Types = new[] { type, type2 };
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) => this.name = name;

        public string name { get; }
        public GameObject[] GetRootGameObjects() => World.Roots();
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => World.ActiveScene;

        public static void LoadScene(string sceneName) => World.RequestScene(sceneName);

        internal static void RaiseActiveSceneChanged(Scene oldScene, Scene newScene) => activeSceneChanged?.Invoke(oldScene, newScene);

        internal static void ClearListeners() => activeSceneChanged = null;
    }
}
