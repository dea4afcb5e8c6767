// Stand-in for the Unity engine (UnityEngine): objects, components, their life cycle, messages
// and coroutines, and Host, through which the program that plays Unity's part runs frames. A plain
// replacement written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // Unity's null rules: a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override string ToString() => name;

        /// <summary>
        /// This stub destroys at once and calls no OnDestroy, unlike Unity, which destroys the
        /// object later in the same frame and sends OnDestroy to its scripts.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                go.destroyed = true;
                if (wasActive) go.Changed(false);
                foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (var c in go.components.ToArray()) c.destroyed = true;
                go.transform.parent = null;
                Host.objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy) c.Deactivate();
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o) =>
            ((o as GameObject) ?? ((Component)o).gameObject).transform.root.gameObject.kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy && !Host.loading) Changed(value);
        }

        // Delivers Awake/OnEnable or OnDisable to this object and its active children.
        internal void Changed(bool nowActive)
        {
            foreach (var c in components.ToArray())
            {
                if (nowActive != activeInHierarchy) return;
                if (nowActive) c.Activate(); else c.Deactivate();
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.Changed(nowActive);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // While Host.loading is set, this stub holds back Awake and OnEnable, whereas Unity
            // runs them inside AddComponent on an active object.
            if (activeInHierarchy && !Host.loading) c.Activate();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            SelfAndDescendants().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        IEnumerable<GameObject> SelfAndDescendants() =>
            new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.SelfAndDescendants()));

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var b in components.OfType<Behaviour>().ToArray())
                received |= b.Call(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// In this stub a tag that no object carries gives null even if it was never defined, where
        /// Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
        internal virtual void Activate() { }
        internal virtual void Deactivate() { }
    }

    public class Behaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        bool isEnabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy || live == value) return;
                live = value;
                Call(value ? "OnEnable" : "OnDisable");
            }
        }

        internal override void Activate()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (isEnabled && !live && !destroyed && gameObject.activeInHierarchy) { live = true; Call("OnEnable"); }
        }

        internal override void Deactivate()
        {
            if (live) { live = false; Call("OnDisable"); }
        }

        // Calls the script's method of that name, private ones too, as Unity's messages do.
        internal bool Call(string method, object arg = null)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return false;
            // In this stub an exception from the script is rethrown and ends the whole Host.Step
            // call, where Unity logs it and goes on with the other scripts.
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        readonly List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

        // Runs to the first yield now; Host resumes it on a later frame, while the object is active.
        public void StartCoroutine(IEnumerator routine) => Resume(routine);

        void Resume(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            // In this stub any other yielded value, a nested coroutine included, waits one frame,
            // while Unity waits for a yielded coroutine to finish.
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((routine, Time.time + wait));
        }

        internal void RunCoroutines()
        {
            var due = routines.Where(r => r.wake <= Time.time + 0.001f).ToList();
            foreach (var r in due)
            {
                if (destroyed || !gameObject.activeInHierarchy) return;
                routines.Remove(r);
                Resume(r.routine);
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            routines.Clear();
        }
    }

    /// <summary>
    /// The host's side of the engine, which Unity itself would do: runs frames and resets
    /// everything between tests. Each frame is one physics step of Time.fixedDeltaTime.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static int frame;

        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                frame++;
                foreach (var b in Live().Where(b => !b.started).ToList())
                    if (b.live) { b.started = true; b.Call("Start"); }
                foreach (var b in Live()) if (b.live) b.Call("FixedUpdate");
                // In this stub bodies move only by their velocity, with no gravity, forces or
                // collision checks, so unlike Unity's physics this raises no trigger or collision
                // message.
                foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                    if (!body.isKinematic) body.transform.position += body.velocity * Time.fixedDeltaTime;
                foreach (var b in Live()) if (b.live && b.started) b.Call("Update");
                foreach (var b in Live().OfType<MonoBehaviour>()) b.RunCoroutines();
                SceneManagement.SceneManager.Tick();
            }
        }

        /// <summary>Runs frames until done() holds; throws when it does not within maxFrames.</summary>
        public static void StepUntil(Func<bool> done, int maxFrames = 5000)
        {
            for (int f = 0; !done(); f++)
            {
                if (f == maxFrames) throw new TimeoutException("not reached in " + maxFrames + " frames");
                Step();
            }
        }

        static List<Behaviour> Live() => Object.FindObjectsOfType<Behaviour>().Where(b => b.live).ToList();

        /// <summary>Drops every object and all saved and stand-in state, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            frame = 0;
            PlayerPrefs.DeleteAll();
            Random.rng = new System.Random(0);
            SceneManagement.SceneManager.Clear();
            Firebase.Analytics.FirebaseAnalytics.Logged.Clear();
            Firebase.RemoteConfig.FirebaseRemoteConfig.Clear();
            Firebase.Messaging.FirebaseMessaging.Clear();
            Application.Clear();
        }
    }
}
