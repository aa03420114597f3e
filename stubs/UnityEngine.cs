// Stand-in for the Unity engine (UnityEngine): not the engine, a plain replacement that lets the
// scripts in src/ run in a console host. It holds one scene's objects, sends the messages Unity sends
// (Awake, Start, Update, Invoke'd methods, coroutines), steps frames on a clock, loads sprites from the
// Resources folder beside the program, plays audio into a log, and acts as the Android player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Clones the component's object with all its components and puts the copy in the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only components are accepted here: passing a GameObject fails the cast, whereas
            // Unity's Instantiate also clones GameObjects.
            GameObject copy = ((Component)(Object)original).gameObject.Clone(null);
            return (T)(Object)copy.components.First(c => c.GetType() == original.GetType());
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        /// <summary>As in Unity, typeof(RectTransform) among the types gives the object a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity.
            active = value;
            Engine.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && (o.transform.Path == name || o.transform.Path.EndsWith("/" + name)));
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.behaviours.Add(behaviour);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name + (parent == null ? "(Clone)" : ""), transform.GetType()) { tag = tag, layer = layer, active = active };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            // Components are shallow copies, so a field that points at the original's objects
            // still does; Unity's Instantiate instead repoints references inside the copied
            // hierarchy to the copies. localScale is not copied either, unlike Unity.
            foreach (Component component in components.Where(c => !(c is Transform)))
                copy.Attach(component.Copy());
            foreach (Transform child in transform.children)
                child.gameObject.Clone(copy.transform);
            Engine.Wake();
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            Component copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour behaviour)
                behaviour.awake = behaviour.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        /// <summary>Unity's log, not the screen: it goes to standard error.</summary>
        public static void print(object message)
        {
            Console.Error.WriteLine(message);
        }

        public void Invoke(string methodName, float time)
        {
            // A method name the script lacks is dropped without notice, where Unity logs an error.
            StartCoroutine(InvokeLater(methodName, time));
        }

        /// <summary>How many times each method's pending invokes were cancelled.</summary>
        private readonly Dictionary<string, int> cancels = new Dictionary<string, int>();

        public void CancelInvoke(string methodName)
        {
            cancels[methodName] = cancels.GetValueOrDefault(methodName) + 1;
        }

        private IEnumerator InvokeLater(string methodName, float time)
        {
            int cancelled = cancels.GetValueOrDefault(methodName);
            yield return new WaitForSeconds(time);
            if (cancels.GetValueOrDefault(methodName) == cancelled)
                Engine.Send(this, methodName);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Adds the parent's position only, with no parent scale or rotation, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        internal string Path
        {
            get { return parent == null ? gameObject.name : parent.Path + "/" + gameObject.name; }
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.gameObject.name == part);
            }
            return found;
        }

        /// <summary>Keeps the world position, as Unity's default does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>The player loop: what the host calls to run the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(MonoBehaviour owner, IEnumerator body, float wait)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;

        /// <summary>What was heard since the host last cleared it: sounds, music and calls to the Android host.</summary>
        public static readonly List<string> log = new List<string>();

        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>One frame: scene load, Start, physics and collisions, Update, coroutines, tweens.</summary>
        public static void Frame(float seconds)
        {
            SceneManagement.SceneManager.Apply();
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // Physics runs once per frame on the frame's scaled time, not in fixed 0.02 s steps as
            // in Unity.
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
                Send(behaviour, "Update");
            for (int i = 0; i < routines.Count; i++)
            {
                var routine = routines[i];
                routine.wait -= Time.deltaTime;
                routines[i] = routine;
                // A coroutine stops only when its object is destroyed. In Unity, deactivating the
                // object also stops it.
                if (routine.owner.gameObject.destroyed || routine.wait <= 0 && !Next(i))
                    routines.RemoveAt(i--);
            }
            DG.Tweening.Tween.Advance();
            Input.EndFrame();
        }

        /// <summary>Checked as the list is walked, so a behaviour that an earlier one hides this frame is skipped.</summary>
        private static IEnumerable<MonoBehaviour> Live()
        {
            return behaviours.ToArray().Where(b => !b.gameObject.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        /// <summary>Awake, in creation order, for each behaviour whose object is now active (not while a scene loads).</summary>
        internal static void Wake()
        {
            for (int i = 0; !loading && i < behaviours.Count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (!behaviour.awake && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awake = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        internal static void Clear()
        {
            // No OnDestroy is sent, unlike Unity on a scene unload.
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            behaviours.Clear();
            Physics.contacts.Clear();
        }

        /// <summary>Calls the message's method if the component has one, private ones too.</summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            var key = (component.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An IEnumerator that Start returns is dropped here, where Unity would run it as a
            // coroutine. A message method whose parameter count differs from args throws, whereas
            // Unity also accepts OnCollisionEnter with no parameter.
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            routines.Add((owner, body, 0));
            if (!Next(routines.Count - 1))
                routines.RemoveAt(routines.Count - 1);
        }

        private static bool Next(int index)
        {
            var routine = routines[index];
            if (!routine.body.MoveNext())
                return false;
            routine.wait = routine.body.Current is WaitForSeconds w ? w.seconds : 0;
            routines[index] = routine;
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        internal static float unscaledDeltaTime;
    }

    /// <summary>The mouse, fed by the host; button 0 only.</summary>
    public static class Input
    {
        private static bool held, wasHeld;
        private static float movedX;

        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            movedX += position.x - mousePosition.x;
            mousePosition = position;
            held = pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && held && !wasHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !held && wasHeld;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        /// <summary>"Mouse X" is this frame's horizontal movement times Unity's default sensitivity of 0.1.</summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? movedX * 0.1f : 0;
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            movedX = 0;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 800 × 480 in this stub; Unity reports the real window size.
            get { return 800; }
        }

        public static int height
        {
            get { return 480; }
        }
    }

    /// <summary>An orthographic camera; orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Behaviour
    {
        private const float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2 * orthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z + c.z);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            // Prints only x and y, with one decimal in the current culture, while Unity's Vector3
            // also prints z.
            return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ")";
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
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

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color yellow
        {
            get { return new Color(1, 0.92f, 0.016f, 1); }
        }

        public static Color red
        {
            get { return new Color(1, 0, 0, 1); }
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>max is exclusive.</summary>
        public static int Range(int min, int max)
        {
            return min < max ? random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned, while Unity's float Range
            // includes max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays into the engine's log, for the host's screen print.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            // Only logs the name; no sound is played.
            Engine.log.Add("music " + clip.name);
        }

        public void Stop()
        {
            Engine.log.Add("music stopped");
        }

        public void PlayOneShot(AudioClip sound)
        {
            Engine.log.Add("sound " + sound.name);
        }
    }

    /// <summary>Sprites from the Resources folder beside the program: a file is one sprite named after it, a folder all its files.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string full = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return (Directory.Exists(full) ? Directory.GetFiles(full) : Files(full)).OrderBy(f => f, StringComparer.Ordinal).Select(Asset<T>).ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Files(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path)).Select(Asset<T>).FirstOrDefault();
        }

        private static T Asset<T>(string file) where T : Object
        {
            if (!loaded.TryGetValue(file, out Sprite sprite))
                loaded[file] = sprite = new Sprite { name = System.IO.Path.GetFileNameWithoutExtension(file) };
            // Every file becomes a Sprite whatever T is, so any other T throws here, while Unity
            // loads assets of type T.
            return (T)(Object)sprite;
        }

        private static string[] Files(string full)
        {
            string folder = System.IO.Path.GetDirectoryName(full);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, System.IO.Path.GetFileName(full) + ".*") : new string[0];
        }
    }

    public enum RuntimePlatform
    {
        Android
    }

    /// <summary>The stand-in is the Android player.</summary>
    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android in this stub.
            get { return RuntimePlatform.Android; }
        }
    }

    /// <summary>The host activity: it records each call in the engine's log and never answers.</summary>
    public class AndroidJavaObject
    {
        internal AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            // Only logs the call; no Java method runs.
            Engine.log.Add("host " + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
                throw new InvalidOperationException("no static field " + fieldName + " in " + className);
            return (T)(object)new AndroidJavaObject();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build's scene list, which the host registers.</summary>
        public static readonly List<Action> scenes = new List<Action>();
        private static int pending = -1;

        /// <summary>As in Unity, the load happens at the next frame; statics stay.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        internal static void Apply()
        {
            if (pending < 0)
                return;
            Engine.Clear();
            Engine.loading = true;
            scenes[pending]();
            Engine.loading = false;
            pending = -1;
            Engine.Wake();
        }
    }
}
