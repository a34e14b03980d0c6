// Stand-in for the Unity engine (not Unity itself): the player loop that the host program drives
// frame by frame, with time, touch input, resources, saved preferences, quitting and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: the scene, the prefabs, the touches and the frame step.
    /// </summary>
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static Touch[] touches = new Touch[0];
        internal static float clock;

        /// <summary>
        /// The folder that Resources.Load reads files from.
        /// </summary>
        public static string ResourcesFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        /// <summary>
        /// Destroys the scene left by an earlier start and opens the preferences file.
        /// </summary>
        public static void Reset(string playerPrefsFile)
        {
            foreach (GameObject go in scene.ToList())
            {
                Object.Destroy(go);
            }
            prefabs.Clear();
            invokes.Clear();
            touches = new Touch[0];
            clock = 0;
            Application.ClearQuitting();
            PlayerPrefs.Open(playerPrefsFile);
        }

        /// <summary>
        /// Takes the GameObject out of the scene and serves it from Resources.Load under its name.
        /// </summary>
        public static void AddPrefab(GameObject go)
        {
            scene.Remove(go);
            prefabs[go.name] = go;
        }

        public static void SetTouches(params Touch[] frameTouches)
        {
            touches = frameTouches;
        }

        /// <summary>
        /// One frame: Start once for new behaviours, then FixedUpdate and Update, then the invokes
        /// that fell due. Only behaviours of active GameObjects run.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            List<MonoBehaviour> behaviours = scene.Where(go => go.activeSelf)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (string method in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    Call(behaviour, method);
                }
            }
            List<Invocation> due = invokes.Where(i => i.due <= clock).ToList();
            invokes = invokes.Except(due).ToList();
            foreach (Invocation invocation in due)
            {
                Call(invocation.target, invocation.method);
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null || behaviour == null)
            {
                return;
            }
            try
            {
                info.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                // Like Unity, an exception in a script is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static int touchCount { get { return Engine.touches.Length; } }

        public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
            {
                quitting();
            }
        }

        internal static void ClearQuitting()
        {
            quitting = null;
        }
    }

    /// <summary>
    /// Saved preferences, written through to a text file of key=value lines.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return values[key];
        }

        public static int GetInt(string key)
        {
            return int.Parse(values[key]);
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab the host registered, else a file of that name in the resources folder as a TextAsset.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            string file = Directory.GetFiles(Engine.ResourcesFolder, path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
