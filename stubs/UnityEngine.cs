// Stand-in for the Unity engine, which is not rebuilt here: the plain part of UnityEngine that the
// game's scripts call, doing the work they rely on, and Engine, the frame loop the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Destroy casts its argument to GameObject, so passing a component throws InvalidCastException
    /// here, whereas Unity destroys just that component.
    /// </summary>
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Transform parent = null) => Engine.Clone(original, parent);

        /// <summary>Deferred to the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add((GameObject)obj);
    }

    public class Sprite : Object { }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable and OnDisable to the object's scripts, and
        /// none are sent here.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Components named by RequireComponent are not added here, whereas Unity's AddComponent
        /// adds them too.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    /// <summary>Positions and angles add up along the hierarchy; parent rotation and scale are not applied.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 eulerAngles
        {
            get => parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position, angles = eulerAngles;
            if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this); else Engine.roots.Add(gameObject);
            if (worldPositionStays) { position = world; eulerAngles = angles; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Returns nothing, whereas Unity returns a Coroutine handle that can be passed to
        /// StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
    }

    /// <summary>
    /// Not Unity's API: the player loop. Each frame loads a pending scene, sends Awake, Start and Update to the active
    /// scripts, moves the agents, sends LateUpdate, resumes due coroutines, then destroys what was queued.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public double wake; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        internal static double now;
        internal static KeyCode key;
        internal static bool click;
        internal static int pendingScene = -1;
        internal static GameObject pointed;

        /// <summary>Builds the scene of the given build index; set by the host.</summary>
        public static Action<int> buildScene;

        /// <summary>Every object of the scene, parents before their children.</summary>
        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(Tree);
        private static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        public static void Frame(float deltaTime, KeyCode keyDown = KeyCode.None, bool mouseDown = false)
        {
            if (pendingScene >= 0)
            {
                roots.Clear(); routines.Clear(); destroyQueue.Clear(); pointed = null;
                var index = pendingScene;
                pendingScene = -1;
                buildScene(index);
            }
            key = keyDown; click = mouseDown;
            now += deltaTime;
            Time.deltaTime = deltaTime;

            var live = Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            var scripts = live.OfType<MonoBehaviour>().ToList();
            foreach (var s in scripts.Where(s => !s.awoken)) { s.awoken = true; Send(s, "Awake"); }
            foreach (var s in scripts.Where(s => !s.started)) { s.started = true; Send(s, "Start"); }
            foreach (var c in live.Where(c => c.gameObject.activeInHierarchy))
            {
                if (c is MonoBehaviour s) Send(s, "Update");
                else if (c is NavMeshAgent agent) agent.Move(deltaTime);
            }
            foreach (var s in scripts.Where(s => s.gameObject.activeInHierarchy)) Send(s, "LateUpdate");
            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (now + 1e-4 >= r.wake) { routines.Remove(r); Step(r); }
            }
            foreach (var g in destroyQueue)
            {
                g.transform.SetParent(null);
                roots.Remove(g);
                foreach (var d in Tree(g)) d.destroyed = true;
            }
            destroyQueue.Clear();
            key = KeyCode.None; click = false;
        }

        internal static void Step(Routine r)
        {
            if (!r.body.MoveNext()) return;
            r.wake = now + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        /// <summary>Moves the pointer over an object, or over nothing, sending OnMouseExit and OnMouseEnter.</summary>
        public static void Point(GameObject target)
        {
            if (pointed != null) foreach (var s in pointed.components.OfType<MonoBehaviour>()) Send(s, "OnMouseExit");
            pointed = target;
            if (target != null) foreach (var s in target.components.OfType<MonoBehaviour>()) Send(s, "OnMouseEnter");
        }

        private static void Send(MonoBehaviour script, string message) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(script, null);

        /// <summary>
        /// Copies the hierarchy and the serialized fields (public or [SerializeField]) of its
        /// components; references into the hierarchy, listeners included, point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var type = pair.Key.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is UnityEvent e) return e.Copy(target => map.TryGetValue(target, out var m) ? m : target);
            return value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color blue => new Color(0, 0, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color red => new Color(1, 0, 0);
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        /// <summary>
        /// Always the origin, not the pointer's screen position as in Unity.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && Engine.key == key;
        /// <summary>
        /// Only button 0 can ever be down; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.click;
    }

    public struct Ray { }

    public struct RaycastHit { public Transform transform; }

    public static class Physics
    {
        /// <summary>Hits the active object under the pointer, whatever the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            var target = Engine.pointed;
            hitInfo = new RaycastHit { transform = target?.transform };
            return target != null && target.activeInHierarchy;
        }
    }

    public class Camera : Component
    {
        public static Camera main => Engine.Objects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Ray ScreenPointToRay(Vector3 position) => new Ray();
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public string state { get; private set; }
        public IReadOnlyDictionary<string, float> parameters => values;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => values[name] = value;
        /// <summary>Eases toward the value: the larger dampTime is beside deltaTime, the slower.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) =>
            values[name] = GetFloat(name) + (value - GetFloat(name)) * deltaTime / (dampTime + deltaTime);
        /// <summary>
        /// Only records the state name; the layer and normalizedTime arguments are ignored.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        private double end;
        public bool isPlaying => clip != null && Engine.now + 1e-4 < end;
        /// <summary>
        /// The play time is the clip length whatever the pitch, whereas in Unity a higher pitch
        /// ends the clip sooner.
        /// </summary>
        public void Play() => end = Engine.now + clip.length;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        /// <summary>Not Unity's API: the host registers a prefab, which leaves the scene.</summary>
        public static void Add(string folder, GameObject prefab)
        {
            Engine.roots.Remove(prefab);
            (assets.TryGetValue(folder, out var list) ? list : assets[folder] = new List<Object>()).Add(prefab);
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.TryGetValue(path.Trim('/'), out var list) ? list.OfType<T>().ToArray() : new T[0];
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting; the process keeps running until the host sees quit.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so nothing is added automatically as Unity does.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
