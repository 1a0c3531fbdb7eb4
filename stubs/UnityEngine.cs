// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): not Unity, only the
// members that src/ and host/ call, with a frame loop, message sending, coroutines, 2D trigger
// overlaps and scene loading of its own, so that the game's scripts run in a console program.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal readonly int id = ++ids;
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => id;

        // Takes effect at the end of the frame.
        public static void Destroy(Object o) => Engine.toDestroy.Add(o);

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Copy(original, parent);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy) Engine.Activate(copy, true);
            return copy;
        }
    }

    public class GameObject : Object
    {
        bool active = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!Engine.building && was != activeInHierarchy) Engine.Activate(this, value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls them at once on an
            // active object; here they come only from Engine.Activate.
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal List<T> GetComponents<T>() => components.OfType<T>().ToList();

        // Finds a shown object by name, or by a path of names ending in it ("storeG/bread").
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            return Engine.Shown().FirstOrDefault(g =>
            {
                Transform t = g.transform;
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.name != names[i]) return false;
                return true;
            });
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject g)
        {
            // This is a shallow copy, so lists and references stay shared with the original.
            // Unity's Instantiate gives the copy its own serialized lists and points references
            // inside the copied hierarchy at the copies.
            Component c = (Component)MemberwiseClone();
            c.gameObject = g;
            if (c is Behaviour b) b.awoken = b.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once; an inactive object starts none.
        public void StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) return;
            Engine.Routine r = new Engine.Routine { owner = this, it = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        public void StopAllCoroutines() => Engine.routines.ForEach(r => r.done |= r.owner == this);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// This is a world position not tied to the parent, so moving a transform leaves its
        /// children in place, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        List<Transform> siblings => up == null ? Engine.roots : up.children;

        public Transform parent
        {
            get => up;
            set
            {
                siblings.Remove(this);
                up = value;
                siblings.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This finds direct children by exact name only, unlike Unity's Transform.Find, which also
        /// follows a path with slashes.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public void Translate(Vector3 translation) => position += translation;
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetSiblingIndex(int index)
        {
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only Engine.Physics moves the body, by its velocity, with no gravity, mass or collision
        /// response, unlike Unity's Rigidbody2D.
        /// </summary>
        public Vector2 velocity;
    }

    // A box of this size around its transform's position.
    public class Collider2D : Component
    {
        /// <summary>
        /// Any overlapping pair gets trigger messages here, without isTrigger or a Rigidbody2D,
        /// unlike Unity.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D { }

    public class Animator : Component
    {
        public float speed = 1;
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class WaitForSeconds
    {
        internal readonly int frames;
        /// <summary>
        /// The wait is rounded up to whole frames at 60 a second, with a minimum of one, so 0.5 s
        /// waits 30 frames. The 0.001 keeps a product just above a whole number, caused by float
        /// rounding, from costing an extra frame.
        /// </summary>
        public WaitForSeconds(float seconds) => frames = Math.Max(1, (int)Math.Ceiling(seconds * Engine.FrameRate - 0.001f));
    }

    public class HideInInspector : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public static readonly Vector2 zero = new Vector2(0, 0);
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 one = new Vector3(1, 1, 1);
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public enum KeyCode { None, A, D, E, S, W, LeftShift, LeftArrow, RightArrow, UpArrow, DownArrow }

    // The host sets what is held; GetKeyDown is true in the frame a key goes down, and GetAxis
    // moves toward GetAxisRaw by 3 a second.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static float horizontal, vertical;
        internal static int mouseUp = -1;

        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(held.Except(last));
            last = new HashSet<KeyCode>(held);
            horizontal = Toward(horizontal, GetAxisRaw("Horizontal"));
            vertical = Toward(vertical, GetAxisRaw("Vertical"));
        }

        static float Toward(float from, float to) =>
            Math.Abs(to - from) <= 3 * Time.deltaTime ? to : from + Math.Sign(to - from) * 3 * Time.deltaTime;

        static int Held(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1 : 0;

        public static float GetAxisRaw(string axis) => axis == "Horizontal"
            ? Held(KeyCode.RightArrow, KeyCode.D) - Held(KeyCode.LeftArrow, KeyCode.A)
            : Held(KeyCode.UpArrow, KeyCode.W) - Held(KeyCode.DownArrow, KeyCode.S);

        public static float GetAxis(string axis) => axis == "Horizontal" ? horizontal : vertical;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// This is true only while EventSystem.Click runs its click handlers, unlike Unity, where
        /// it is true for the frame in which the button is released.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => mouseUp == button;
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 1/60 s, unlike Unity, where it measures the last frame; Time.time
        /// likewise counts frames run, so 60 frames make one second.
        /// </summary>
        public static float deltaTime => 1f / Engine.FrameRate;
        public static float time => (float)Engine.frame / Engine.FrameRate;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Round(float f) => (float)Math.Round(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // The frame loop: 60 frames a game second, each draining awaited continuations, then Start,
    // FixedUpdate, physics, Update, coroutines, and at its end destroys and scene loads.
    public static class Engine
    {
        public const int FrameRate = 60;
        internal static int frame;
        internal static bool building;
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly LoopContext context = new LoopContext();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public int resumeFrame;
            public bool done;
        }

        class LoopContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        }

        public static void Run(float seconds, bool paced)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds * FrameRate);
            for (int i = 1; i <= frames; i++)
            {
                Frame();
                long ahead = i * 1000L / FrameRate - clock.ElapsedMilliseconds;
                if (paced && ahead > 0) Thread.Sleep((int)ahead);
            }
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            for (int n = context.queue.Count; n > 0 && context.queue.TryDequeue(out var work); n--)
                Guard(() => work.Item1(work.Item2));
            frame++;
            Input.NextFrame();
            foreach (Behaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs once per frame here, unlike Unity, which runs it on its own fixed
            // step (0.02 s by default) zero or more times a frame.
            foreach (Behaviour b in Live()) Send(b, "FixedUpdate");
            Physics();
            foreach (Behaviour b in Live()) Send(b, "Update");
            foreach (Routine r in routines.ToList())
                if (!r.done && r.resumeFrame <= frame) Step(r);
            routines.RemoveAll(r => r.done);
            EndOfFrame();
        }

        // The active objects in hierarchy order.
        public static List<GameObject> Shown()
        {
            List<GameObject> list = new List<GameObject>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeSelf) return;
                list.Add(t.gameObject);
                t.children.ForEach(Walk);
            }
            roots.ToList().ForEach(Walk);
            return list;
        }

        static List<Behaviour> Live() => Shown().SelectMany(g => g.GetComponents<Behaviour>()).Where(b => b.awoken && b.enabled).ToList();

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.Log((e as TargetInvocationException)?.InnerException ?? e); }
        }

        internal static void Call(Behaviour b, string message, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
                methods[(b.GetType(), message)] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Guard(() => m.Invoke(b, args));
        }

        // Only enabled behaviours on objects active in the hierarchy get frame and trigger messages.
        static void Send(Behaviour b, string message, params object[] args)
        {
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, args);
        }

        internal static void Step(Routine r)
        {
            bool more = false;
            Guard(() => more = r.it.MoveNext());
            r.done |= !more;
            r.resumeFrame = frame + (r.it.Current is WaitForSeconds w ? w.frames : 1);
        }

        internal static void Activate(GameObject g, bool on)
        {
            foreach (Behaviour b in g.GetComponents<Behaviour>())
            {
                if (on && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled && b.awoken) Call(b, on ? "OnEnable" : "OnDisable");
            }
            if (!on) routines.ForEach(r => r.done |= r.owner.gameObject == g);
            foreach (Transform c in g.transform.children.ToList())
                if (c.gameObject.activeSelf) Activate(c.gameObject, on);
        }

        static void Physics()
        {
            List<GameObject> shown = Shown();
            foreach (GameObject g in shown)
            {
                Rigidbody2D rb = g.GetComponent<Rigidbody2D>();
                if (rb != null) g.transform.position += new Vector3(rb.velocity.x, rb.velocity.y) * Time.deltaTime;
            }
            List<Collider2D> colliders = shown.Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).OrderBy(c => c.id).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (Math.Abs(a.transform.position.x - b.transform.position.x) < (a.size.x + b.size.x) / 2
                        && Math.Abs(a.transform.position.y - b.transform.position.y) < (a.size.y + b.size.y) / 2)
                        now.Add((a, b));
                }
            foreach (var (a, b) in touching.Except(now).ToList()) Trigger("OnTriggerExit2D", a, b);
            foreach (var (a, b) in now.Except(touching).ToList()) Trigger("OnTriggerEnter2D", a, b);
            touching = now;
        }

        static void Trigger(string message, Collider2D a, Collider2D b)
        {
            // Disabled behaviours get no trigger message here, unlike Unity, which also sends
            // trigger messages to disabled MonoBehaviours.
            foreach (Behaviour x in a.gameObject.GetComponents<Behaviour>()) Send(x, message, b);
            foreach (Behaviour x in b.gameObject.GetComponents<Behaviour>()) Send(x, message, a);
        }

        static void EndOfFrame()
        {
            toDestroy.ToList().ForEach(DestroyNow);
            toDestroy.Clear();
            string scene = SceneManager.pending;
            if (scene == null) return;
            SceneManager.pending = null;
            roots.Select(t => t.gameObject).ToList().ForEach(DestroyNow);
            touching.Clear();
            SceneManager.current = scene;
            building = true;
            SceneManager.scenes[scene]();
            building = false;
            foreach (Transform t in roots.ToList())
                if (t.gameObject.activeSelf) Activate(t.gameObject, true);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                g.transform.children.Select(c => c.gameObject).ToList().ForEach(DestroyNow);
                g.GetComponents<Behaviour>().ForEach(DestroyNow);
                g.transform.parent = null;
                roots.Remove(g.transform);
            }
            else
            {
                Component c = (Component)o;
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                routines.ForEach(r => r.done |= r.owner == c);
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject g = new GameObject(original.name);
            g.transform.parent = parent;
            g.transform.position = original.transform.position;
            g.transform.localScale = original.transform.localScale;
            g.SetActive(original.activeSelf);
            g.components.AddRange(original.components.Skip(1).Select(c => c.CopyTo(g)));
            foreach (Transform c in original.transform) Copy(c.gameObject, g.transform);
            return g;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Filled by the host: each scene's name and the code that builds it.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string current { get; internal set; }
        internal static string pending;

        // At the end of the frame, the current scene's objects are destroyed and this one is built.
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
