// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): only the members that
// the scripts call, plus the host's side (Engine) that runs frames, box physics and scene loads.
// No drawing, no quaternions: euler angles are kept as given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object tests false and equals null, as in the engine.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        // Objects go at the end of the frame.
        public static void Destroy(Object o) => Engine.doomed.Add((GameObject)o);

        /// <summary>
        /// Clones the object with its components and their field values into the scene.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var component = original as Component;
            GameObject source = component ? component.gameObject : original as GameObject;
            // Only this one object is copied, not its children, and fields are copied shallowly,
            // so lists stay shared and the clone keeps the original's parent; Unity copies the
            // hierarchy and its serialized fields and puts the clone at the root when no parent is
            // given.
            var copy = (GameObject)source.MemberwiseClone();
            copy.components = source.components.Select(c =>
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                return clone;
            }).ToList();
            copy.transform = copy.GetComponent<Transform>();
            Engine.objects.Add(copy);
            return component ? (T)(Object)copy.components[source.components.IndexOf(component)] : (T)(Object)copy;
        }
    }

    public class GameObject : Object
    {
        public string name, tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls Awake as the component is
            // added; the first message a behaviour gets is Start, sent before its first
            // FixedUpdate or Update.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that no object carries gives null, as in Unity, but so does an undefined tag,
        /// where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);

        internal void Kill()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;

        // A child's position is its parent's plus its local position.
        public Vector3 position
        {
            // Only the parent's position is added; Unity also applies the parent's rotation and
            // scale.
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public Vector3 eulerAngles
        {
            // World angles equal local ones here, ignoring any parent's rotation.
            get => localEulerAngles;
            set => localEulerAngles = value;
        }

        public Transform root => parent ? parent.root : this;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        internal Vector2 force;

        public void AddForce(Vector2 f) => force += f;
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    // A box is its position plus or minus half its size.
    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// The box ignores the transform's scale and any offset, both of which Unity's box applies.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.x / f, a.y / f);
    }

    public struct Vector2Int
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// The maximum is never returned here, whereas Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time, fixedTime, deltaTime, timeScale = 1;
        public static float fixedDeltaTime = 0.02f, unscaledDeltaTime = 0.02f;
    }

    public enum KeyCode { None, Space, Escape, W, Z, UpArrow, S, DownArrow, A, Q, LeftArrow, D, RightArrow, R, T, Y }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = held;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
    }

    public static class Application
    {
        // Ends the start's frame loop, never the process.
        public static void Quit() => Engine.quit = true;
    }

    /// <summary>
    /// Stand-in only, the host's side: scenes registered by name, and the frame loop.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static List<GameObject> objects = new List<GameObject>(), doomed = new List<GameObject>();
        internal static string activeScene, sceneToLoad;
        internal static bool quit;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// All of the old scene's objects go, then the scene is composed as registered.
        /// </summary>
        public static void Load(string scene)
        {
            objects.ForEach(o => o.Kill());
            objects.Clear();
            doomed.Clear();
            touching.Clear();
            activeScene = scene;
            sceneToLoad = null;
            Scenes[scene]();
        }

        /// <summary>
        /// One frame of 0.02 s of unscaled time with these keys held.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.previous = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // The margin keeps float rounding at 4x speed from dropping a step.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 0.001f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics();
            }
            Send("Update");
            DG.Tweening.DOTween.Update();
            foreach (var o in doomed)
            {
                o.Kill();
                objects.Remove(o);
            }
            doomed.Clear();
            if (sceneToLoad != null) Load(sceneToLoad);
        }

        internal static List<T> All<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

        // Start runs once for each behaviour before its first FixedUpdate or Update.
        static void Send(string message)
        {
            foreach (var b in All<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            All<MonoBehaviour>().ForEach(b => Call(b, message));
        }

        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Physics()
        {
            var boxes = All<BoxCollider2D>();
            foreach (var body in All<Rigidbody2D>())
            {
                body.velocity += (new Vector2(0, -9.81f) + body.force / body.mass) * Time.fixedDeltaTime;
                body.force = new Vector2(0, 0);
                Transform t = body.transform;
                t.position += new Vector3(body.velocity.x, body.velocity.y, 0) * Time.fixedDeltaTime;
                var own = body.GetComponent<BoxCollider2D>();
                // Pushed out of each solid box along the shallower side, losing that part of its velocity.
                foreach (var box in boxes)
                {
                    if (box == own || !box.enabled || box.isTrigger || !Overlap(own, box, out float dx, out float dy)) continue;
                    Vector3 p = t.position, d = p - box.transform.position;
                    if (dx < dy)
                    {
                        p.x += d.x < 0 ? -dx : dx;
                        body.velocity.x = 0;
                    }
                    else
                    {
                        p.y += d.y < 0 ? -dy : dy;
                        body.velocity.y = 0;
                    }
                    t.position = p;
                }
                foreach (var trigger in boxes.Where(b => b.isTrigger && b.enabled))
                {
                    // Only the trigger's behaviours get OnTriggerEnter2D, with the entering
                    // collider; Unity also sends it to the scripts on the other collider's object,
                    // and this stub sends no OnTriggerExit2D or collision messages.
                    if (!Overlap(own, trigger, out _, out _)) touching.Remove((trigger, own));
                    else if (touching.Add((trigger, own)))
                        trigger.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnTriggerEnter2D", own));
                }
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b, out float dx, out float dy)
        {
            Vector3 d = a.transform.position - b.transform.position;
            dx = (a.size.x + b.size.x) / 2 - Math.Abs(d.x);
            dy = (a.size.y + b.size.y) / 2 - Math.Abs(d.y);
            return dx > 0 && dy > 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The scene loads at the end of the frame.
        public static void LoadScene(string name) => Engine.sceneToLoad = name;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
