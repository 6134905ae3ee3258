// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.UI): no
// engine, renderer, physics or phone here. It holds what src/ calls; the host builds the scene and
// calls Engine.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Left at its default of all zeros in this stub, unlike Unity, where identity is (0, 0, 0,
        /// 1).
        /// </summary>
        public static Quaternion identity;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) => (this.r, this.g, this.b) = (r, g, b);
        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
    }

#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        static Object Alive(Object o) => (o as GameObject ?? (o as Component)?.gameObject)?.destroyed == true ? null : o;
        /// <summary>
        /// Sets the flag at once, so the object compares equal to null straight away; Unity waits
        /// until the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj) => obj.destroyed = true;
        public static void DontDestroyOnLoad(Component target) => target.gameObject.kept = true;
        /// <summary>
        /// Inactive objects are searched too here, while Unity's FindObjectOfType skips them by
        /// default.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Component => Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Unlike Unity, the copy's scripts are not woken during Instantiate: their Awake and Start
        /// wait for the next Engine.Frame.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                copy.components.Add(c.CopyTo(copy));
            return copy;
        }
    }

    // A prefab is made with inScene false: the host keeps it out of the scene.
    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true, kept, destroyed;
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
                Engine.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        internal void Send(string message, object arg)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
                m.Send(message, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject obj)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = obj;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public void Translate(Vector3 translation) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // Yielded values are ignored, so each yield resumes after Update on the next frame,
            // and a WaitForEndOfFrame does not resume at the end of the current frame as in Unity.
            if (routine.MoveNext())
                Engine.coroutines.Add((this, routine));
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        // Messages are the scripts' own methods, private ones too, found by name.
        internal void Send(string message, object arg = null)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<GameObject> Live() => objects.Where(o => o.activeSelf && !o.destroyed).ToList();
        static List<MonoBehaviour> Scripts() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // Unity's order: new scripts wake and start, physics moves and collides, then Update,
        // the scene load, coroutines and due Invokes; destroyed objects leave last.
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            List<MonoBehaviour> fresh = Scripts().Where(m => !m.started).ToList();
            fresh.ForEach(m => m.Send("Awake"));
            foreach (MonoBehaviour m in fresh.Where(m => !m.gameObject.destroyed))
            {
                m.started = true;
                m.Send("Start");
            }
            foreach (Rigidbody2D rb in Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
                rb.transform.position += (Vector3)rb.velocity * Time.deltaTime;
            Collide();
            Scripts().ForEach(m => m.Send("Update"));
            SceneManager.Step();
            foreach (var c in coroutines.ToList())
                if (c.owner.gameObject.destroyed || !c.routine.MoveNext())
                    coroutines.Remove(c);
            foreach (var i in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(i);
                i.owner.Send(i.method);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>
        /// Any two overlapping boxes get enter messages here, even with no Rigidbody2D, which Unity
        /// needs on at least one of them. No stay or exit messages are sent.
        /// </summary>
        static void Collide()
        {
            List<BoxCollider2D> boxes = Live().Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (boxes[i].Overlaps(boxes[j]))
                        now.Add((boxes[i], boxes[j]));
            foreach (var (a, b) in now.Except(touching))
            {
                Hit(a, b);
                Hit(b, a);
            }
            touching = now;
        }

        static void Hit(BoxCollider2D self, BoxCollider2D other)
        {
            if (self.isTrigger || other.isTrigger)
                self.gameObject.Send("OnTriggerEnter2D", other);
            else
                self.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }

        // Empties the scene, kept objects too, for a fresh start; PlayerPrefs stay.
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            SceneManager.loading = null;
            Time.timeScale = 1;
            Input.acceleration = default;
            Input.touches.Clear();
            Input.keys.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 acceleration;
        public static List<Touch> touches = new List<Touch>();
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began }
    public enum KeyCode { Escape }
    public enum RuntimePlatform { Android }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        /// <summary>
        /// Does nothing, and values stay in memory for the run only, unlike Unity, which writes
        /// them to disk.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() => values.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 in this stub, where Unity reports the real screen width.
        /// </summary>
        public static int width = 1080, sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static List<string> openedURLs = new List<string>();
        public static bool quit;
        /// <summary>
        /// Only recorded here; Unity opens the address.
        /// </summary>
        public static void OpenURL(string url) => openedURLs.Add(url);
        public static void Quit() => quit = true;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone, allowSceneActivation;
        internal string scene;
    }

    // Unity's bridge to Java. There is no Android here: each call is recorded as
    // "class.method(arguments)" in calls, and a call that returns an object returns one.
    public class AndroidJavaObject
    {
        public static List<string> calls = new List<string>();
        public string className;
        public AndroidJavaObject(string className) => this.className = className;
        public override string ToString() => className;
        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return (T)(object)new AndroidJavaObject(className);
        }

        public T GetStatic<T>(string fieldName)
        {
            string name = className + "." + fieldName;
            return (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static AsyncOperation loading;

        public static AsyncOperation LoadSceneAsync(string sceneName) => loading = new AsyncOperation { scene = sceneName };

        /// <summary>
        /// Builds the new scene at once here, while Unity completes a LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.objects.ForEach(o => o.destroyed |= !o.kept);
            Engine.objects.RemoveAll(o => o.destroyed);
            builders[sceneName]();
        }

        // Once a frame: progress climbs and holds at 0.9 until activation is allowed.
        internal static void Step()
        {
            if (loading == null)
                return;
            if (loading.allowSceneActivation && loading.progress == 0.9f)
            {
                LoadScene(loading.scene);
                loading.progress = 1;
                loading.isDone = true;
                loading = null;
            }
            else
                loading.progress = Math.Min(loading.progress + 0.25f, 0.9f);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
        public Sprite sprite;
    }

    public class Button : Component
    {
        public Image image;
    }

    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }
}
