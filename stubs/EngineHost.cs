// Stand-in for the Unity engine, not the engine: the player loop, scene loading and the host's entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's entry: register a scene builder by name, load a scene, run one frame, press a key.
    /// </summary>
    public static class EngineHost
    {
        const float fixedDeltaTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        static int frame;
        static float fixedTime;

        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        /// <summary>Drops every object of the current scene, builds the named one and wakes what it holds.</summary>
        public static void Load(string sceneName)
        {
            routines.ForEach(r => r.done = true);
            routines.Clear();
            objects = new List<GameObject>();
            building = true;
            try
            {
                builders[sceneName]();
            }
            finally
            {
                building = false;
            }
            objects.Where(o => o.transform.parent == null).ToList().ForEach(o => o.Awaken());
        }

        internal static void LoadAtEndOfFrame(string sceneName) => sceneToLoad = sceneName;

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>
        /// Each frame runs Start for newly active components, then FixedUpdate steps of 0.02 s to
        /// catch up, Update, due coroutines and LateUpdate, and finally any pending scene load.
        /// Unlike Unity, the host itself never calls OnEnable, OnDisable or OnDestroy.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            keysDown = pressed;
            pressed = new HashSet<KeyCode>();
            float now = Time.time + deltaTime;
            foreach (Component component in Live().Where(c => !c.started && c.gameObject.activeInHierarchy))
            {
                component.started = true;
                Call(component, "Start", null);
            }
            Time.deltaTime = fixedDeltaTime;
            while (fixedTime + fixedDeltaTime <= now)
            {
                fixedTime += fixedDeltaTime;
                Time.time = fixedTime;
                Each("FixedUpdate");
            }
            Time.time = now;
            Time.deltaTime = deltaTime;
            Each("Update");
            foreach (Coroutine routine in routines.ToList().Where(r => !r.done && r.frame < frame && now >= r.resumeAt))
            {
                Step(routine);
            }
            Each("LateUpdate");
            if (sceneToLoad != null)
            {
                string sceneName = sceneToLoad;
                sceneToLoad = null;
                Load(sceneName);
            }
        }

        internal static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        static void Each(string message)
        {
            foreach (Component component in Live().Where(c => c.started && c.gameObject.activeInHierarchy))
            {
                Call(component, message, null);
            }
        }

        /// <summary>Calls the component's method of that name, public or private, if it has one; an exception is logged, as the engine does.</summary>
        internal static bool Call(Component component, string name, object value)
        {
            (Type, string) key = (component.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = methods[key] = key.Item1.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine started = new Coroutine { owner = owner, routine = routine };
            routines.Add(started);
            Step(started);
            return started;
        }

        static void Step(Coroutine routine)
        {
            bool more = false;
            try
            {
                more = routine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            if (!more || routine.done)
            {
                routine.done = true;
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            // Only WaitForSeconds delays resumption, measured from the time it is yielded. Any
            // other yielded value, such as a nested coroutine, resumes on the next frame, where
            // Unity would wait for it to finish.
            routine.resumeAt = routine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void StopInactiveRoutines()
        {
            foreach (Coroutine routine in routines.Where(r => !r.owner.gameObject.activeInHierarchy).ToList())
            {
                routine.done = true;
                routines.Remove(routine);
            }
        }
    }
}
