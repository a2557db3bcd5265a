// Stand-in for the Unity engine's static services: Time, Debug, Application, PlayerPrefs,
// Screen, SystemInfo, Input, Physics, Physics2D, JsonUtility and ScreenCapture. Values the
// engine would read from the device (platform, screen, touches) are set by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each service keeps its state in static members, held in memory except for PlayerPrefs.
    /// Effects the engine would carry out on the device are only logged or recorded.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxEditor,
        Android,
        IPhonePlayer,
        WebGLPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.pets";
        public static bool quitRequested { get; internal set; }
        public static string lastURL { get; internal set; }

        public static string persistentDataPath
        {
            get { return Path.Combine(Host.dataFolder, "persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(Host.dataFolder, "cache"); }
        }

        public static string dataPath
        {
            get { return Path.Combine(Host.dataFolder, "data"); }
        }

        /// <summary>
        /// Unlike Unity, the application does not exit: the request is only logged and flagged in
        /// quitRequested for the host to read.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit requested");
            quitRequested = true;
        }

        /// <summary>
        /// No browser is opened, unlike Unity; the URL is only kept in lastURL.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastURL = url;
        }
    }

    /// <summary>Kept in memory, written to persistentDataPath on Save, read back at start.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static PlayerPrefs()
        {
            Load();
        }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// Nothing else writes the file, so values set without a call here are lost, while Unity
        /// also saves PlayerPrefs when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in device";
        public static string deviceUniqueIdentifier { get; set; } = "standin-0000-0001";
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static List<Touch> list = new List<Touch>();

        public static int touchCount
        {
            get { return list.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return list[index];
        }

        internal static void Set(Touch touch)
        {
            int i = list.FindIndex(t => t.fingerId == touch.fingerId);
            if (i < 0)
            {
                list.Add(touch);
            }
            else
            {
                list[i] = touch;
            }
        }

        internal static void EndFrame()
        {
            list.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < list.Count; i++)
            {
                Touch t = list[i];
                t.phase = TouchPhase.Stationary;
                list[i] = t;
            }
        }

        internal static void Clear()
        {
            list.Clear();
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            ignored.Remove((collider2, collider1));
            if (ignore)
            {
                ignored.Add((collider1, collider2));
            }
            else
            {
                ignored.Remove((collider1, collider2));
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return ignored.Contains((collider1, collider2)) || ignored.Contains((collider2, collider1));
        }
    }

    public static class Physics2D
    {
        /// <summary>The enabled box collider under the point; of several, the one with the lowest z.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            BoxCollider2D best = null;
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                Vector3 c = box.transform.position;
                Vector3 s = box.transform.lossyScale;
                float hw = Math.Abs(box.size.x * s.x) / 2f;
                float hh = Math.Abs(box.size.y * s.y) / 2f;
                if (box.enabled && Math.Abs(point.x - c.x) <= hw && Math.Abs(point.y - c.y) <= hh && (best == null || c.z < best.transform.position.z))
                {
                    best = box;
                }
            }
            return best;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>No renderer is rebuilt: the capture is a blank screen-sized texture.</summary>
        public static Texture2D CaptureScreenshotAsTexture()
        {
            return new Texture2D(Screen.width, Screen.height);
        }
    }

    /// <summary>JSON over public fields; [NonSerialized] fields are left out.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)Read(doc.RootElement, typeof(T));
            }
        }

        /// <summary>
        /// Only public fields are taken, so a private field marked SerializeField, which Unity's
        /// JsonUtility writes and reads, is skipped both ways.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!f.IsNotSerialized)
                {
                    yield return f;
                }
            }
        }

        static void Write(StringBuilder sb, object v)
        {
            if (v == null)
            {
                sb.Append("null");
            }
            else if (v is string s)
            {
                sb.Append(JsonSerializer.Serialize(s));
            }
            else if (v is bool b)
            {
                sb.Append(b ? "true" : "false");
            }
            else if (v is Enum)
            {
                sb.Append(Convert.ToInt64(v));
            }
            else if (v is IConvertible c)
            {
                sb.Append(c.ToString(CultureInfo.InvariantCulture));
            }
            else if (v is IList list)
            {
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(i > 0 ? "," : "");
                    Write(sb, list[i]);
                }
                sb.Append(']');
            }
            else
            {
                sb.Append('{');
                bool first = true;
                foreach (FieldInfo f in Fields(v.GetType()))
                {
                    sb.Append(first ? "\"" : ",\"").Append(f.Name).Append("\":");
                    Write(sb, f.GetValue(v));
                    first = false;
                }
                sb.Append('}');
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (t == typeof(string))
            {
                return e.GetString();
            }
            if (t == typeof(bool))
            {
                return e.GetBoolean();
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement x in e.EnumerateArray())
                {
                    items.Add(Read(x, item));
                }
                if (!t.IsArray)
                {
                    return items;
                }
                Array a = Array.CreateInstance(item, items.Count);
                items.CopyTo(a, 0);
                return a;
            }
            object obj = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in Fields(t))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                {
                    f.SetValue(obj, Read(v, f.FieldType));
                }
            }
            return obj;
        }
    }
}
