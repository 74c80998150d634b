// Stand-in for the Unity engine: time, random numbers, screen, input, application, log, attributes,
// coroutine waits, resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from the fixed seed 0, so runs repeat until InitState is called; Unity seeds its
        /// generator differently at startup.
        /// </summary>
        static System.Random generator = new System.Random(0);
        public static void InitState(int seed) => generator = new System.Random(seed);
        // The int form leaves out max; the float form may return max.
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1600 by 900 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get; internal set; } = 1600;
        public static int height { get; internal set; } = 900;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public enum RuntimePlatform { WindowsEditor, Android }

    public static class Application
    {
        internal static bool quitRequested;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsEditor;
        /// <summary>
        /// Only sets a flag; Unity's Quit closes the player, though the editor ignores it.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public readonly RuntimeInitializeLoadType loadType;
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal object waiting;
        internal float since;
        internal int frame;
        internal bool stopped, done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    // Assets shipped beside the game as Resources/<path>.json, their public fields by name.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            return (T)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), new JsonSerializerOptions { IncludeFields = true });
        }
    }

    // Kept in memory and written to playerprefs.json in the save folder on Save.
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store = new Store();
        static string file;

        internal static void Open(string folder)
        {
            Directory.CreateDirectory(folder);
            file = Path.Combine(folder, "playerprefs.json");
            store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
        }

        public static void SetInt(string key, int value) { store.strings.Remove(key); store.ints[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { store.ints.Remove(key); store.strings[key] = value; }
        public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.strings.ContainsKey(key);
        public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store, options)); }
    }
}
