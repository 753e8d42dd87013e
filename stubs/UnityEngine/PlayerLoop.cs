// Stand-in for the Unity engine: the frame loop, coroutines, messages, time, input, player prefs,
// application and scene loading. Only what src/ and host/ call, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double until;
            public bool realtime, done;
            public int frame;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(Object target, float time)> destroys = new List<(Object, float)>();
        internal static bool building;
        static int frameCount;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Runs one frame: Start, Update, coroutines, agents and animators, triggers, LateUpdate,
        // gizmos in edit mode, then the destroys that are due.
        public static void RunFrame()
        {
            SceneManagement.SceneManager.LoadPending();
            frameCount++;
            // Every frame lasts exactly 1/targetFrameRate seconds, or 1/30 when none is set, so 60
            // gives about 0.0167 at timeScale 1; Unity measures the real time that passed.
            Time.unscaledDeltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.enabled && !b.destroyed))
                Send(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                // A routine whose object is inactive only waits here and goes on once the object
                // is active again; Unity stops it when the object is deactivated.
                if (!r.done && !r.owner.destroyed && r.frame < frameCount && r.owner.gameObject.activeInHierarchy &&
                    (r.realtime ? Time.unscaledTime : Time.time) >= r.until - 1e-5)
                    Step(r);
            }
            routines.RemoveAll(r => r.done || r.owner.destroyed);
            if (Application.isPlaying)
            {
                Live<NavMeshAgent>().ForEach(a => a.Move());
                Live<Animator>().ForEach(a => a.Advance());
                List<Collider> colliders = Live<Collider>();
                // Triggers are found by sphere overlap with no Rigidbody needed. Only
                // OnTriggerStay goes out, every frame, and only to the trigger's object; Unity
                // also sends Enter and Exit and tells the other collider's object too.
                foreach (Collider trigger in colliders.Where(c => c.isTrigger))
                {
                    foreach (Collider other in colliders)
                    {
                        if (other.transform.root != trigger.transform.root &&
                            (other.transform.position - trigger.transform.position).magnitude < trigger.radius + other.radius)
                            trigger.gameObject.SendMessage("OnTriggerStay", other);
                    }
                }
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started))
                Send(b, "LateUpdate");
            if (!Application.isPlaying)
            {
                Gizmos.drawn.Clear();
                foreach (MonoBehaviour b in Live<MonoBehaviour>(true))
                    Send(b, "OnDrawGizmos");
            }
            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-5).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            Input.EndFrame();
        }

        // Enabled components of type T on active objects of the scene; in edit mode only the
        // behaviours marked [ExecuteInEditMode], unless allModes.
        public static List<T> Live<T>(bool allModes = false, Transform from = null)
        {
            var found = new List<T>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeSelf)
                    return;
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T item && !(c is Behaviour b && !b.enabled) && (allModes || !(c is MonoBehaviour) || RunsNow(c)))
                        found.Add(item);
                }
                t.children.ToList().ForEach(Walk);
            }
            if (from != null)
                Walk(from);
            else
                roots.ToList().ForEach(g => Walk(g.transform));
            return found;
        }

        static bool RunsNow(Component c) => Application.isPlaying || c.GetType().IsDefined(typeof(ExecuteInEditMode), true);
        internal static bool InScene(GameObject g) => roots.Contains(g.transform.root.gameObject);

        internal static void Enable(GameObject g)
        {
            if (InScene(g) && g.activeInHierarchy)
                Live<MonoBehaviour>(true, g.transform).ForEach(Wake);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (building || !RunsNow(b))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        // Calls a method found by name, private too, and returns its result; exceptions are printed
        // as the engine logs them, and the frame goes on.
        internal static object Send(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frameCount;
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                r.done = true;
                return;
            }
            // Any other yielded value, a nested IEnumerator included, only waits one frame here,
            // while Unity runs a yielded IEnumerator to its end first.
            r.realtime = r.body.Current is WaitForSecondsRealtime;
            r.until = r.body.Current switch
            {
                WaitForSeconds w => Time.time + w.seconds,
                WaitForSecondsRealtime w => Time.unscaledTime + w.seconds,
                _ => 0,
            };
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null)
                return;
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(c => c.destroyed = true);
                // No OnDisable or OnDestroy is sent to the ended behaviours, unlike Unity.
                g.transform.children.ToList().ForEach(t => DestroyNow(t.gameObject));
                if (g.transform.parent == null)
                    roots.Remove(g);
                else
                    g.transform.parent.children.Remove(g.transform);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
        }

        // Points the fields of a copy at the copies of the objects that its original referred to.
        internal static void Remap(object copy, Dictionary<object, object> map)
        {
            for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is Object o && map.TryGetValue(o, out object mapped))
                        f.SetValue(copy, mapped);
                    else if (v is Array a)
                    {
                        var items = (Array)a.Clone();
                        for (int i = 0; i < items.Length; i++)
                            if (items.GetValue(i) is Object item && map.TryGetValue(item, out object m))
                                items.SetValue(m, i);
                        f.SetValue(copy, items);
                    }
                    else if (v is IList list)
                    {
                        var items = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in list)
                            items.Add(item is Object io && map.TryGetValue(io, out object m) ? m : item);
                        f.SetValue(copy, items);
                    }
                    else if (v is IDictionary)
                        f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime, unscaledDeltaTime, unscaledTime;
        internal static float time;
    }

    public enum SystemLanguage { Belarusian, English, Russian, Ukrainian }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool isPlaying = true;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static event Action quitting;

        /// <summary>
        /// This only raises quitting and the frame loop goes on, whereas a built Unity player ends
        /// the application.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public enum KeyCode { DownArrow, Keypad0, R, S, Space, UpArrow, W, X }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    // Kept in memory, or in a file once UseFile names one.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        public static void UseFile(string path)
        {
            file = path;
            values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null)
                File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>
        /// Only memory is cleared: the file set by UseFile keeps its lines until the next SetInt
        /// rewrites it, while Unity's DeleteAll removes the stored keys.
        /// </summary>
        public static void DeleteAll() => values.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        public static void AddScene(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string name) => pending = name;

        // The load takes place at the start of the next frame: every object of the scene ends,
        // the builder makes the scene again, then its objects wake.
        internal static void LoadPending()
        {
            if (pending == null)
                return;
            PlayerLoop.roots.ToList().ForEach(PlayerLoop.DestroyNow);
            PlayerLoop.routines.Clear();
            PlayerLoop.destroys.Clear();
            active = pending;
            pending = null;
            PlayerLoop.building = true;
            builders[active]();
            PlayerLoop.building = false;
            PlayerLoop.roots.ToList().ForEach(PlayerLoop.Enable);
        }
    }
}
