// Stand-in for the Unity engine (UnityEngine): saved preferences, time, logging, assets, audio,
// animation and rendering flags, and the inspector attributes. A plain replacement; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Saved values, kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => 0.02f;
        public static float time => Host.frame * 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) => Console.Error.WriteLine("ray " + start + " " + dir);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        internal static void Clear() => quitting = null;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class ScriptableObject : Object { }

    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Reads Resources/&lt;path&gt;.json beside the game: its "class" names the asset's type and
        /// its other members fill the public fields, as Unity's serializer would.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            string json = File.ReadAllText(file);
            string typeName = JsonDocument.Parse(json).RootElement.GetProperty("class").GetString();
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
            var asset = (Object)JsonSerializer.Deserialize(json, type, options);
            asset.name = path;
            return asset;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>Each clip started on this source, in order (what a listener would hear).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    public class Animator : Behaviour
    {
        /// <summary>Each trigger set, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }
}
