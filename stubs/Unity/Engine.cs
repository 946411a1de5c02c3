// Stand-in for the Unity player loop. HOST SIDE: what the Unity editor and player do (scenes, frames, input, messages), used by example/ and tests/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public object Wait;
            public float Until;
            public int Frame;
        }

        class Call
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        // slack for float sums of frame times, when a wait or a timed call falls due
        const float Allowance = 0.0001f;

        static readonly List<GameObject> world = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Call> invokes = new List<Call>();
        static List<Routine> routines = new List<Routine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static string pendingScene;
        static List<GameObject> built;
        static readonly MethodInfo copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>False once Application.Quit() has ended the play.</summary>
        public static bool Playing { get; internal set; } = true;

        static int FrameCount { get; set; }

        /// <summary>Puts the world back to empty: no objects, scenes, timers, keys, prefs or network room.</summary>
        public static void Reset()
        {
            foreach (GameObject go in world.Where(g => g.transform.parent == null).ToList())
            {
                Destroy(go);
            }
            world.Clear();
            scenes.Clear();
            invokes.Clear();
            routines.Clear();
            loads.Clear();
            held.Clear();
            down.Clear();
            pendingScene = null;
            FrameCount = 0;
            Playing = true;
            Time.time = Time.deltaTime = Time.levelStart = 0;
            Time.timeScale = 1;
            Application.loadedLevelName = string.Empty;
            PlayerPrefs.values.Clear();
            QualitySettings.Reset();
            Screen.width = 640;
            Screen.height = 360;
            PhotonNetwork.Reset();
            AndroidInAppPurchaseManager.Reset();
            AndroidAdMobController.didComplete = null;
            AdBuddizManager.didClick = null;
            AdBuddizRewardedVideoManager.didComplete = null;
            AdBuddizRewardedVideoManager.didFail = null;
        }

        /// <summary>Registers the builder of a scene: it creates the scene's objects as the editor's scene file would hold them.</summary>
        public static void Scene(string name, Action builder) => scenes[name] = builder;

        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        /// <summary>Loads a scene now, as the player does at launch.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keep))
            {
                Destroy(go);
            }
            loads.Clear();
            Application.loadedLevelName = name;
            Time.levelStart = Time.time;
            built = new List<GameObject>();
            try
            {
                builder();
            }
            finally
            {
                List<GameObject> made = built;
                built = null;
                foreach (GameObject go in made)
                {
                    WakeOne(go, new List<Behaviour>());
                }
            }
        }

        /// <summary>Marks an object and its children as an asset (a prefab): not in the scene, cloned by Instantiate.</summary>
        public static GameObject Asset(GameObject go)
        {
            foreach (Transform t in go.transform.Descendants())
            {
                t.gameObject.asset = true;
                world.Remove(t.gameObject);
            }
            return go;
        }

        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        /// <summary>Plays frames of deltaTime seconds for the given game time.</summary>
        public static void Run(float seconds, float deltaTime = 0.05f)
        {
            for (float t = 0; t < seconds - Allowance && Playing; t += deltaTime)
            {
                Frame(deltaTime);
            }
        }

        /// <summary>Plays one frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame, scene switch.</summary>
        public static void Frame(float deltaTime = 0.05f)
        {
            if (!Playing)
            {
                return;
            }
            FrameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (AsyncOperation op in loads.ToList())
            {
                // Each load gains 0.25 a frame, so it finishes on its fourth frame whatever the
                // scene, and the scene switches at the end of that frame. In Unity the progress
                // follows the real load.
                op.progress = Math.Min(1f, op.progress + 0.25f);
                if (op.progress >= 1f && !op.isDone)
                {
                    op.isDone = true;
                    pendingScene = op.scene;
                }
            }
            foreach (Behaviour b in Behaviours().Where(b => !b.started))
            {
                if (Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Pass("Update");
            List<Call> due = invokes.Where(c => c.At <= Time.time + Allowance).OrderBy(c => c.At).ToList();
            invokes = invokes.Except(due).ToList();
            foreach (Call c in due)
            {
                Send(c.Owner, c.Method);
            }
            Resume(false);
            Pass("LateUpdate");
            Resume(true);
            if (pendingScene != null)
            {
                LoadScene(pendingScene);
            }
            down.Clear();
        }

        static void Pass(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.Owner.destroyed || !r.Owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                // Any other yielded value, a Coroutine or a nested IEnumerator included, just
                // waits one frame here, while Unity waits for that coroutine to finish.
                bool ready = r.Wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WaitForSeconds _ => !endOfFrame && Time.time >= r.Until - Allowance,
                    AsyncOperation op => !endOfFrame && op.isDone,
                    _ => !endOfFrame && r.Frame < FrameCount,
                };
                if (ready && !Step(r))
                {
                    routines.Remove(r);
                }
            }
        }

        static bool Step(Routine r)
        {
            r.Frame = FrameCount;
            if (!r.Body.MoveNext())
            {
                return false;
            }
            r.Wait = r.Body.Current;
            if (r.Wait is WaitForSeconds w)
            {
                r.Until = Time.time + w.seconds;
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { Owner = owner, Body = body };
            if (Step(r))
            {
                routines.Add(r);
            }
            return new Coroutine();
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add(new Call { Owner = owner, Method = method, At = Time.time + time });

        internal static void Register(GameObject go)
        {
            world.Add(go);
            built?.Add(go);
        }

        internal static List<GameObject> Live() => world.Where(g => !g.destroyed).ToList();

        static List<Behaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        static bool Runs(Behaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        internal static List<Behaviour> Running(GameObject go) => go.GetComponentsInChildren<Behaviour>().Where(Runs).ToList();

        internal static void Wake(GameObject go, List<Behaviour> before)
        {
            foreach (Transform t in go.transform.Descendants())
            {
                WakeOne(t.gameObject, before);
            }
        }

        static void WakeOne(GameObject go, List<Behaviour> before)
        {
            if (built != null || go.asset || go.destroyed)
            {
                return;
            }
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                    if (b.enabled)
                    {
                        Send(b, "OnEnable");
                    }
                }
                else if (b.enabled && !before.Contains(b))
                {
                    Send(b, "OnEnable");
                }
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message by name on a component, private ones included; true when it has one.</summary>
        internal static bool Send(Behaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (b.destroyed || m == null)
            {
                return false;
            }
            object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is IEnumerator e && b is MonoBehaviour mb)
            {
                StartCoroutine(mb, e);
            }
            return true;
        }

        /// <summary>
        /// Only OnApplicationQuit is sent here, and then frames stop. Unity goes on to disable and
        /// destroy every object, calling OnDisable and OnDestroy.
        /// </summary>
        internal static void Quit()
        {
            foreach (Behaviour b in Behaviours().Where(b => b.awoken))
            {
                Send(b, "OnApplicationQuit");
            }
            Playing = false;
        }

        /// <summary>
        /// Takes effect at once here: OnDisable and OnDestroy run and the object is marked
        /// destroyed during the call. Unity delays Destroy until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                foreach (Behaviour b in Running(go))
                {
                    Send(b, "OnDisable");
                }
                List<Transform> all = go.transform.Descendants().ToList();
                foreach (Behaviour b in all.SelectMany(t => t.gameObject.components).OfType<Behaviour>().Where(b => b.awoken).ToList())
                {
                    Send(b, "OnDestroy");
                }
                foreach (Transform t in all)
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                    world.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (Runs(b))
                    {
                        Send(b, "OnDisable");
                    }
                    Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>Clones an object with its children and components; references inside the clone point at the clones.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return (T)original.ShallowCopy();
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Object> parts = source.transform.Descendants().SelectMany(t => t.gameObject.components.Prepend<Object>(t.gameObject)).ToList();
            foreach (Object part in parts)
            {
                map[part] = part.ShallowCopy();
            }
            foreach (Object part in parts)
            {
                Fix(map[part], map);
            }
            GameObject root = (GameObject)map[source];
            root.transform.parentTransform = null;
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            foreach (object part in parts.Select(p => map[p]))
            {
                if (part is GameObject g)
                {
                    g.asset = g.keep = false;
                    Register(g);
                }
                else if (part is Behaviour b)
                {
                    b.awoken = b.started = false;
                }
            }
            Wake(root, new List<Behaviour>());
            return (T)map[original];
        }

        /// <summary>Gives a new component's empty public fields the values the Inspector gives them: "", empty arrays and lists, new serializable objects.</summary>
        internal static void Defaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(c) == null))
            {
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(c, string.Empty);
                }
                else if (t.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (!typeof(Object).IsAssignableFrom(t) && ((t.Attributes & TypeAttributes.Serializable) != 0 || t.IsGenericType) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    f.SetValue(c, Activator.CreateInstance(t));
                }
            }
        }

        static void Fix(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.FieldType.IsValueType)
                    {
                        f.SetValue(target, Remap(f.GetValue(target), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value is ValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            Type type = value.GetType();
            object copyOf = null;
            if (value is Array array)
            {
                Array a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Remap(a.GetValue(i), map), i);
                }
                copyOf = a;
            }
            else if (value is IList list && type.IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    l.Add(Remap(item, map));
                }
                copyOf = l;
            }
            else if (value is IDictionary dictionary)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dictionary)
                {
                    d[e.Key] = Remap(e.Value, map);
                }
                copyOf = d;
            }
            else if (!(value is Object) && (type.Attributes & TypeAttributes.Serializable) != 0 && !type.FullName.StartsWith("System"))
            {
                copyOf = copy.Invoke(value, null);
                map[value] = copyOf;
                Fix(copyOf, map);
            }
            return copyOf ?? value;
        }
    }
}
