/*
 * Stand-in for the Unity engine's player loop, not the engine itself: it wakes and starts the
 * scene's scripts, runs a frame (50 a second, scaled by Time.timeScale: FixedUpdate, one physics
 * step, Update, the coroutines) and sends messages, finding each script's private methods by
 * name as Unity does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool loaded;
        private static int frameCount;

        /// <summary>Unloads the scene: its objects count as destroyed, and time, input and PlayerPrefs start afresh.</summary>
        public static void Clear()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            loaded = false;
            Time.time = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.Reload();
            Application.isPlaying = true;
        }

        /// <summary>Loads the scene built so far: Awake, then Start, on every active script.</summary>
        public static void Load()
        {
            loaded = true;
            Wake();
            StartScripts();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            StartScripts();
            if (Time.deltaTime > 0)
            {
                Broadcast("FixedUpdate");
                foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) { body.Step(Time.deltaTime); }
            }
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy) { c.stopped = true; }
                if (!c.stopped && c.frame < frameCount && Time.time >= c.until) { Step(c); }
            }
            coroutines.RemoveAll(c => c.stopped);
            Input.Clear();
        }

        internal static IEnumerable<GameObject> Objects(bool includeInactive) =>
            objects.Where(o => includeInactive || o.activeInHierarchy).ToList();

        private static List<Component> Scripts() => Objects(false).SelectMany(o => o.components).ToList();

        /// <summary>Awake runs once on each script of an active object, as soon as the scene is loaded.</summary>
        internal static void Wake()
        {
            if (!loaded) { return; }
            foreach (Component c in Scripts().Where(c => !c.awoken))
            {
                c.awoken = true;
                Send(c, "Awake");
            }
        }

        private static void StartScripts()
        {
            foreach (Component c in Scripts().Where(c => c.awoken && !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (Component c in Scripts().Where(c => c.started)) { Send(c, message); }
        }

        /// <summary>Runs the most derived method of that name and arity; false if there is none.</summary>
        internal static bool Send(Component target, string name, params object[] args)
        {
            MethodInfo method = Method(target.GetType(), name, args.Length);
            if (method == null) { return false; }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = args.Select((a, i) => a is string s && parameters[i].ParameterType != typeof(string) ? Convert(s, parameters[i].ParameterType) : a).ToArray();
            try
            {
                method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        private static object Convert(string text, Type type) =>
            type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

        private static MethodInfo Method(Type type, string name, int arity)
        {
            if (!methods.TryGetValue((type, name, arity), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arity);
                }
                methods[(type, name, arity)] = found;
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs a coroutine to its next yield; WaitForSeconds holds it for that much scaled time, anything else for a frame.</summary>
        private static void Step(Coroutine c)
        {
            try
            {
                c.stopped |= !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.stopped = true;
            }
            c.frame = frameCount;
            c.until = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }
}
