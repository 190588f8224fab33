// Stand-in for the game engine, which is not in this repository: only the members that the game's
// scripts, the start in example/ and the tests call, working in memory. Engine is its own class for the
// host: the scene builders by build index, one frame, and running for a number of seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static bool building;
        internal static int loaded = -1, pending = -1;
        internal static AsyncOperation loading;
        public static KeyCode? key;
        internal static KeyCode? held;
        public static bool quit;

        public static void Scene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>Takes a built object and its children out of the scene: a prefab.</summary>
        public static GameObject Asset(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) Asset(child.gameObject);
            return prefab;
        }

        public static void Run(float seconds)
        {
            // Frames are stepped at a fixed 60 per second of requested time, so 0.1 s is 6 frames;
            // in Unity the frame count depends on real time.
            for (int i = (int)Math.Round(seconds * 60); i > 0 && !quit; i--) Frame();
        }

        public static void Frame()
        {
            if (pending >= 0) Load();
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
                if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live)
                if (Runs(b) && b.started) Call(b, "Update");
            foreach (Repeat r in invokes.ToList())
                if (!Alive(r.owner)) invokes.Remove(r);
                else if (invokes.Contains(r) && Time.time >= r.next) { r.next += r.rate; Call(r.owner, r.method); }
            foreach (Coroutine c in coroutines.ToList())
                if (!Alive(c.owner) || (coroutines.Contains(c) && c.Ready && !c.Step())) coroutines.Remove(c);
            if (loading != null)
            {
                // Async loading progress here rises by 0.1 a frame up to 0.9, and the scene loads
                // on a following frame, rather than tracking real loading work as in Unity.
                if (loading.progress >= .9f) { loading.isDone = true; pending = loading.scene; loading = null; }
                else loading.progress = Math.Min(.9f, loading.progress + .1f);
            }
            // Time.time advances by timeScale / 60 each frame, whatever real time has passed.
            Time.time += Time.timeScale / 60f;
            held = key;
        }

        static void Load()
        {
            loaded = pending;
            pending = -1;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Object.Gone(g);
            loading = null;
            int kept = objects.Count;
            building = true;
            builders[loaded]();
            building = false;
            foreach (GameObject g in objects.Skip(kept).Where(g => g.transform.parent == null).ToList()) Wake(g);
        }

        static bool Alive(MonoBehaviour b) => !b.destroyed && !b.gameObject.destroyed;

        static bool Runs(MonoBehaviour b) => b.enabled && Alive(b) && b.gameObject.activeInHierarchy;

        /// <summary>Awake (once) and OnEnable for an object that has become active, and its children.</summary>
        internal static void Wake(GameObject g)
        {
            if (building || !objects.Contains(g) || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b.enabled) Call(b, "OnEnable");
            }
            foreach (Transform child in g.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Call(MonoBehaviour b, string method, object arg = null)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal sealed class Repeat
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float next, rate;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Clones the hierarchy; references inside it point at the clone.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
            copy.name += "(Clone)";
            copy.transform.parent = parent;
            if (parent != null) copy.transform.position = parent.position;
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var k = (Component)c.MemberwiseClone();
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destruction here takes effect at once, within the same frame; Unity defers it until
            // after the current update loop.
            obj.destroyed = true;
            if (obj is Component c) c.gameObject.components.Remove(c);
            else
            {
                ((GameObject)obj).transform.parent = null;
                Gone((GameObject)obj);
            }
        }

        /// <summary>A root object and its children survive scene loads.</summary>
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        internal static void Gone(GameObject g)
        {
            g.destroyed = true;
            Engine.objects.Remove(g);
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Engine.Call(b, "OnDestroy");
            foreach (Transform child in g.transform.children) Gone(child.gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool kept;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T[] GetComponentsInChildren<T>() where T : Component => !activeInHierarchy ? new T[0] :
            components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>Calls the named method on every script of this object that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no script receives does nothing here; with its default options Unity
            // logs an error instead.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
        }

        /// <summary>
        /// Only exact names match here; Unity's Find also accepts paths separated by "/".
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position, eulerAngles;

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

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// relativeTo is ignored and the angles are simply added to eulerAngles; Unity composes
        /// rotations as quaternions, so results differ once axes combine.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            double toDegrees = 180 / Math.PI;
            eulerAngles = new Vector3((float)(0 - Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees), (float)(Math.Atan2(d.x, d.z) * toDegrees), 0);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Engine.coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(r => r.owner == this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float until;
        AsyncOperation operation;

        internal bool Ready => Time.time >= until && (operation == null || operation.isDone);

        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            until = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            operation = routine.Current as AsyncOperation;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress;
        public bool isDone;
    }

    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        /// <summary>
        /// Mass and mode are ignored and the force is added straight to velocity; in Unity an
        /// impulse changes velocity by force divided by mass.
        /// </summary>
        public void AddForce(float x, float y, float z, ForceMode mode) => velocity += new Vector3(x, y, z);
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            // Only the clip name is logged and volumeScale is ignored; no sound plays.
            if (enabled) Debug.Log("PlayOneShot: " + clip.name);
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public static class AudioListener
    {
        public static bool pause;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x:0.#}, {y:0.#}, {z:0.#})";
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
    }

    public enum RigidbodyConstraints { None, FreezePositionZ }
    public enum ForceMode { Impulse }
    public enum Space { Self }
    public enum RuntimePlatform { Android }
    public enum KeyCode { Escape }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.key == key;
        public static bool GetKeyDown(KeyCode key) => Engine.key == key && Engine.held != key;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process and are never saved, unlike Unity's
        /// persistent PlayerPrefs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        /// <summary>
        /// The platform is always Android here, whatever the host is.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate;
        public static int loadedLevel => Engine.loaded;
        public static void LoadLevel(int index) => Engine.pending = index;
        public static AsyncOperation LoadLevelAsync(int index) => Engine.loading = new AsyncOperation { scene = index };
        /// <summary>
        /// The URL is only logged; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit()
        {
            Debug.Log("Quit");
            Engine.quit = true;
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; }
    public class Text : Behaviour { public string text = ""; public Color color; }
    public class Slider : Behaviour { public float value; }
    public class Button : Behaviour { public bool interactable = true; }
}
