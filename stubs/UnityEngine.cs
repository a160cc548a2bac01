// Stand-in for the Unity engine: a plain one that lets the game's scripts run, no engine. Objects and
// components with Unity's lifecycle order, coroutines, scenes, time on a simulated clock that a host
// advances with Engine.Frame, in-memory PlayerPrefs, and the small value types the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in: runs frames and clears the world.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static double scaledClock, realClock;

        public static void Frame(float delta)
        {
            realClock += delta;
            Time.deltaTime = delta * Time.timeScale;
            scaledClock += Time.deltaTime;
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            // A coroutine started during this frame's Start or Update resumes from the next frame.
            var waiting = routines.ToList();
            foreach (var b in behaviours.Where(b => b.isActiveAndEnabled && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
                Call(b, "Update");
            foreach (var r in waiting)
                if (!r.dead && scaledClock + 1e-6 >= r.wakeScaled && realClock + 1e-6 >= r.wakeReal)
                    r.Step();
            Input.buttonDown = -1;
            SceneManager.LoadPending();
        }

        public static void Run(float seconds, float delta = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += delta)
                Frame(delta);
        }

        public static void Reset()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList())
                Object.Destroy(o);
            routines.Clear();
            scaledClock = realClock = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            PlayerPrefs.DeleteAll();
            Application.platform = RuntimePlatform.Android;
            SceneManager.Reset();
        }

        internal static void Call(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null);
            if (m != null)
                m.Invoke(target, args);
        }

        internal static void Arrive(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled)
                Call(b, "OnEnable");
        }

        internal static void Leave(Component c)
        {
            if (c is MonoBehaviour b && b.enabled && b.awoken)
                Call(b, "OnDisable");
            Stop(r => r.owner == c);
        }

        internal static void Stop(Func<Routine, bool> which)
        {
            foreach (var r in routines.Where(which).ToList())
            {
                r.dead = true;
                routines.Remove(r);
            }
        }
    }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Alive(Object o) { return !(o is null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destruction takes effect at once here: OnDisable runs and the object is marked destroyed
        /// and removed before the call returns. Unity instead defers Destroy to the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            var go = o as GameObject;
            if (go is null)
            {
                var c = (Component)o;
                if (c.gameObject.activeInHierarchy)
                    Engine.Leave(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            go.Each(g => { if (g.activeInHierarchy) g.components.ToList().ForEach(Engine.Leave); });
            go.Each(g => { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); Engine.objects.Remove(g); });
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var t = (o as GameObject ?? ((Component)o).gameObject).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.kept = true;
        }

        /// <summary>Clones the object's GameObject with its components and children; references inside
        /// the copied hierarchy point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, null, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.ContainsKey(v))
                            f.SetValue(c, map[v]);
            copy.transform.parent = null;
            copy.Each(g => { if (g.activeInHierarchy) g.components.ToList().ForEach(Engine.Arrive); });
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, while Unity's Instantiate appends "(Clone)" to it.
            var copy = new GameObject(source.name);
            copy.components.Clear();
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            foreach (var c in source.components)
            {
                // MemberwiseClone copies every field, private and unserialized ones included,
                // whereas Unity's Instantiate copies only serialized fields.
                var cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour b)
                    b.awoken = b.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            foreach (var child in source.transform.children)
                copy.transform.children.Add(Clone(child.gameObject, copy.transform, map).transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = true;
            var affected = new List<GameObject>();
            if (transform.parent == null || transform.parent.gameObject.activeInHierarchy)
                Each(g => { if (g.activeInHierarchy) affected.Add(g); });
            activeSelf = value;
            foreach (var g in affected)
                g.components.ToList().ForEach(value ? Engine.Arrive : (Action<Component>)Engine.Leave);
        }

        internal void Each(Action<GameObject> action)
        {
            action(this);
            foreach (var child in transform.children.ToList())
                child.gameObject.Each(action);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                Engine.Arrive(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Each(g => { if (includeInactive || g.activeInHierarchy) found.AddRange(g.components.OfType<T>()); });
            return found.FirstOrDefault();
        }

        /// <summary>
        /// A method that no component declares is skipped silently here. With its default options,
        /// Unity logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found)
                    return found;
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool isActiveAndEnabled { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                    return;
                bool active = gameObject != null && gameObject.activeInHierarchy;
                if (active && !value && this is MonoBehaviour b && b.awoken)
                    Engine.Call(this, "OnDisable");
                isEnabled = value;
                if (active && value)
                    Engine.Arrive(this);
            }
        }
    }

    public class Coroutine { }

    internal class Routine : Coroutine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator body;
        public double wakeScaled, wakeReal;
        public bool dead;

        /// <summary>
        /// Only WaitForSeconds and WaitForSecondsRealtime delay a coroutine here. Any other yielded
        /// value, a nested IEnumerator or Coroutine included, resumes it on the next frame, whereas
        /// Unity waits for a nested coroutine to finish.
        /// </summary>
        public void Step()
        {
            if (!body.MoveNext())
                dead = true;
            else if (body.Current is WaitForSeconds w)
                wakeScaled = Engine.scaledClock + w.seconds;
            else if (body.Current is WaitForSecondsRealtime r)
                wakeReal = Engine.realClock + r.seconds;
            if (dead)
                Engine.routines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.Stop(r => r.owner == this && r.name == methodName);
        }

        Coroutine Begin(IEnumerator body, string methodName)
        {
            var r = new Routine { owner = this, name = methodName, body = body };
            Engine.routines.Add(r);
            r.Step();
            return r;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get; set; }

        /// <summary>
        /// worldPositionStays is ignored, and position is a plain stored value not derived from the
        /// parent, so unlike Unity, reparenting never moves or recomputes it.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        /// <summary>
        /// relativeTo is ignored and the angles are added straight to eulerAngles, while Unity
        /// rotates about the local axes for Space.Self.
        /// </summary>
        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static int buttonDown = -1;
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) { return buttonDown == button; }
        /// <summary>The host presses a button for the next frame.</summary>
        public static void PressMouseButton(int button) { buttonDown = button; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Always false, while Unity returns true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary until DeleteAll, which Engine.Reset calls, whereas
        /// Unity's PlayerPrefs persist between runs.
        /// </summary>
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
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
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    /// <summary>Unity's edge setters: setting one edge keeps the opposite one.</summary>
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin { get { return x; } set { float max = xMax; x = value; width = max - x; } }
        public float yMin { get { return y; } set { float max = yMax; y = value; height = max - y; } }
        public float xMax { get { return x + width; } set { width = value - x; } }
        public float yMax { get { return y + height; } set { height = value - y; } }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class DisallowMultipleComponent : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Keeps what it was told: the triggers set, the bools and the time it was advanced.</summary>
    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float updatedTime;
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public void Update(float deltaTime) { updatedTime += deltaTime; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed;
        /// <summary>
        /// Nothing is played: the clip is only recorded in lastPlayed and its name logged.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; Debug.Log("Sound: " + clip.name); }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }
    public class Collider : Component { }
    public class ParticleSystem : Component { }

    /// <summary>Missing art: every load gives a blank placeholder.</summary>
    public static class Resources
    {
        /// <summary>
        /// Unity returns null when no asset exists at the path. Here every call creates a new
        /// object named after the path, so two loads never give the same instance.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Unity captures the rendered screen, whereas this always returns a new blank texture
        /// named "Screen".
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D { name = "Screen" }; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { listeners.ToList().ForEach(l => l()); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>A load happens at the end of the frame: the scene before is destroyed but for the objects
    /// kept with DontDestroyOnLoad, then sceneLoaded lets the host build the new scene's objects.</summary>
    public static class SceneManager
    {
        static Scene active;
        static string pending;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            active = new Scene { name = pending };
            pending = null;
            foreach (var go in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Object.Destroy(go);
            Debug.Log("Scene loaded: " + active.name);
            if (sceneLoaded != null)
                sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = default(Scene);
            pending = null;
            sceneLoaded = null;
        }
    }
}
