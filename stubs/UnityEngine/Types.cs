// Stand-in for the Unity engine (UnityEngine): vectors, colours, Mathf, Random, Debug,
// PlayerPrefs (kept in a file), Application, Input, Camera, Physics, Resources and the renderer
// and collider components, as far as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        /// <summary>
        /// The angles are stored as given, so Euler(new Vector3(0, 0, -90)).eulerAngles reads back
        /// -90 here, where Unity gives 270.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public static class Mathf
    {
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Abs(float v) { return Math.Abs(v); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0, 1); }
        public static int Min(int a, int b) { return a < b ? a : b; }
    }

    public static class Random
    {
        static readonly System.Random rnd = new System.Random();
        /// <summary>An int from min up to max, max excluded.</summary>
        public static int Range(int min, int max) { lock (rnd) return max <= min ? min : rnd.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Kept in a JSON file: $DARKCHESS_PREFS, or ~/.darkchess/PlayerPrefs.json.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        public static string path = Environment.GetEnvironmentVariable("DARKCHESS_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".darkchess", "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                // A missing or empty file is no prefs yet.
                if (values == null)
                    values = (File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : null)
                        ?? new Dictionary<string, object>();
                return values;
            }
        }

        /// <summary>Forgets what was read, so the next call reads the file again.</summary>
        public static void Reload() { values = null; }

        /// <summary>
        /// Each Set and each DeleteKey writes the file at once here, while Unity writes PlayerPrefs
        /// out on quit or when Save is called.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && !(v is string) ? Convert.ToInt32(v) : defaultValue;
        }
        public static string GetString(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>$DARKCHESS_DATA, or ~/.darkchess/Data; made when first asked for.</summary>
        public static string dataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("DARKCHESS_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".darkchess", "Data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// This stub always reports LinuxPlayer, whatever the host is, while Unity reports the
        /// platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void LoadLevel(int index) { Engine.RequestLoad(index, false); }
        public static void Quit() { Engine.quitRequested = true; }
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>Sprites are blank placeholders named after their path's last part.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Every path gives a new Sprite here, even where no asset exists, while Unity returns
            // null; a T that a Sprite can't be cast to throws InvalidCastException.
            return (T)(Object)new Sprite(path.Substring(path.LastIndexOf('/') + 1));
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
    }

    public class Renderer : Component
    {
        internal bool visible;
        public Vector3 size = new Vector3(1, 1, 0);
        public Bounds bounds { get { return new Bounds { center = transform.position, extents = size * 0.5f }; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = new Vector3(1, 1, 0);
    }

    public class BoxCollider : Collider { }

    public static class LayerMask
    {
        public static readonly List<string> names = new List<string> { "Default", "GFX" };
        public static int GetMask(params string[] layerNames)
        {
            // An unknown name gives IndexOf -1, and 1 << -1 is 1 << 31 in C#, so the top bit gets
            // set; Unity's GetMask leaves unknown names out.
            return layerNames.Aggregate(0, (m, n) => m | (1 << names.IndexOf(n)));
        }
        public static int NameToLayer(string name) { return names.IndexOf(name); }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    /// <summary>An orthographic camera: a screen point is the world point at the camera's
    /// position plus the point, divided by the scale.</summary>
    public class Camera : Behaviour
    {
        public float pixelsPerUnit = 100;
        public Vector3 screenCenter;
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray { origin = transform.position + (pos - screenCenter) * (1 / pixelsPerUnit) };
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static int downFrame = -1;
        /// <summary>Presses the left button at a screen point for the next frame (the host's mouse command).</summary>
        public static void Click(Vector3 pos) { mousePosition = pos; downFrame = Time.frameCount + 1; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == downFrame; }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider, by depth, on a layer of the mask whose box holds
        /// the ray's x and y.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            // maxDistance is ignored and the ray has no direction here, so any collider whose box
            // holds the origin's x and y is hit, at any distance; Unity casts along the ray.
            hit = new RaycastHit();
            Collider best = null;
            foreach (var root in Engine.Roots)
                foreach (var c in root.GetComponentsInChildren<Collider>())
                {
                    if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                    Vector3 p = c.transform.position, h = c.size * 0.5f;
                    if (Math.Abs(ray.origin.x - p.x) > h.x || Math.Abs(ray.origin.y - p.y) > h.y) continue;
                    if (best == null || p.z < best.transform.position.z) best = c;
                }
            if (best == null) return false;
            hit.collider = best;
            hit.point = new Vector3(ray.origin.x, ray.origin.y, best.transform.position.z);
            return true;
        }
    }
}
