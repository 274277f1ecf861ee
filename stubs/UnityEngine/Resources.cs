// Stand-in for the Unity engine's Resources: loads what lies under the project's Resources/ folder:
// prefabs (the JSON format of DESIGN.md), PNG textures and sprites, sound clips, physics materials,
// animator controllers and sprite atlases. A path outside that folder gives null, as in the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static string root;
        private static Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        /// <summary>The Resources folder: the first one found above the working folder or the program.</summary>
        public static string RootPath
        {
            get { return root ?? (root = Locate(Directory.GetCurrentDirectory()) ?? Locate(AppContext.BaseDirectory)); }
            set { root = value; cache.Clear(); }
        }
        private static string Locate(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path) || path.Contains("..") || path.Contains(":") || path.Contains("\\") || RootPath == null)
                return null;
            if (cache.TryGetValue((type, path), out Object hit) && !hit.m_Destroyed) return hit;
            Object o = Read(Path.Combine(RootPath, path.Replace("//", "/")), type);
            if (o != null)
            {
                o.name = Path.GetFileName(path);
                cache[(type, path)] = o;
            }
            return o;
        }

        private static string FileWith(string basePath, params string[] exts)
        {
            foreach (string e in exts) if (File.Exists(basePath + e)) return basePath + e;
            return null;
        }
        private static Object Read(string basePath, Type type)
        {
            string file;
            if (type.IsAssignableFrom(typeof(GameObject)) && (file = FileWith(basePath, ".prefab")) != null)
                return Prefab.Load(file);
            if (type.IsAssignableFrom(typeof(Texture2D)) && (file = FileWith(basePath, ".png")) != null)
                return ImageConversion.Read(File.ReadAllBytes(file));
            if (type.IsAssignableFrom(typeof(Sprite)) && (file = FileWith(basePath, ".png")) != null)
            {
                Texture2D tex = ImageConversion.Read(File.ReadAllBytes(file));
                return tex == null ? null : new Sprite(tex);
            }
            // The sound file is not read: the clip comes back empty whichever of the three files
            // is found. Unity instead imports the audio data, so length, channels and samples hold
            // real values there.
            if (type.IsAssignableFrom(typeof(AudioClip)) && (file = FileWith(basePath, ".wav", ".ogg", ".mp3")) != null)
                return new AudioClip();
            if (type.IsAssignableFrom(typeof(PhysicsMaterial2D)) && (file = FileWith(basePath, ".physicsMaterial2D")) != null)
                return Prefab.Fill(new PhysicsMaterial2D(), File.ReadAllText(file));
            if (type.IsAssignableFrom(typeof(RuntimeAnimatorController)) && (file = FileWith(basePath, ".controller")) != null)
                return RuntimeAnimatorController.Read(File.ReadAllText(file));
            if (type.IsAssignableFrom(typeof(U2D.SpriteAtlas)) && Directory.Exists(basePath))
                return new U2D.SpriteAtlas(basePath);
            return null;
        }
    }

    /// <summary>Reads a prefab file: a tree of objects, each with its components and their values.</summary>
    internal static class Prefab
    {
        private static Dictionary<string, Type> types;
        private static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        internal static GameObject Load(string file)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options);
            List<(object, JsonElement)> values = new List<(object, JsonElement)>();
            GameObject root = Build(doc.RootElement, null, values, file);
            foreach ((object target, JsonElement body) in values) Apply(target, body, root);
            return root;
        }

        private static GameObject Build(JsonElement el, Transform parent, List<(object, JsonElement)> values, string file)
        {
            GameObject go = new GameObject(el.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
            JsonElement comps;
            bool hasComps = el.TryGetProperty("components", out comps);
            if (!hasComps || !comps.TryGetProperty("Transform", out _)) go.ReplaceTransform(new RectTransform());
            if (el.TryGetProperty("active", out JsonElement a)) go.m_ActiveSelf = a.GetBoolean();
            if (el.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            if (hasComps)
                foreach (JsonProperty p in comps.EnumerateObject())
                {
                    Type t = FindType(p.Name);
                    if (t == null) throw new InvalidDataException(file + ": no component type " + p.Name);
                    Component c = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
                    values.Add((c, p.Value));
                }
            if (el.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Build(child, go.transform, values, file);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (types == null || !types.ContainsKey(name))
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (Type t in SafeTypes(asm))
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !types.ContainsKey(t.Name)) types[t.Name] = t;
                if (!types.ContainsKey(name))
                    try
                    {
                        foreach (Type t in SafeTypes(Assembly.Load("Game")))
                            if (typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name)) types[t.Name] = t;
                    }
                    catch (IOException) { }
            }
            return types.TryGetValue(name, out Type found) ? found : null;
        }
        private static Type[] SafeTypes(Assembly asm)
        {
            try { return asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        internal static T Fill<T>(T target, string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, options);
            Apply(target, doc.RootElement, null);
            return target;
        }

        /// <summary>Sets each value on the public field or property of that name.</summary>
        private static void Apply(object target, JsonElement body, GameObject root)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in body.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                PropertyInfo prop = f == null ? type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance) : null;
                if (f == null && (prop == null || !prop.CanWrite))
                    throw new InvalidDataException(type.Name + " has no public member " + p.Name);
                object v = Convert(p.Value, f != null ? f.FieldType : prop.PropertyType, root);
                if (f != null) f.SetValue(target, v);
                else prop.SetValue(target, v);
            }
        }

        private static float F(JsonElement e, int i) { return e[i].GetSingle(); }
        internal static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t == typeof(float)) return v.GetSingle();
            if (t == typeof(int)) return v.GetInt32();
            if (t == typeof(double)) return v.GetDouble();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), v.GetArrayLength() > 2 ? F(v, 2) : 0);
            if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1);
            if (t == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            if (t == typeof(Quaternion)) return Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement e in v.EnumerateArray()) arr.SetValue(Convert(e, et, root), i++);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0], root));
                return list;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // A reference to an object of the same prefab, by its path below the root.
                string path = v.GetString();
                Transform found = path.Length == 0 ? root.transform : root.transform.Find(path);
                if (found == null) throw new InvalidDataException("no object " + path + " in prefab " + root.name);
                return t == typeof(GameObject) ? found.gameObject : (object)found.gameObject.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(v.GetString(), t);
            if (v.ValueKind == JsonValueKind.String && t.GetConstructor(new[] { typeof(string) }) != null)
                return Activator.CreateInstance(t, v.GetString());
            throw new InvalidDataException("cannot read " + v.GetRawText() + " as " + t.Name);
        }
    }

    /// <summary>Stand-in for PlayerPrefs: kept in memory and written to a JSON file on Save.</summary>
    public static class PlayerPrefs
    {
        private static string path;
        private static Dictionary<string, object> data;

        /// <summary>The file the preferences are saved in; tests set a temporary one.</summary>
        public static string FilePath
        {
            get
            {
                return path ?? (path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameScripts", "PlayerPrefs.json"));
            }
            set { path = value; data = null; }
        }
        private static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                            : p.Value.TryGetInt32(out int i) ? i : (object)p.Value.GetSingle();
                return data;
            }
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value; }
        /// <summary>
        /// Changes reach the file only when this is called. Unity also writes preferences to disk
        /// on its own when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message the game logs; the player prints them.</summary>
        public static event Action<LogType, string> Logged;
        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (Logged != null) Logged(type, text);
            else Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Time
    {
        /// <summary>Every frame lasts a fixed 1/60 s.</summary>
        public static float deltaTime { get { return 1f / 60f; } }
        /// <summary>
        /// This is fixed at 1/60 s and cannot be set, unlike Unity, where it defaults to 0.02 s and
        /// scripts may change it.
        /// </summary>
        public static float fixedDeltaTime { get { return 1f / 60f; } }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// The value is only stored: nothing here reads it, so setting it changes no timing, unlike
        /// Unity, where it caps the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with fixed defaults of 1536 x 2048. In Unity the screen size is read-only
        /// and comes from the real window or display.
        /// </summary>
        public static int width { get; set; } = 1536;
        public static int height { get; set; } = 2048;
    }

    /// <summary>Input the host feeds in: the pointer and the keys pressed for one frame.</summary>
    public static class Input
    {
        private static HashSet<string> down = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(string key) { return down.Contains(key); }
        /// <summary>The key reads as pressed until the end of the next frame.</summary>
        public static void PressKey(string key) { down.Add(key); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Clear() { down.Clear(); mousePosition = Vector3.zero; }
    }
}
