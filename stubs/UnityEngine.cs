// Stand-in for the Unity engine, which cannot run here: only the members the game's scripts call,
// plus the engine's part of running a scene (class Engine). No physics or rendering is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part of running a scene: Awake then Start on every component in creation order,
    /// then frames of 0.02 s (FixedUpdate, Update, coroutines). Message methods are found by name.
    /// </summary>
    public static class Engine
    {
        internal const float step = 0.02f;
        internal static float time;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;

            public bool Advance()
            {
                bool more = body.MoveNext();
                wait = body.Current is WaitForSeconds seconds ? seconds.seconds : 0;
                return more;
            }
        }

        public static void NewScene()
        {
            objects.Clear();
            routines.Clear();
            time = 0;
        }

        public static void Start()
        {
            Send("Awake", true);
            Send("Start", false);
        }

        /// <summary>
        /// Each frame calls FixedUpdate and Update once each and advances the clock by a fixed 0.02
        /// s. Unity's frame time varies, and it may run FixedUpdate zero or several times in one
        /// frame.
        /// </summary>
        public static void Frame()
        {
            Send("FixedUpdate", false);
            Send("Update", false);
            time += step;
            foreach (Routine routine in routines.ToArray())
            {
                bool alive = routine.owner != null && routine.owner.gameObject.activeSelf;
                if (!alive || ((routine.wait -= step) <= 0.0001f && !routine.Advance()))
                    routines.Remove(routine);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (routine.Advance())
                routines.Add(routine);
        }

        static void Send(string message, bool evenDisabled)
        {
            foreach (GameObject o in objects.ToArray())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
                    if (b != null && o.activeSelf && (evenDisabled || b.enabled))
                        Call(b, message);
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.GetParameters().Length == args.Length)
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Destruction takes effect at once here: the object leaves Find and the frame loop
        /// immediately. Unity defers Destroy to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject o)
            {
                Engine.objects.Remove(o);
                o.components.ForEach(c => c.destroyed = true);
            }
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        public bool activeSelf => active;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only flips the flag; no OnEnable or OnDisable message is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here; it waits for Engine.Start, and a component added after
            // Engine.Start never gets Awake or Start. Unity runs Awake inside AddComponent on an
            // active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A method is called only if it takes exactly one parameter, and a message nobody receives
        /// passes silently. Unity also calls a matching method that takes no parameters, and by
        /// default reports an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(b, methodName, value);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.active && o.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.active && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public bool CompareTag(string value) => gameObject.tag == value;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>Position and rotation in world space; Rotate and Translate work in the object's own space.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);
        // Objects here have no parents, so local and world positions are the same.
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 forward => rotation * Vector3.forward;
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Translate(Vector3 translation) => position = position + rotation * translation;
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
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    /// <summary>Euler angles in degrees, applied z, then x, then y, as the engine does.</summary>
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles => new Vector3(
            Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
            Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0, 1);
        /// <summary>
        /// Yellow here is (1, 1, 0, 1); Unity's Color.yellow is (1, 0.92, 0.016, 1).
        /// </summary>
        public static Color yellow => new Color(1, 1, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        public static float deltaTime => Engine.step;
        public static float fixedDeltaTime => Engine.step;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName) { }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity;
    }

    public class Collider : Component { }

    public enum WrapMode { Once, Loop }

    public class AnimationState
    {
        public float speed = 1;
        public WrapMode wrapMode = WrapMode.Loop;
    }

    /// <summary>Holds its clips' states and which clip plays; nothing is drawn.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        public void AddClip(string clipName) => states[clipName] = new AnimationState();
        public AnimationState this[string clipName] => states.GetValueOrDefault(clipName);
        public IEnumerator GetEnumerator() => states.Values.GetEnumerator();
        public bool IsPlaying(string clipName) => playing == clipName;

        public bool Play(string clipName)
        {
            if (states.ContainsKey(clipName))
                playing = clipName;
            return playing == clipName;
        }

        /// <summary>
        /// Switches at once, with none of the blend over time that Unity's CrossFade gives.
        /// </summary>
        public void CrossFade(string clipName) => Play(clipName);
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string parameter, bool value) => bools[parameter] = value;
        public bool GetBool(string parameter) => bools.GetValueOrDefault(parameter);
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays nothing aloud; it is playing for its clip's length after Play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        float started = float.NegativeInfinity;
        public void Play() => started = Engine.time;
        public bool isPlaying => clip != null && Engine.time - started < clip.length;
    }

    public class Sprite : Object { }

    /// <summary>Keeps the values in a small file in the working folder, so progress survives between runs.</summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour { }
}
