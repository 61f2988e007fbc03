// Stand-in for the Unity engine (UnityEngine): a plain replacement holding only what the game's
// scripts, SlingShot, the example and the tests call. It renders nothing, plays no sound and solves
// no physics. Engine.RunFrame is the one call that is not Unity's: the host runs a frame with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<KeyValuePair<Object, float>> destroyLater = new List<KeyValuePair<Object, float>>();
        internal bool destroyed;
        public string name;

        // A destroyed object reads as null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            clone.SetActive(source.activeSelf);
            clone.components.Clear();
            foreach (Component c in source.components)
            {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                MonoBehaviour behaviour = copy as MonoBehaviour;
                if (behaviour != null)
                {
                    // Unity runs Awake on an active clone inside Instantiate; here the clone's
                    // Awake and Start wait for the next Engine.RunFrame.
                    behaviour.awoken = false;
                    behaviour.started = false;
                }
                clone.components.Add(copy);
            }
            clone.transform = (Transform)clone.components[0];
            return component != null ? clone.components[source.components.IndexOf(component)] : clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            // Unity delays Destroy until the end of the frame; this stub removes the object and
            // its components at once and calls OnDestroy right away.
            List<Component> gone = gameObject != null ? gameObject.components.ToList() : new List<Component> { (Component)obj };
            if (gameObject != null)
            {
                GameObject.all.Remove(gameObject);
            }
            obj.destroyed = true;
            foreach (Component c in gone)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                MonoBehaviour behaviour = c as MonoBehaviour;
                if (behaviour != null && behaviour.awoken)
                {
                    behaviour.Call("OnDestroy", null);
                }
            }
        }

        public static void Destroy(Object obj, float delay)
        {
            destroyLater.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> due in destroyLater.Where(d => d.Value <= Time.time).ToList())
            {
                destroyLater.Remove(due);
                Destroy(due.Key);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            (component != null ? component.gameObject : (GameObject)target).keptOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; internal set; }
        public bool activeSelf { get; private set; } = true;
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake inside AddComponent on an active object; here Awake waits for the
            // next Engine.RunFrame.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Calls the method, private or public, on each behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour has is silently ignored here; Unity's default SendMessage
            // logs an error when nothing receives it.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.activeSelf && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag is accepted; Unity throws for a tag that its tag manager does not define.
            return all.Where(g => g.activeSelf && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal void Call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>The host's part of the engine: runs one frame as Unity does.</summary>
    public static class Engine
    {
        /// <summary>
        /// Runs one frame of <paramref name="step"/> seconds with the given touches and the keys pressed down in it.
        /// </summary>
        public static void RunFrame(float step, Touch[] touches = null, params KeyCode[] keysDown)
        {
            Input.touches = touches ?? new Touch[0];
            Input.keysDown = keysDown;
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour != null && !behaviour.awoken && behaviour.gameObject.activeSelf)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake", null);
                }
            }
            Send(null);
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Object.DestroyDue();
            foreach (GameObject gameObject in GameObject.all.Where(g => g.activeSelf).ToList())
            {
                Rigidbody2D body = gameObject.rigidbody2D;
                if (body != null && !body.isKinematic)
                {
                    // Bodies move in a straight line at their set velocity, with no gravity, drag
                    // or collision response, unlike Unity.
                    gameObject.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }
            Send("Update");
            PositionTween.UpdateAll();
            Send("LateUpdate");
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        // Starts each enabled behaviour that has not started, then sends it the message.
        private static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour == null || !behaviour.awoken || !behaviour.enabled || !behaviour.gameObject.activeSelf)
                {
                    continue;
                }
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start", null);
                }
                if (message != null && behaviour != null && behaviour.enabled && behaviour.gameObject.activeSelf)
                {
                    behaviour.Call(message, null);
                }
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool isOrthoGraphic = true;
        public float aspect = (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (point.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (point.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            return new Vector3(((point.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((point.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, point.z - c.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size; Unity reports the real screen or window size.
        /// </summary>
        public static readonly int width = 1280;
        public static readonly int height = 720;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode[] keysDown = new KeyCode[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "persistentDataPath");

        public static int loadedLevel { get; private set; }
        /// <summary>Set once the game has called Quit.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>A writable folder; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad; the host then builds the scene.</summary>
        public static void LoadLevel(int index)
        {
            foreach (GameObject gameObject in GameObject.all.Where(g => !g.keptOnLoad).ToList())
            {
                Object.Destroy(gameObject);
            }
            loadedLevel = index;
        }

        public static void Quit()
        {
            // Unity closes the player here; this stub only records the request, and play goes on.
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, whereas in Unity it turns false when the clip ends;
        /// nothing is heard, and PlayClipAtPoint does nothing.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 1;

        /// <summary>
        /// Emits nothing; in Unity this starts the particle system.
        /// </summary>
        public void Play() { }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour { }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class AsyncOperation { }
}
