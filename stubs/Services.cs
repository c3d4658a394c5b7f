// Stand-in for Unity's services the scripts call: Debug, Input, PlayerPrefs (kept in a file),
// Resources (text files beside the program), Application, SystemInfo, WWW, LayerMask, Camera and
// GeometryUtility, the inspector attributes, and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        /// <summary>
        /// Empty in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        B = 98,
        D = 100,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Before = new HashSet<KeyCode>();

        /// <summary>Stand-in only: the host holds or releases a key; frames see it from the next one.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                s_Held.Add(key);
            else
                s_Held.Remove(key);
        }

        /// <summary>Stand-in only: releases every key.</summary>
        public static void ReleaseAll() { s_Held.Clear(); }

        internal static void BeginFrame()
        {
            s_Before = s_Now;
            s_Now = new HashSet<KeyCode>(s_Held);
        }

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }

        public static float GetAxisRaw(string axisName)
        {
            // Any axis name other than "Horizontal" gives 0 here; Unity reads the axes set up in
            // the Input Manager and throws ArgumentException for a name that is not set up.
            if (axisName != "Horizontal")
                return 0;
            float value = 0;
            if (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D))
                value += 1;
            if (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A))
                value -= 1;
            return value;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>Where the values are kept, unless this variable names another file.</summary>
        public const string PATH_VARIABLE = "UNITY_PLAYERPREFS";

        static Dictionary<string, JsonElement> s_Values;
        static string s_LoadedPath;

        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(PATH_VARIABLE);
                // Unity keeps these values in a store of the platform (the registry on Windows, a
                // plist on macOS), not in a JSON file beside the program.
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json") : path;
            }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                var path = FilePath;
                if (s_Values == null || s_LoadedPath != path)
                {
                    s_LoadedPath = path;
                    s_Values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void Save()
        {
            // Values reach the file only when Save is called; Unity also writes them when the
            // application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
        public TextAsset() : this("") { }
    }

    public static class Resources
    {
        /// <summary>A text file from the Resources folder beside the running program, or null.</summary>
        public static Object Load(string path)
        {
            // Only text files ending in .json, .txt or .bytes are found, and they come back as
            // TextAsset; Unity loads any asset type kept in a Resources folder.
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var file = Path.Combine(folder, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class Application
    {
        /// <summary>Nothing opens here: the URL is written to the log.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class SystemInfo
    {
        /// <summary>The same on every run on this machine: a hash of the machine's and the user's names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public class WWW
    {
        /// <summary>Form encoding: a space is '+', other reserved characters %XX.</summary>
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> { { "Default", 0 } };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        /// <summary>"Default" is 0; other names get the next free layer from 8 up, in order of first use.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            // Unity returns -1 for a name with no layer defined; this stub makes a new layer for
            // it, so the first unknown name gets 7 + 1 = 8.
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                layer = 7 + s_Layers.Count;
                s_Layers[layerName] = layer;
            }
            return layer;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in World.LiveObjects())
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.tag == "MainCamera")
                        return cam;
                }
                return null;
            }
        }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes of an orthographic camera, facing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // Only an orthographic view along the z axis is covered: the camera's rotation is
            // ignored and the near and far planes sit 1000 units behind and ahead of it. Unity
            // builds the planes from the camera's real projection and clip distances, perspective
            // included.
            var p = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[]
            {
                new Plane(Vector3.right, p + Vector3.left * w),
                new Plane(Vector3.left, p + Vector3.right * w),
                new Plane(Vector3.up, p + Vector3.down * h),
                new Plane(Vector3.down, p + Vector3.up * h),
                new Plane(Vector3.forward, p + Vector3.forward * -1000),
                new Plane(-Vector3.forward, p + Vector3.forward * 1000)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                var n = plane.normal;
                var e = bounds.extents;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (plane.GetDistanceToPoint(bounds.center) + r < 0)
                    return false;
            }
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] Types;

        public RequireComponent(Type requiredComponent) { Types = new[] { requiredComponent }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { Types = new[] { requiredComponent, requiredComponent2 }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { Types = new[] { requiredComponent, requiredComponent2, requiredComponent3 }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static string s_Pending;
        static AsyncOperation s_Async;

        /// <summary>Stand-in only: the host registers the code that builds a scene.</summary>
        public static void RegisterScene(string sceneName, Action build) { s_Builders[sceneName] = build; }

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!s_Builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            s_Pending = sceneName;
        }

        /// <summary>Progress climbs to 0.9 over a few frames, then the scene loads and isDone turns true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!s_Builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded");
            s_Async = new AsyncOperation();
            s_AsyncScene = sceneName;
            return s_Async;
        }

        static string s_AsyncScene;

        internal static void ProcessPending()
        {
            if (s_Async != null)
            {
                if (s_Async.progress < 0.9f)
                {
                    s_Async.progress = Mathf.Min(0.9f, s_Async.progress + 0.3f);
                }
                else
                {
                    var done = s_Async;
                    s_Async = null;
                    Load(s_AsyncScene);
                    done.progress = 1;
                    done.isDone = true;
                }
            }
            if (s_Pending != null)
            {
                var name = s_Pending;
                s_Pending = null;
                Load(name);
            }
        }

        static void Load(string sceneName)
        {
            foreach (var root in World.s_Roots.ToArray())
                if (!root.m_DontDestroy)
                    World.DestroyNow(root);
            s_Builders[sceneName]();
            ActiveSceneName = sceneName;
        }

        /// <summary>Stand-in only: the name of the scene loaded last.</summary>
        public static string ActiveSceneName { get; private set; }
    }
}
