// Stand-in for the Unity engine: the camera, 2D colliders, renderers, Animator and AudioSource
// (remembered, no picture or sound), and the assets: Resources from a folder on disk and
// JsonUtility. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Takes the first camera on an active object, ignoring tag and enabled flag; Unity's
        /// Camera.main takes the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        private float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        /// <summary>
        /// Maps through an unrotated orthographic view only; Unity also applies the camera's
        /// rotation and, for a perspective camera, its projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel, (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return new Vector3(offset.x / UnitsPerPixel + Screen.width / 2f, offset.y / UnitsPerPixel + Screen.height / 2f, offset.z);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Tests only enabled circle colliders, at their transform position, ignoring collider
        /// offset, scale and layers; Unity tests every 2D collider shape.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius) =>
            Object.FindObjectsOfType<CircleCollider2D>().FirstOrDefault(c => c.enabled && ((Vector2)c.transform.position - point).magnitude <= radius + c.radius);
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>Remembers the triggers and bools it was given, so what was played can be read.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public List<string> PlayedTriggers { get; } = new List<string>();

        public void SetTrigger(string name) => PlayedTriggers.Add(name);

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    /// <summary>Remembers the clips it played; makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        public List<AudioClip> Played { get; } = new List<AudioClip>();

        public void Play() => Played.Add(clip);

        public void PlayOneShot(AudioClip clip) => Played.Add(clip);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>Loads from the folder StandIn.Host.ResourcesPath: a text file as a TextAsset, an image file as a Sprite.</summary>
    public static class Resources
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

        public static T Load<T>(string path) where T : Object => Files(path).Select(Asset<T>).FirstOrDefault(a => a != null);

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(StandIn.Host.ResourcesPath, path);
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal) : Files(path);
            return files.Select(Asset<T>).Where(a => a != null).ToArray();
        }

        private static IEnumerable<string> Files(string path)
        {
            var full = Path.Combine(StandIn.Host.ResourcesPath, path);
            var folder = Path.GetDirectoryName(full);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*") : Enumerable.Empty<string>();
        }

        private static T Asset<T>(string file) where T : Object
        {
            var name = Path.GetFileNameWithoutExtension(file);
            bool image = ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
            // Only a Sprite or a TextAsset can come out; any other asset type gives null here,
            // where Unity would load it.
            Object asset = typeof(T) == typeof(Sprite) && image ? new Sprite { name = name }
                : typeof(T) == typeof(TextAsset) && !image ? new TextAsset(File.ReadAllText(file)) { name = name }
                : null;
            return asset as T;
        }
    }

    /// <summary>Unity's rules: public and [SerializeField] fields, arrays and lists; properties and dictionaries are left out.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
        };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);

        private static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (var type = info.Type; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // No [Serializable] mark is checked on a field's type, which Unity needs
                    // before it writes a field of a plain class.
                    if (Object.IsSerialized(field) && (!field.FieldType.IsGenericType || field.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                        property.Get = field.GetValue;
                        property.Set = field.SetValue;
                        info.Properties.Add(property);
                    }
                }
            }
        }
    }
}
