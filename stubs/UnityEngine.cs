// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): objects, components, the
// life cycle (Awake, Start, Update), Invoke and coroutines, run by a frame loop that the host steps in
// simulated time. It draws nothing. EngineLoop is the host's side of it and is not Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is GameObject g) g.AwakeIfActive();
            return (T)map[original];
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform t = copy is GameObject g ? g.transform : ((Component)(object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, while Unity appends "(Clone)" to the name of an
            // instantiated object.
            var g = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        // As Unity's serialization: public and [SerializeField] fields are copied, references into the
        // copied hierarchy point at their copies, lists and arrays are new.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized)
                        f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(MapValue(a.GetValue(i), map), i);
                return na;
            }
            if (value is IList l && value.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in l) nl.Add(MapValue(item, map));
                return nl;
            }
            // Any other reference value, such as an instance of a serializable class, is shared
            // with the original here, while Unity gives the copy its own value.
            return value;
        }

        /// <summary>
        /// Destruction takes effect at once and calls no OnDestroy, while Unity defers it to the
        /// end of the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                g.transform.SetParent(null);
                g.MarkDestroyed();
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (o != null) o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            // Called on a child, this marks the child's root as kept, while Unity only accepts
            // root objects and leaves a child to be unloaded.
            Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        /// <summary>Host only: a prefab stays out of the scene (no Awake, not found) until instantiated.</summary>
        public bool isPrefab;
        internal bool active = true, keepOnLoad;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object here gets a RectTransform, where Unity gives a plain Transform unless a
            // UI component needs a RectTransform.
            var t = new RectTransform { gameObject = this };
            components.Add(t);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool InScene { get { return !destroyed && !Root.isPrefab; } }
        internal GameObject Root { get { Transform t = transform; while (t.parent != null) t = t.parent; return t.gameObject; } }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity; activating only runs any
            // Awake not yet run.
            active = value;
            if (value) AwakeIfActive();
        }

        internal void AwakeIfActive()
        {
            if (!InScene || !activeInHierarchy) return;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour b && !b.awoken) b.RunAwake();
            foreach (Transform child in transform.children.ToList()) child.gameObject.AwakeIfActive();
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            AwakeIfActive();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.objects.Where(g => g.tag == tag && g.InScene && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(gameObject.components.OfType<T>());
            // Inactive children are searched too, while Unity's overload without includeInactive
            // skips them.
            foreach (Transform child in transform.children) found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void RunAwake()
        {
            awoken = true;
            EngineLoop.behaviours.Add(this);
            EngineLoop.Call(this, "Awake");
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Any(i => i.owner == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            c.Advance();
            if (!c.done) EngineLoop.routines.Add(c);
            return c;
        }
    }

    public class Transform : Component
    {
        [SerializeField] Vector3 m_LocalPosition, m_LocalScale = Vector3.one, m_LocalEulerAngles;
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = value; } }
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Vector3 position
        {
            // World position is only the sum of local positions up the chain, so parent rotation
            // and scale are ignored, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
        public Quaternion rotation { get { return new Quaternion { eulerAngles = localEulerAngles }; } set { localEulerAngles = value.eulerAngles; } }
        /// <summary>
        /// This is the local rotation, not the world one as in Unity.
        /// </summary>
        public Vector3 eulerAngles { get { return localEulerAngles; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            // Only the position is kept; rotation and scale stay as local values, unlike Unity.
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A fixed portrait aspect, where Unity derives it from the screen or target texture.
        /// </summary>
        public float aspect = 9f / 16f;
        /// <summary>
        /// The first camera on any scene object, ignoring the MainCamera tag and whether the camera
        /// is enabled, both of which Unity requires.
        /// </summary>
        public static Camera main { get { return EngineLoop.objects.Where(g => g.InScene).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
    }

    public class CanvasGroup : Behaviour { public float alpha = 1; }
    public class Animator : Behaviour { }
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The clip is ignored and nothing plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored; the sprite only keeps the texture and its name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).x * (a - b).x + (a - b).y * (a - b).y + (a - b).z * (a - b).z < 1e-9f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone, allowSceneActivation = true;
        public float progress;
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool done;

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                if (!e.MoveNext()) { stack.Pop(); continue; }
                if (e.Current is IEnumerator nested) { stack.Push(nested); continue; }
                int frame = Time.frameCount;
                float until = e.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                ready = e.Current switch
                {
                    WaitForSeconds _ => () => Time.time >= until,
                    AsyncOperation op => () => op.isDone,
                    Coroutine c => () => c.done,
                    _ => () => Time.frameCount > frame,
                };
                return;
            }
            done = true;
        }
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static int frameCount;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        public static string productName = "Ludo", identifier = "com.DefaultCompany.Ludo";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The setting UNITY_PERSISTENT_DATA_PATH where set.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// The URL is only written to the console, not opened.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath, written through on every change.</summary>
    public static class PlayerPrefs
    {
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string> Read()
        {
            return System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
        }
        static void Write(string key, string value)
        {
            var all = Read();
            all[key] = value;
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(all));
        }
        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Read().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Read().TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Write(key, value.ToString()); }
        public static void SetString(string key, string value) { Write(key, value); }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    /// <summary>The host's side of the engine: steps frames in simulated time. Not Unity's API.</summary>
    public static class EngineLoop
    {
        public static float frameTime = 1f / 30f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static void Call(MonoBehaviour b, string method)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(b.GetType(), method)] = m;
            }
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public static void Step()
        {
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            Time.frameCount++;
            UnityEngine.SceneManagement.SceneManager.Step();
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.destroyed && b.isActiveAndEnabled && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.destroyed && b.isActiveAndEnabled && b.started) Call(b, "Update");
            foreach (Invocation i in invokes.ToList())
            {
                if (i.owner.destroyed) invokes.Remove(i);
                else if (i.at <= Time.time && invokes.Contains(i))
                {
                    if (i.rate < 0) invokes.Remove(i); else i.at += Math.Max(i.rate, frameTime);
                    Call(i.owner, i.method);
                }
            }
            foreach (Coroutine c in routines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.ready()) c.Advance();
            }
            routines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Step(frameTime);
            Photon.Pun.PhotonNetwork.Dispatch();
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        public static void Run(float seconds) { RunUntil(() => false, seconds); }

        /// <summary>Steps frames until done() is true or maxSeconds of game time have passed.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += frameTime)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        /// <summary>Destroys everything, kept objects too, and clears the tweens and the network state.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) Object.Destroy(g);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            DG.Tweening.DOTween.KillAll();
            Photon.Pun.PhotonNetwork.ResetServer();
            UnityEngine.SceneManagement.SceneManager.Reset();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Host only: what builds each scene index.</summary>
        public static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static List<(AsyncOperation op, int scene)> loads = new List<(AsyncOperation, int)>();

        public static void LoadScene(int sceneBuildIndex) { loads.Add((new AsyncOperation(), sceneBuildIndex)); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            loads.Add((op, sceneBuildIndex));
            return op;
        }

        internal static void Step()
        {
            foreach (var (op, scene) in loads.ToList())
            {
                // Progress jumps straight to 0.9 instead of rising as loading goes on, as it does
                // in Unity.
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove((op, scene));
                foreach (GameObject g in EngineLoop.objects.ToList())
                    if (g.transform.parent == null && !g.keepOnLoad && !g.isPrefab) Object.Destroy(g);
                if (builders.TryGetValue(scene, out Action build)) build();
                op.progress = 1;
                op.isDone = true;
            }
        }

        internal static void Reset() { loads.Clear(); }
    }
}
