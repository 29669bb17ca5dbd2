// Stand-in for the Unity engine: what the game's scripts and the console host in example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new();
        static List<(IEnumerator routine, float at)> coroutines = new();

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            Time.time = 0;
            Application.hasQuit = false;
        }

        // One frame: Start once per script, the host's physics, Update, then the coroutines due.
        public static void Frame(float deltaTime, Action physics)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            List<MonoBehaviour> scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour s in scripts.Where(s => s.enabled && !s.started))
            {
                s.started = true;
                Call(s, "Start");
            }
            physics();
            foreach (MonoBehaviour s in scripts)
            {
                if (s.enabled)
                {
                    Call(s, "Update");
                }
            }
            foreach (var c in coroutines.ToArray())
            {
                if (Time.time >= c.at)
                {
                    coroutines.Remove(c);
                    Resume(c.routine);
                }
            }
        }

        internal static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Every yielded value is cast to WaitForSeconds, so a coroutine that yields null
                // or anything else throws here, unlike Unity, which also accepts null and other
                // yield instructions.
                coroutines.Add((routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
            }
        }
    }

    public class GameObject
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new();

        public GameObject()
        {
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// An undefined tag just gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g.tag == tag).ToArray();

        /// <summary>
        /// A message that no script receives passes silently here, unlike Unity, whose default
        /// options log an error.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (MonoBehaviour s in components.OfType<MonoBehaviour>())
            {
                Engine.Call(s, method, value);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        Transform parentTransform;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set { Vector3 p = position; parentTransform = value; position = p; }
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 zero => default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        // The fraction t of the gap from a to b, not clamped: above 1 it overshoots.
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }

    public static class Mathf { public static float Abs(float f) => Math.Abs(f); }

    public record struct Color(float r, float g, float b)
    {
        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Time { public static float deltaTime, time; }

    public static class Input
    {
        // Set by the host.
        public static Dictionary<string, float> axes = new();
        public static HashSet<string> held = new();
        static HashSet<string> last = new(), down = new();

        /// <summary>
        /// An axis never set reads as 0 here, unlike Unity, which throws for an axis not set up in
        /// its input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);

        // A button held now and not in the last frame is down for this frame only.
        internal static void NextFrame()
        {
            down = held.Except(last).ToHashSet();
            last = held.ToHashSet();
        }
    }

    public static class Application
    {
        public static bool hasQuit;
        /// <summary>
        /// Unlike Unity, which closes the player, Quit here only sets the flag that the host loops
        /// check.
        /// </summary>
        public static void Quit() => hasQuit = true;
    }

    public static class Debug { public static void Log(object message) => Console.Error.WriteLine(message); }

    public class SpriteRenderer : Behaviour
    {
        public Color color;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D { }

    public class Collision2D { public Transform transform; }

    public class Camera : Behaviour { public float orthographicSize; }

    public class AudioClip { public float length; }

    // A clip counts as playing for its length in game time.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float end;
        public bool isPlaying => Time.time < end;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip c) => end = Math.Max(end, Time.time + c.length);
        public void Stop() => end = 0;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { }
}
