/*
 * Stand-in for the Unity engine's services, not the engine itself: time, input, PlayerPrefs in
 * a file, the log, physics bodies that fall and move, meshes, sound and the Android bridge (the
 * device is not there: each Java call is logged).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time;
    }

    public enum KeyCode { None, Space, Escape, A, S, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static bool clicked;

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && clicked;

        /// <summary>The key is down (and held) for the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }

        /// <summary>Mouse button 0 goes down at screen x for the next frame.</summary>
        public static void Click(float x)
        {
            clicked = true;
            mousePosition = new Vector3(x, 0, 0);
        }

        internal static void Clear()
        {
            keys.Clear();
            clicked = false;
        }
    }

    public static class Screen
    {
        public static int width = 800;
    }

    /// <summary>Integers kept in a text file of key=value lines, written on each change.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload() { values = null; }
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class Logger
    {
        public void Log(string tag, object message) { Console.WriteLine(tag + ": " + message); }
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;

        /// <summary>Ends the frame loop; the scripts get OnApplicationQuit, then OnDestroy.</summary>
        public static void Quit()
        {
            if (!isPlaying) { return; }
            isPlaying = false;
            Host.Broadcast("OnApplicationQuit");
            Host.Broadcast("OnDestroy");
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;

        /// <summary>A force of one fixed step (0.02 s) on a mass of 1.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) { velocity = velocity + force * 0.02f; }
        }

        internal void Step(float dt)
        {
            if (isKinematic) { return; }
            velocity = velocity + new Vector3(0, -9.81f, 0) * dt;
            transform.position = transform.position + velocity * dt;
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public Transform transform { get; }

        public Collision(Transform transform) { this.transform = transform; }
    }

    public class PolygonCollider2D : Component
    {
        public Vector2[] points = new Vector2[0];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void MarkDynamic() { }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        /// <summary>Stand-in only: the clip of the last PlayOneShot, for the start to print.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
    }

    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("[Android] new " + className + "(" + string.Join(", ", args) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Java calls a method of the interface: the C# method of that name runs.</summary>
        public virtual object Invoke(string methodName, object[] args) =>
            GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, args);
    }
}
