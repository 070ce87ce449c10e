// Plain stand-in for the Unity engine: the player loop, time, keys, scene loading and the inspector,
// with the calls the host (example/) drives them by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: one call of Step is one frame.</summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        internal static readonly HashSet<Object> doomed = new HashSet<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static int frame;

        /// <summary>Empties the scene, the keys and the clock.</summary>
        public static void Reset()
        {
            objects.Clear();
            fresh.Clear();
            doomed.Clear();
            routines.Clear();
            behaviours.Clear();
            frame = 0;
            Time.time = 0;
            Input.NextFrame();
            Input.NextFrame();
            SceneManager.next = null;
        }

        public static void Step()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            Input.NextFrame();

            if (fresh.Count > 0)
            {
                List<MonoBehaviour> woken = fresh.OrderBy(Order).ToList();
                fresh.Clear();
                behaviours = behaviours.Concat(woken).OrderBy(Order).ToList();
                woken.ForEach(b => Send(b, "Awake"));
                woken.ForEach(b => Send(b, "Start"));
            }

            Each("Update");
            foreach (Routine routine in routines.Where(r => r.frame <= frame).ToList())
            {
                Resume(routine);
            }
            Each("LateUpdate");

            foreach (Object target in doomed)
            {
                Kill(target);
            }
            doomed.Clear();
            if (SceneManager.next != null)
            {
                objects.Where(g => !g.kept).ToList().ForEach(Kill);
                SceneManager.Load();
            }
            behaviours.RemoveAll(b => !b);
            routines.RemoveAll(r => !r.owner);
        }

        /// <summary>Calls a message method such as Update, private or on a base class, if the type has one.</summary>
        internal static void Send(Object target, string message)
        {
            (Type, string) key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = OnTypeOrBase(key.Item1, type => type.GetMethod(message, Members, Type.EmptyTypes));
                messages[key] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static FieldInfo Field(Type type, string name)
        {
            return OnTypeOrBase(type, declaring => declaring.GetField(name, Members));
        }

        /// <summary>The first member found on the type itself or, failing that, on its nearest base type.</summary>
        static T OnTypeOrBase<T>(Type type, Func<Type, T> find) where T : class
        {
            for (; type != null; type = type.BaseType)
            {
                T member = find(type);
                if (member != null)
                {
                    return member;
                }
            }
            return null;
        }

        /// <summary>WaitForSeconds resumes after that much game time, any other yield on the next frame.</summary>
        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.owner || !routine.body.MoveNext())
            {
                return;
            }
            float seconds = routine.body.Current is WaitForSeconds wait ? wait.seconds : 0;
            routine.frame = frame + Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 0.001));
            routines.Add(routine);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && behaviour.gameObject.activeSelf)
                {
                    Send(behaviour, message);
                }
            }
        }

        static int Order(MonoBehaviour behaviour)
        {
            return behaviour.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
        }

        static void Kill(Object target)
        {
            target.destroyed = true;
            if (target is GameObject gameObject)
            {
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
        }
    }

    /// <summary>Sets serialized fields by name, as the editor does, then runs OnValidate.</summary>
    public static class Inspector
    {
        public static T Set<T>(T target, params (string field, object value)[] values) where T : Object
        {
            foreach ((string field, object value) in values)
            {
                FieldInfo info = Engine.Field(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
                info.SetValue(target, value);
            }
            Engine.Send(target, "OnValidate");
            return target;
        }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public enum KeyCode
    {
        W, A, S, D, E, R,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Slash, Period, Comma, Return
    }

    /// <summary>A key the host presses or releases is down or up for exactly the next frame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void Release(KeyCode key)
        {
            released.Add(key);
        }

        internal static void NextFrame()
        {
            (down, pressed) = (pressed, down);
            (up, released) = (released, up);
            pressed.Clear();
            released.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string next;

        public static string activeScene { get; private set; }

        /// <summary>The host registers the code that builds a scene under its name.</summary>
        public static void AddScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>The scene loads at the end of the frame; every object not kept goes first.</summary>
        public static void LoadScene(string sceneName)
        {
            next = sceneName;
        }

        internal static void Load()
        {
            activeScene = next;
            next = null;
            builders[activeScene]();
        }
    }
}
