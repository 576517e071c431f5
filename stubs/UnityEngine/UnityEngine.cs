// A plain stand-in for the Unity engine, written so the scripts in src/ run outside it: only what
// they call, plus the host's part (Engine) that builds scenes, runs frames and hands on contacts.
// No rendering and no physics simulation: bodies keep a velocity that nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661 // == and != stand for Unity's "destroyed is null"; Equals stays by reference
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name;
    }
#pragma warning restore 660, 661

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here: no OnDisable or OnEnable runs, unlike Unity, which calls
        /// them when an object is deactivated or activated.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls Awake at once when a
            // component is added to an active object; this engine calls Awake only after a whole
            // scene is built.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T GetComponentInParent<T>() where T : Component =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Where(c => c.gameObject.activeSelf)
                .Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);

        /// <summary>
        /// The name is matched whole, unlike Unity, where a name containing '/' is read as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        // Calls the method, public or not, on each behaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Send(this, methodName, value)) Debug.Log($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() where T : Component => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving a parent leaves its children where they were, unlike Unity, where
        /// a child's position follows its parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield; the frames resume it after that.
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() => Engine.StopRoutines(this);
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class SpriteRenderer : Component { }
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Nothing moves the body by its velocity or pulls it down by gravity here, unlike Unity's
        /// physics.
        /// </summary>
        public Vector2 velocity;

        // Mass 1: an impulse adds itself to the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Any parameter name is stored and read without an animator controller; Unity warns about
        /// a parameter its controller lacks.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays true until set otherwise, unlike Unity, where a transition consumes
        /// it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name) is true;
        public float GetFloat(string name) => parameters.GetValueOrDefault(name) is float value ? value : 0;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float level = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public float volume { get => level; set => level = Math.Clamp(value, 0f, 1f); }
        /// <summary>
        /// Only a flag: nothing is heard, and isPlaying stays true for good, unlike Unity, where it
        /// turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class Resources
    {
        // An AudioClip named after the file of that name in the output's Resources folder, or null.
        public static Object Load(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            return Directory.Exists(folder) && Directory.EnumerateFiles(folder, path + ".*").Any() ? new AudioClip { name = path } : null;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        // Never overshoots: within reach it lands exactly on the target.
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            var distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta || distance == 0) return target;
            var step = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * step, current.y + dy * step, current.z + dz * step);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static int frameCount;
        /// <summary>
        /// A fixed 1/60 s scaled by timeScale, unlike Unity, which measures the real time of each
        /// frame; at timeScale 0 every wait and move here stands still.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    // The host's part of the engine: scenes, frames, coroutines, trigger contacts and key presses.
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float wait; public int frame; }
        class Contact { public GameObject a, b; public bool live; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Contact> contacts = new List<Contact>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string scene, pendingScene;

        // Set by Application.Quit: the host ends.
        public static bool quit;

        public static void AddScene(string name, Action build) => builders[name] = build;
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        // Contacts: trigger messages, Enter when two enabled colliders begin to touch, Stay each frame, Exit when they part.
        public static void Touch(GameObject a, GameObject b)
        {
            var contact = new Contact { a = a, b = b };
            contacts.Add(contact);
            Sense(contact, true);
        }

        public static void Part(GameObject a, GameObject b)
        {
            foreach (var contact in contacts.Where(c => c.a == a && c.b == b || c.a == b && c.b == a).ToList())
            {
                contacts.Remove(contact);
                Sense(contact, false);
            }
        }

        static bool Live(GameObject g) => g != null && g.activeInHierarchy && g.GetComponent<Collider2D>() is Collider2D c && c.enabled;

        static void Sense(Contact contact, bool touching)
        {
            var live = touching && Live(contact.a) && Live(contact.b);
            if (live || contact.live)
            {
                var message = !contact.live ? "OnTriggerEnter2D" : live ? "OnTriggerStay2D" : "OnTriggerExit2D";
                Send(contact.a, message, contact.b.GetComponent<Collider2D>());
                Send(contact.b, message, contact.a.GetComponent<Collider2D>());
            }
            contact.live = live;
        }

        // Calls the method on each behaviour of a live object; false when none has it.
        internal static bool Send(GameObject g, string method, object value)
        {
            var received = false;
            if (g != null)
                foreach (var behaviour in g.components.OfType<MonoBehaviour>().ToList()) received |= Call(behaviour, method, value);
            return received;
        }

        internal static bool Call(Component c, string method, object value = null)
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            return m != null;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body, frame = Time.frameCount };
            if (Step(routine)) routines.Add(routine);
        }

        // The owner's routines lose it, so the next frame drops them unresumed.
        internal static void StopRoutines(MonoBehaviour owner) => routines.Where(r => r.owner == owner).ToList().ForEach(r => r.owner = null);

        // Resumes a routine whose wait is over; false once it has ended.
        static bool Step(Routine r)
        {
            if (r.wait > 0 && (r.wait -= Time.deltaTime) > 0) return true;
            if (!r.body.MoveNext()) return false;
            r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        // One frame of 1/60 s: contacts, Start and Update, coroutines, then what was destroyed goes and a pending scene loads.
        public static void Frame()
        {
            Time.frameCount++;
            foreach (var contact in contacts.ToList()) Sense(contact, true);
            contacts.RemoveAll(c => c.a == null || c.b == null);
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours()) Call(b, "Update");
            foreach (var r in routines.Where(r => r.frame < Time.frameCount).ToList())
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy || !Step(r)) routines.Remove(r);
            Input.keysDown.Clear();
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            if (pendingScene != null) Load();
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
                foreach (var b in g.components.OfType<MonoBehaviour>())
                    if (b.enabled && g.activeInHierarchy) Call(b, "OnDisable");
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        // The old scene's objects get OnDisable and go, the builder runs, then Awake on every active behaviour.
        static void Load()
        {
            var name = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.Log($"Scene '{name}' couldn't be loaded: no scene of that name is registered");
                return;
            }
            foreach (var g in objects.ToList()) Kill(g);
            contacts.Clear();
            routines.Clear();
            scene = name;
            build();
            foreach (var b in Behaviours()) Call(b, "Awake");
        }
    }
}
