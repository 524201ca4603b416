/*
 * Stand-in for Unity (not the engine): objects, components, the frame loop that runs the game's
 * MonoBehaviours, coroutines, input fed by the host, PlayerPrefs kept in a file, and the few
 * Application, Screen, Time, GUI, audio and file-loading members the scripts call. Nothing is
 * drawn or heard; texts, colors and positions are only kept so the host can show them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u && this == u;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies the whole hierarchy under parent; references inside it point at the copies.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Clone(original);
            copy.transform.parent = parent;
            Engine.AwakeAll(copy);
            return copy;
        }

        /// <summary>Removed at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object o)
        {
            // A component passed here is ignored and stays attached, whereas Unity removes it.
            if (o is GameObject go) Engine.toDestroy.Add(go);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>A prefab kept by the host: its scripts never run, it is only copied.</summary>
        public bool isPrefabAsset;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives an object made with new
            // GameObject a plain Transform.
            transform = AddComponent<RectTransform>();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Awake is not called here, so it waits for the next frame or Instantiate. Unity calls
            // Awake at once when a script is added to an active object.
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
        /// <summary>
        /// Activating calls no OnEnable, OnDisable or Awake here; a newly active script is woken on
        /// the next frame. Unity runs Awake during SetActive.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => isPrefabAsset || (transform.parent != null && transform.parent.gameObject.IsAsset);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>Screen position: the parents' offsets added up (scale and rotation are left out).</summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<(string name, IEnumerator routine)> coroutines = new List<(string, IEnumerator)>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Run(methodName, routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Run(null, routine);

        public void StopCoroutine(string methodName) => coroutines.RemoveAll(c => c.name == methodName);

        private Coroutine Run(string name, IEnumerator routine)
        {
            // Like Unity, the body runs at once up to its first yield.
            if (Engine.Step(routine)) coroutines.Add((name, routine));
            return new Coroutine();
        }
    }

    public class Coroutine { }

    /// <summary>The frame loop the host drives in place of Unity's player.</summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        private static readonly Dictionary<Type, MethodInfo> noMethod = new Dictionary<Type, MethodInfo>();

        private static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.IsAsset;

        /// <summary>As in Unity, an exception in one script is logged and the frame goes on.</summary>
        private static void Call(MonoBehaviour b, string method)
        {
            try { b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null); }
            catch (TargetInvocationException e) { Console.WriteLine("error: " + e.InnerException.Message); }
        }

        /// <summary>Calls Awake on every script in the hierarchy that is active and not yet awake.</summary>
        public static void AwakeAll(GameObject root)
        {
            foreach (MonoBehaviour b in Under(root).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (!b.awoken && Runs(b)) { b.awoken = true; Call(b, "Awake"); }
        }

        private static IEnumerable<GameObject> Under(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(t => Under(t.gameObject)));

        /// <summary>One frame: Awake, Start, Update, coroutines, LateUpdate, OnGUI, then the destroys.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var list = behaviours.ToList();
            foreach (var b in list) if (!b.awoken && Runs(b)) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in list) if (!b.started && b.awoken && Runs(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in list) if (b.started && Runs(b)) Call(b, "Update");
            foreach (var b in list)
            {
                // A script that is only disabled loses its coroutines here. In Unity, disabling a
                // script does not stop its coroutines; only deactivating or destroying its object
                // does.
                if (!Runs(b)) { b.coroutines.Clear(); continue; }
                foreach (var c in b.coroutines.ToList())
                    if (b.coroutines.Contains(c) && !Step(c.routine)) b.coroutines.Remove(c);
            }
            foreach (var b in list) if (b.started && Runs(b)) Call(b, "LateUpdate");
            GUI.labels.Clear();
            // OnGUI runs once per frame here, while Unity calls it for each GUI event, often
            // several times a frame.
            foreach (var b in list) if (b.started && Runs(b)) Call(b, "OnGUI");
            foreach (var go in toDestroy.ToList()) DestroyNow(go);
            toDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Moves a coroutine on; false once it has finished.</summary>
        internal static bool Step(IEnumerator routine)
        {
            if (routine.Current is WWW www && !www.isDone) return true;
            return routine.MoveNext();
        }

        private static void DestroyNow(GameObject go)
        {
            foreach (GameObject g in Under(go).ToList())
            {
                g.destroyed = true;
                foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) behaviours.Remove(mb); }
            }
            go.transform.parent = null;
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CloneObjects(original, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields(pair.Key, pair.Value, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneObjects(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in original.transform.children)
                CloneObjects(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>Copies the fields Unity would serialize: public ones and [SerializeField] ones.</summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    /// <summary>
    /// The numbers behind these names differ from Unity's, where Escape is 27 and Alpha0 is 48.
    /// </summary>
    public enum KeyCode
    {
        None, Escape, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    /// <summary>The host presses and releases; a press or release is seen for one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        private static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static void PressMouse(int button) { held[button] = true; down[button] = true; }
        public static void ReleaseMouse(int button) { held[button] = false; up[button] = true; }
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3);
            Array.Clear(up, 0, 3);
            keysUp.Clear();
        }
    }

    /// <summary>Kept in one JSON file, written on every change.</summary>
    public static class PlayerPrefs
    {
        public static string filePath = "PlayerPrefs.json";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values =>
            values ??= File.Exists(filePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) : new Dictionary<string, string>();

        /// <summary>Forgets what was read, so the file is read again as after a restart.</summary>
        public static void Reload() => values = null;

        private static void Save() => File.WriteAllText(filePath, JsonSerializer.Serialize(Values));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
    }

    public enum RuntimePlatform { WindowsPlayer, Android }
    public enum OperatingSystemFamily { Other, Windows }

    public static class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily = OperatingSystemFamily.Windows;
    }

    public static class Application
    {
        public static string dataPath = ".";
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static string version = "1.0";
        public static bool quitRequested;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        public static int width = 540, height = 960;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are ignored here, while a Unity sprite keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public static class GUI
    {
        /// <summary>What OnGUI drew in the last frame.</summary>
        public static readonly List<(Rect rect, string text)> labels = new List<(Rect, string)>();
        public static void Label(Rect rect, string text, GUIStyle style) => labels.Add((rect, text));
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every Play and Stop, for the host to show.</summary>
        public static readonly List<string> log = new List<string>();
        public float volume = 1;
        /// <summary>No clip is loaded, so a sound is over as soon as it starts.</summary>
        public bool isPlaying => false;
        public void Play() => log.Add("play " + gameObject.name);
        public void Stop() => log.Add("stop " + gameObject.name);
    }

    public class PolygonCollider2D : Behaviour
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>Tests the rectangle spanned by the points, placed at the object's position.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = (Vector3)point - transform.position;
            return points.Length > 0 && p.x >= points.Min(q => q.x) && p.x <= points.Max(q => q.x) && p.y >= points.Min(q => q.y) && p.y <= points.Max(q => q.y);
        }
    }

    /// <summary>Reads a file:// address; the file is read when the object is made.</summary>
    public class WWW
    {
        public string text;
        public string error;
        public bool isDone = true;

        public WWW(string url)
        {
            try { text = File.ReadAllText(url.StartsWith("file://") ? url.Substring(7) : url); }
            catch (Exception e) { error = e.Message; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
        public int fontSize = 14;
        /// <summary>Lines of text times the font size.</summary>
        public float preferredHeight => (text ?? "").Split('\n').Length * fontSize * 1.2f;
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems { internal class Unused { } }
namespace UnityEngine.Networking { internal class Unused { } }
