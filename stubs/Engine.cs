// Stand-in for the Unity engine's object model and frame loop (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour with coroutines and Invoke, Transform, SceneManager, UnityEvent). Not Unity:
// only what the game's scripts call, plus the host calls (Engine, AddComponent, SetParent, SendMessage,
// SceneManager.Register) with which the start builds the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// This stub destroys the object at once, while Unity marks it and removes it at the end of
        /// the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        static bool Gone(Object obj) { return (object)obj == null || obj.destroyed; }
        public static bool operator ==(Object a, Object b) { return Gone(a) ? Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object obj) { return obj != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Unlike Unity, this AddComponent adds no components named by RequireComponent and does
        /// not call Awake at once. Awake waits for the next RunFrame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Tree()));
        }

        internal IEnumerable<Behaviour> Running()
        {
            return Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.awake && b.enabled);
        }

        public void SetActive(bool value)
        {
            List<Behaviour> before = Running().ToList();
            activeSelf = value;
            List<Behaviour> after = Running().ToList();
            foreach (Behaviour b in before.Except(after)) b.Call("OnDisable");
            foreach (Behaviour b in after.Except(before)) b.Call("OnEnable");
        }

        /// <summary>
        /// A message that no component handles is dropped silently here, while Unity's SendMessage
        /// logs an error by default.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (Component c in components.ToList()) c.Call(method, value);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            foreach (Behaviour b in Running().ToList()) b.Call("OnDisable");
            foreach (GameObject o in Tree().ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(o);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal override void DestroyNow()
        {
            if (this is Behaviour b && gameObject.Running().Contains(b)) b.Call("OnDisable");
            destroyed = true;
            gameObject.components.Remove(this);
        }

        internal object Call(string method, params object[] args)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null || destroyed) return null;
            try
            {
                return info.Invoke(this, args);
            }
            catch (TargetInvocationException error)
            {
                Debug.LogError(error.InnerException);
                return null;
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awake, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awake && gameObject.activeInHierarchy) Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// This stub returns nothing, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Engine.Step(new Engine.Timer { owner = this, routine = routine }); }

        public void StopAllCoroutines() { Engine.timers.RemoveAll(t => t.owner == this && t.routine != null); }

        public void Invoke(string method, float delay)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, due = Time.time + delay, action = () => Call(method) });
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public void Rotate(float x, float y, float z, Space space = Space.Self)
        {
            Quaternion turn = Quaternion.Euler(x, y, z);
            if (space == Space.Self) localRotation = localRotation * turn;
            else rotation = turn * rotation;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This stub fixes the frame at 1/60 s, so Time.time is frameCount / 60. In Unity both
        /// follow the real frame time.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    /// <summary>The host's side of the engine: the live objects, one frame, and a clean slate.</summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public Action action;
            public float due = -1f;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static int frameCount;

        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

        public static GameObject Find(string name) { return objects.FirstOrDefault(o => o.name == name); }

        internal static void Step(Timer timer)
        {
            timers.Remove(timer);
            if (!timer.routine.MoveNext()) return;
            // Only WaitForSeconds is honoured; any other yielded value waits one frame. In Unity,
            // yielding a nested IEnumerator or Coroutine waits until it finishes.
            WaitForSeconds wait = timer.routine.Current as WaitForSeconds;
            timer.due = wait != null ? Time.time + wait.seconds : -1f;
            timer.frame = frameCount;
            timers.Add(timer);
        }

        static IEnumerable<Behaviour> Live(Func<Behaviour, bool> ready)
        {
            foreach (GameObject o in objects.ToList())
                foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                    if (!b.destroyed && o.activeInHierarchy && ready(b)) yield return b;
        }

        /// <summary>One frame in Unity's order; Time.time moves on by Time.deltaTime.</summary>
        public static void RunFrame()
        {
            frameCount++;
            Time.time = frameCount * Time.deltaTime;
            foreach (Behaviour b in Live(b => !b.awake))
            {
                b.awake = true;
                b.Call("Awake");
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) b.Call("OnEnable");
            }
            foreach (Behaviour b in Live(b => b.awake && b.enabled && !b.started))
            {
                b.started = true;
                if (b.Call("Start") is IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it on a fixed
            // timestep, zero or more times per frame.
            foreach (string method in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour b in Live(b => b.started && b.enabled)) b.Call(method);
            foreach (Timer timer in timers.ToList())
            {
                if (timer.owner == null) timers.Remove(timer);
                else if (timer.frame < frameCount && Time.time + 0.0001f >= timer.due && timers.Contains(timer))
                {
                    if (timer.routine != null) Step(timer);
                    else { timers.Remove(timer); timer.action(); }
                }
            }
            SceneManager.LoadPending();
            Input.EndFrame();
            GvrControllerInput.AppButtonUp = false;
        }

        /// <summary>Drops every object and puts the engine and the services back as at launch.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(o => Object.Destroy(o));
            timers.Clear();
            SceneManager.pending.Clear();
            Input.Reset();
            XR.XRSettings.enabled = false;
            XR.XRSettings.LoadDeviceByName("");
            Social.Active = null;
            GooglePlayGames.PlayGamesPlatform.Reset();
            Advertisements.Advertisement.isInitialized = false;
            Application.isQuitting = false;
            PlayerPrefs.loadedFrom = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<(string, LoadSceneMode)> pending = new List<(string, LoadSceneMode)>();

        /// <summary>Host: the code that builds the scene of that name.</summary>
        public static void Register(string sceneName, Action builder) { builders[sceneName] = builder; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { pending.Add((sceneName, mode)); }

        internal static void LoadPending()
        {
            foreach ((string sceneName, LoadSceneMode mode) in pending.ToList())
            {
                pending.RemoveAt(0);
                Action build;
                if (!builders.TryGetValue(sceneName, out build))
                {
                    Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                    continue;
                }
                if (mode == LoadSceneMode.Single) Engine.objects.ToList().ForEach(o => Object.Destroy(o));
                Debug.Log("Scene loaded: " + sceneName);
                build();
            }
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { listeners.ToList().ForEach(call => call()); }
    }
}
