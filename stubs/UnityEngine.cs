// Stand-in for the Unity engine, not Unity itself: one scene of game objects, the lifecycle
// (Awake, Start, FixedUpdate), coroutines on simulated time, and the math and component types
// that the game's scripts call. Engine is the host's side: it runs the fixed steps and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float fixedDeltaTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static int steps;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public float due; }

        public static float time => steps * fixedDeltaTime;

        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            steps = 0;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / fixedDeltaTime); n > 0; n--) Step();
        }

        public static void Step()
        {
            steps++;
            foreach (var b in Live()) if (!b.started && IsLive(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live()) if (IsLive(b)) Call(b, "FixedUpdate");
            foreach (var r in routines.ToArray()) if (routines.Contains(r) && r.due <= time + 1e-4f) Advance(r);
        }

        // Each behaviour is checked again when its turn comes, as an earlier call may have hidden it.
        static MonoBehaviour[] Live() =>
            objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).ToArray();

        static bool IsLive(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) =>
            Advance(new Routine { owner = owner, body = body });

        static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext() || !r.owner.gameObject.activeInHierarchy) return;
            // Any yielded value other than WaitForSeconds resumes the coroutine one fixed step
            // (0.02 s) later. Unity resumes after null on the next frame and honours its other
            // yield instructions.
            r.due = time + (r.body.Current is WaitForSeconds w ? w.seconds : fixedDeltaTime);
            routines.Add(r);
        }

        // Unity stops the coroutines of an object that is deactivated or destroyed.
        internal static void StopInactive() => routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);

        internal static void StopCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        // Awake runs once, when a component's object is first active in the hierarchy.
        internal static void Wake()
        {
            foreach (var g in objects.ToArray())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.awake && g.activeInHierarchy) { b.awake = true; Call(b, "Awake"); }
        }

        internal static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, args);
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Destruction takes effect at once and only for a GameObject, as the cast shows. Unity
        /// defers it to the end of the frame and can also destroy a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).destroyed = true;
            Engine.StopInactive();
        }

        /// <summary>
        /// Does nothing here, while in Unity it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, this calls no OnEnable or OnDisable on the object's behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(); else Engine.StopInactive();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>())
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // The host's part delivers contacts with it, as Unity's physics would.
        public void SendMessage(string methodName, object value)
        {
            // A method that no component has is skipped silently. Unity's SendMessage reports an
            // error when nothing receives the message.
            foreach (var c in components.ToArray()) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public AudioSource audio => GetComponent<AudioSource>();
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Vector3 up => rotation * new Vector3(0, 1, 0);

        // Setting it looks along the direction with no roll.
        public Vector3 forward
        {
            get => rotation * new Vector3(0, 0, 1);
            set
            {
                var f = value.normalized;
                rotation = Quaternion.Euler(Quaternion.Degrees(Math.Asin(-f.y)), Quaternion.Degrees(Math.Atan2(f.x, f.z)), 0);
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // Approximate, as Unity's is.
        public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => 0;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            double half = degrees * Math.PI / 360;
            var s = axis * (float)Math.Sin(half);
            return new Quaternion(s.x, s.y, s.z, (float)Math.Cos(half));
        }

        internal static float Degrees(double radians)
        {
            var d = (float)(radians * 180 / Math.PI);
            return d < 0 ? d + 360 : d;
        }

        // Each in 0-360; at x = ±90 the roll is taken as 0.
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0), f = this * new Vector3(0, 0, 1);
                if (Math.Abs(f.y) > 0.9999f)
                    return new Vector3(f.y < 0 ? 90 : 270, Degrees(Math.Atan2(-f.y * u.x, r.x)), 0);
                return new Vector3(Degrees(Math.Asin(-f.y)), Degrees(Math.Atan2(f.x, f.z)), Degrees(Math.Atan2(r.y, u.y)));
            }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity, angularVelocity;

        // Unit mass and inertia: the force's torque about the piece's position turns it.
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            // The whole force is added to velocity, and nothing here ever moves the transform by
            // velocity. Unity's default force mode changes velocity by the force times the fixed
            // step over the mass, and its physics moves the body.
            velocity += force;
            angularVelocity += Vector3.Cross(position - transform.position, force);
        }
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool castShadows, receiveShadows;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture2D : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log(gameObject.name + " plays " + clip.name);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static int loadedLevel;
        /// <summary>
        /// Only records the index and logs, whereas Unity loads the scene and destroys the current
        /// objects.
        /// </summary>
        public static void LoadLevel(int index) { loadedLevel = index; Debug.Log("Loading level " + index); }
        public static void OpenURL(string url) => Debug.Log("Opening URL " + url);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
