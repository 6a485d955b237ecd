// A stand-in for the Unity engine that runs the scripts frame by frame: it holds the members the
// scripts call and the few that the host needs to build a scene and feed it input. It draws
// nothing, plays no sound and simulates no physics.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        // A zero vector stays zero.
        public Vector3 normalized
        {
            get
            {
                float length = (float)System.Math.Sqrt(x * x + y * y + z * z);
                return length == 0f ? this : this * (1f / length);
            }
        }

        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    // Keeps the angles it was made from; no rotation maths.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)System.Math.Sin(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // min included, max left out; where min is larger, the result lies above max up to min.
        public static int Range(int min, int max) => min <= max ? random.Next(min, max) : random.Next(max + 1, min + 1);

        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * (random.Next(0, 16777217) / 16777216f);
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
    }

    // Axes and keys are set by the host; a key is down for one frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> keys = new HashSet<string>();

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetKeyDown(string name) => keys.Contains(name);
        public static bool anyKeyDown => keys.Count > 0;
    }

    public class Object
    {
        public string name;

        // A copy with copies of the components; a field that points at the original object points
        // at the copy.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (var c in original.components.Skip(1)) copy.AddComponent(c.GetType());
            for (int i = 0; i < original.components.Count; i++)
            {
                for (var t = original.components[i].GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(original.components[i]);
                        f.SetValue(copy.components[i], value == original ? copy : value);
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.objects.Remove(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // A new object is part of the running scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Component AddComponent(System.Type type)
        {
            var component = (Component)System.Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation;

        // Along the world axes.
        public void Translate(Vector3 translation) => position = position + translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    // No gravity, and bodies are not moved by their velocity.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force) => velocity = velocity + force * (Time.fixedDeltaTime / mass);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<(string methodName, float due, float repeatRate)> invokes = new List<(string, float, float)>();

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invokes.Clear();
    }

    // The engine's loop: Step() runs one frame of the running scene.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Contact> contacts = new List<Contact>();
        static int frames;

        class Contact
        {
            public GameObject a, b;
            public int state; // 0 new, 1 touching, 2 parted
        }

        // From the next frame a and b touch, or no longer do.
        public static void Touch(GameObject a, GameObject b) => contacts.Add(new Contact { a = a, b = b });

        public static void Part(GameObject a, GameObject b)
        {
            foreach (var c in contacts)
            {
                if (c.a == a && c.b == b || c.a == b && c.b == a) c.state = 2;
            }
        }

        // Empties the scene before another is loaded.
        public static void Clear()
        {
            objects.Clear();
            contacts.Clear();
        }

        public static void Step()
        {
            Time.time = ++frames * Time.deltaTime;
            var fresh = Scripts().Where(s => !s.started).ToArray();
            foreach (var s in fresh) Send(s, "Awake");
            foreach (var s in fresh)
            {
                s.started = true;
                Send(s, "Start");
            }
            foreach (var s in Scripts()) Send(s, "FixedUpdate");
            foreach (var c in contacts.ToArray())
            {
                var colliderA = c.a.GetComponent<Collider>();
                var colliderB = c.b.GetComponent<Collider>();
                if (colliderA == null || colliderB == null) continue;
                bool trigger = colliderA.isTrigger || colliderB.isTrigger;
                string message = (trigger ? "OnTrigger" : "OnCollision") + new[] { "Enter", "Stay", "Exit" }[c.state];
                foreach (var s in c.a.GetComponents<MonoBehaviour>()) Send(s, message, trigger ? (object)colliderB : new Collision { gameObject = c.b });
                foreach (var s in c.b.GetComponents<MonoBehaviour>()) Send(s, message, trigger ? (object)colliderA : new Collision { gameObject = c.a });
                if (c.state == 2) contacts.Remove(c);
                else c.state = 1;
            }
            foreach (var s in Scripts()) Send(s, "Update");
            foreach (var s in Scripts())
            {
                // A hair of slack, so that float rounding does not make a due invoke a frame late.
                foreach (var i in s.invokes.Where(i => i.due <= Time.time + 0.0001f).ToArray())
                {
                    s.invokes.Remove(i);
                    if (i.repeatRate > 0f) s.invokes.Add((i.methodName, i.due + i.repeatRate, i.repeatRate));
                    Send(s, i.methodName);
                }
            }
            Input.keys.Clear();
        }

        static MonoBehaviour[] Scripts() => objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();

        // Calls a message by name, private methods too, and skips a script that has none.
        static void Send(MonoBehaviour script, string message, params object[] args) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }

    // onClick is wired by the host, as the editor does.
    public class Button : Component
    {
        public System.Action onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    // The running scene is swapped for the requested one at the end of the frame, by the host.
    public static class SceneManager
    {
        public static string[] buildList;
        public static string requested;

        public static void LoadScene(int sceneBuildIndex) => requested = buildList[sceneBuildIndex];
        public static void LoadScene(string sceneName) => requested = sceneName;
    }
}
