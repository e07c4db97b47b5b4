// Stand-in for the Unity engine's core (UnityEngine): objects, components and scripts with their
// messages, coroutines, time, input, and the host's part that loads a scene given as code and
// steps its frames. Nothing is drawn; it only runs the game's scripts as the engine calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion treats a destroyed object as missing; == is not overloaded, so a
        /// destroyed object still compares unequal to null, unlike Unity.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // As in Unity, the object goes at the end of the frame.
        public static void Destroy(Object o) => Engine.doomed.Add(o);

        public static GameObject Instantiate(GameObject original)
        {
            var copy = original.Clone();
            Engine.Wake(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Deactivating stops the coroutines below, as in Unity; Awake waits for the next frame.
        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity, which calls them when an
            // object's scripts become active or inactive.
            activeSelf = value;
            if (!value)
                foreach (var script in Engine.Tree(this).SelectMany(o => o.components).OfType<MonoBehaviour>())
                    script.coroutines.Clear();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // The new script is not awoken here and gets Awake at the next Frame, while Unity
            // calls Awake inside AddComponent on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the named method on every script of the object, disabled ones too.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
            {
                // If no script has the method, nothing happens, where Unity's default SendMessage
                // logs an error.
                var method = Engine.Method(script.GetType(), methodName);
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        internal GameObject Clone()
        {
            var copy = new GameObject(name + "(Clone)") { layer = layer, tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (var component in components)
            {
                var c = component.Copy();
                c.gameObject = copy;
                copy.components.Add(c);
            }
            foreach (var child in transform.children)
                child.gameObject.Clone().transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void Kill()
        {
            destroyed = true;
            foreach (var script in components.OfType<MonoBehaviour>().Where(s => s.started)) script.Send("OnDestroy");
            foreach (var child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
        // The engine's own work for the component each frame.
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Children follow their parent's position; rotation is the object's own.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent == null) Engine.roots.Add(gameObject); else newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    public class RectTransform : Component
    {
        public Vector2 anchorMax;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (coroutine.Step()) coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => coroutines.RemoveAll(c => c.root == routine);

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Send("Awake");
        }

        internal void Send(string message) => Engine.Method(GetType(), message)?.Invoke(this, null);

        internal void RunCoroutines()
        {
            foreach (var coroutine in coroutines.ToList())
                if (coroutine.frame != Engine.frame && !coroutine.Step()) coroutines.Remove(coroutine);
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            copy.coroutines = new List<Coroutine>();
            return copy;
        }
    }

    public class Coroutine
    {
        internal readonly IEnumerator root;
        internal readonly int frame = Engine.frame;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float resumeAt;

        internal Coroutine(IEnumerator routine)
        {
            root = routine;
            stack.Push(routine);
        }

        // Runs on to the next yield; false once the routine has ended. A yielded IEnumerator runs nested.
        internal bool Step()
        {
            if (Time.time < resumeAt) return true;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                // A yielded Coroutine, as returned by StartCoroutine, is not an IEnumerator, so it
                // is not waited for and the routine resumes next frame, unlike Unity.
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                if (top.Current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                return true;
            }
            return false;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The host's side: scenes registered by index as code, loaded, and stepped one frame at a time.
    public static class Engine
    {
        public static float frameTime = 1 / 64f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static int? nextScene;
        internal static int frame;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void AddScene(int index, Action build) => scenes[index] = build;

        public static void LoadScene(int index)
        {
            foreach (var root in roots) root.Kill();
            roots.Clear();
            doomed.Clear();
            scenes[index]();
            foreach (var root in roots.ToList()) Wake(root);
        }

        // Every object of the scene, parents before their children.
        public static IEnumerable<GameObject> objects => roots.ToList().SelectMany(Tree);

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(child => Tree(child.gameObject)));

        internal static void Wake(GameObject root)
        {
            foreach (var script in Tree(root).Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                script.Awaken();
        }

        // A message method of the script's own class, private ones too, as Unity finds them.
        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        static List<Component> Active() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        public static void Frame()
        {
            frame++;
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            var active = Active();
            Physics.Step(active);
            var scripts = active.OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts) script.Awaken();
            var running = scripts.Where(s => s.enabled).ToList();
            foreach (var script in running.Where(s => !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            foreach (var script in running) script.Send("Update");
            foreach (var script in scripts) script.RunCoroutines();
            foreach (var component in Active().Where(c => !(c is Behaviour b) || b.enabled)) component.Tick();
            foreach (var script in Active().OfType<MonoBehaviour>().Where(s => s.enabled && s.started)) script.Send("LateUpdate");
            foreach (var o in doomed)
            {
                if (o is GameObject go)
                {
                    go.transform.parent = null;
                    roots.Remove(go);
                    go.Kill();
                }
                else if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
            doomed.Clear();
            if (nextScene is int index)
            {
                nextScene = null;
                LoadScene(index);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Follows game time and moves only as frames are stepped, unlike Unity, where it is real
        /// time since start.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    // The host sets the mouse and touch state before it steps a frame.
    public static class Input
    {
        public static bool mouseButton;
        public static Vector2 mousePosition;
        public static bool mousePresent = true;
        public static readonly List<Touch> touches = new List<Touch>();
        /// <summary>
        /// The button index is ignored: every button reads the same state.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseButton;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain", "Dog" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    public class PropertyAttribute : Attribute { }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
