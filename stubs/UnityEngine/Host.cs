// Stand-in only: plays the Unity host's part for the example and the tests. Builds scenes, runs frames
// (fixed steps with triggers, Update, Invoke timers, coroutines, LateUpdate, Destroy at frame end),
// loads the build's scenes and keeps the engine's bookkeeping. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation { public string method; public float at, rate; }
        class PendingDestroy { public Object obj; public float at; }

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> pending = new List<Component>();
        static List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        internal static bool building;
        internal static event Action<float> onFrame;
        internal static event Action onReset;
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1;
        internal static AsyncOperation pendingLoad;

        /// <summary>Exceptions thrown by scripts (Unity logs them and goes on).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        /// <summary>Every message given to Debug.Log, LogWarning and LogError.</summary>
        public static List<string> Log { get; } = new List<string>();
        /// <summary>The file PlayerPrefs.Save writes; Reset with it to start again from the saved values.</summary>
        public static string PrefsFile => PlayerPrefs.path;

        /// <summary>A fresh world: no objects, time at zero, empty PlayerPrefs, default input and settings.</summary>
        public static void Reset(string prefsPath = null)
        {
            foreach (var g in objects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); pending.Clear(); destroyQueue.Clear(); scenes.Clear();
            Errors.Clear(); Log.Clear();
            activeScene = -1; pendingLoad = null; fixedAccumulator = 0; building = false;
            Time.Reset(); Application.Reset(); Cursor.Reset(); Physics.Reset();
            PlayerPrefs.Reset(prefsPath);
            SceneManager.sceneLoaded = null;
            onReset?.Invoke();
        }

        /// <summary>The build's scene list: index i is the i-th name; build, when given, creates that scene's objects.</summary>
        public static void AddScene(string name, Action build = null) => scenes.Add((name, build));

        /// <summary>Builds a scene: objects created in build get Awake and OnEnable only once all are made.</summary>
        public static void Build(Action build)
        {
            if (activeScene < 0) activeScene = 0;
            building = true;
            try { build(); }
            finally { building = false; }
            var list = pending.ToList(); pending.Clear();
            foreach (var c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
        }

        /// <summary>Loads scene i of the build list now, as SceneManager.LoadScene does at the frame's end.</summary>
        public static void LoadScene(int index)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(g);
            activeScene = index;
            Build(scenes[index].build ?? (() => { }));
            SceneManager.sceneLoaded?.Invoke(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        }

        /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds, float step = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step) Frame(Math.Min(step, seconds - t));
        }

        /// <summary>One frame of the given real seconds.</summary>
        public static void Frame(float seconds = 0.02f)
        {
            Time.BeginFrame(seconds);
            StartPending();
            fixedAccumulator += Time.deltaTime;
            float dt = Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Running()) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            StartPending();
            foreach (var b in Running()) Call(b, "Update");
            foreach (var m in AllComponents().OfType<MonoBehaviour>().ToList()) RunInvokes(m);
            foreach (var c in AllComponents().OfType<MonoBehaviour>().SelectMany(m => m.coroutines).ToList())
                if (!c.done && Ready(c)) Step(c);
            onFrame?.Invoke(dt);
            foreach (var c in AllComponents().ToList()) if (!c.destroyed && c.gameObject.activeInHierarchy) c.EngineUpdate(dt);
            foreach (var b in Running()) Call(b, "LateUpdate");
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                var op = pendingLoad; pendingLoad = null;
                LoadScene(op.sceneIndex);
                op.Finish();
            }
        }

        internal static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed).ToList();
        internal static IEnumerable<Component> AllComponents() => objects.SelectMany(g => g.components).Where(c => !c.destroyed);
        static List<MonoBehaviour> Running() =>
            AllComponents().OfType<MonoBehaviour>().Where(b => b.started && b.isActiveAndEnabled).ToList();
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            var gos = objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy));
            return type == typeof(GameObject) ? gos : gos.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
        }
        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        internal static void Register(GameObject g) => objects.Add(g);
        internal static void Created(Component c) { if (building) pending.Add(c); }

        static void StartPending()
        {
            foreach (var b in AllComponents().OfType<MonoBehaviour>().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToList())
            {
                if (b.destroyed || !b.isActiveAndEnabled) continue; // an earlier Start turned it off
                b.started = true;
                Call(b, "Start");
            }
        }

        internal static void EnsureAwake(Component c)
        {
            if (c is Behaviour b && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
        }
        internal static void Activate(Component c)
        {
            if (c is Behaviour b)
            {
                EnsureAwake(b);
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
            }
        }
        internal static void Activate(IEnumerable<GameObject> gos)
        {
            foreach (var g in gos.ToList()) foreach (var c in g.components.ToList()) if (g.activeInHierarchy) Activate(c);
        }
        internal static void Deactivate(IEnumerable<GameObject> gos)
        {
            foreach (var g in gos.ToList())
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    if (b.enabled && b.awoken) Call(b, "OnDisable");
                    (b as MonoBehaviour)?.StopAllCoroutines();
                }
        }
        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (building || g.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(Tree(g)); else Activate(Tree(g).Where(x => x.activeInHierarchy));
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add(new PendingDestroy { obj = obj, at = Time.time + t });
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var tree = Tree(g).ToList();
                Deactivate(tree.Where(x => x.activeInHierarchy));
                foreach (var x in tree)
                    foreach (var b in x.components.OfType<Behaviour>().ToList()) if (b.awoken) Call(b, "OnDestroy");
                g.transform.parent_?.children.Remove(g.transform);
                foreach (var x in tree) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                    (b as MonoBehaviour)?.StopAllCoroutines();
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- input ----
        /// <summary>Presses an Input System action or legacy button by name, from the next frame on.</summary>
        public static void Press(string action) => InputSystem.InputSystem.Press(action);
        /// <summary>Releases an action or button, from the next frame on.</summary>
        public static void Release(string action) => InputSystem.InputSystem.Release(action);
        /// <summary>Sets a Vector2 action's value (a stick, the WASD keys).</summary>
        public static void SetValue(string action, Vector2 value) => InputSystem.InputSystem.SetValue(action, value);
        /// <summary>Plugs a gamepad in (returned) or, given the one plugged, pulls it out.</summary>
        public static InputSystem.Gamepad PlugGamepad(InputSystem.Gamepad pad = null) =>
            (InputSystem.Gamepad)InputSystem.InputSystem.Plug(pad ?? new InputSystem.Gamepad(), pad == null);

        /// <summary>Fills the Localization string table of a locale ("en", "es").</summary>
        public static void SetString(string locale, string table, string key, string value) =>
            Localization.Settings.LocalizationSettings.Set(locale, table, key, value);

        // ---- scripts' methods ----
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }
        internal static void Call(Component target, string name, object arg = null)
        {
            if (target.destroyed) return;
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // Update included. Unity does this for Start and some event methods, but it
                // refuses Update, LateUpdate and FixedUpdate as coroutines.
                if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
        internal static void Fail(Exception e) => Errors.Add(e);

        static void RunInvokes(MonoBehaviour m)
        {
            foreach (var i in m.invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (!m.invokes.Contains(i) || m.destroyed) continue;
                if (i.rate > 0) i.at += i.rate; else m.invokes.Remove(i);
                Call(m, i.method);
            }
        }

        // ---- coroutines ----
        static bool Ready(Coroutine c)
        {
            if (c.yieldFrame >= Time.frameCount) return false;
            switch (c.waiting)
            {
                case WaitForSecondsRealtime w: return Time.unscaledTime >= c.resumeAt;
                case WaitForSeconds w: return Time.time >= c.resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }
        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; c.owner.coroutines.Remove(c); return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; c.owner.coroutines.Remove(c); return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSecondsRealtime r) c.resumeAt = Time.unscaledTime + r.seconds;
                else if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        // Unity's serializer never leaves a script's serialized field null: arrays and lists are empty,
        // strings "", and [Serializable] classes (UnityEvent, Sound...) are made.
        internal static void InitSerialized(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An asset or other plain Object is copied member by member, so objects it refers to
            // are shared. Unity's Instantiate of a ScriptableObject copies its serialized data
            // instead.
            if (src == null) return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            var map = new Dictionary<Object, Object>();
            var copies = new List<(Component from, Component to)>();
            GameObject CopyTree(GameObject g, Transform p)
            {
                bool was = building; building = true;
                var n = new GameObject(g.name + (g == src ? "(Clone)" : "")) { tag = g.tag, layer = g.layer };
                building = was;
                pending.Remove(n.transform);
                n.activeSelf_ = g.activeSelf_;
                map[g] = n; map[g.transform] = n.transform;
                n.transform.CopyFrom(g.transform);
                if (p != null) { n.transform.parent_ = p; p.children.Add(n.transform); }
                foreach (var c in g.components.Where(c => !(c is Transform) && !c.destroyed))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = n; n.components.Add(copy);
                    map[c] = copy; copies.Add((c, copy));
                }
                foreach (var child in g.transform.children.ToList()) CopyTree(child.gameObject, n.transform);
                return n;
            }
            GameObject root = CopyTree(src, null);
            if (parent != null) { root.transform.parent_ = parent; parent.children.Add(root.transform); }
            if (place != null) place(root.transform);
            foreach (var (from, to) in copies) CopyFields(from, to, map);
            if (building) pending.AddRange(Tree(root).SelectMany(g => g.components));
            else if (root.activeInHierarchy) Activate(Tree(root).Where(g => g.activeInHierarchy));
            return map[original];
        }
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Component) || f.Name == "coroutines" || f.Name == "invokes" ||
                        f.Name == "awoken" || f.Name == "started") continue;
                    // Every instance field is copied here, private and non-serialized ones too.
                    // Unity's Instantiate copies only serialized fields, so the other fields start
                    // from their initial values.
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            to.CopyFrom(from);
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map));
                    return list;
                // Instances of [Serializable] classes, such as a UnityEvent, are returned as they
                // are, so the clone shares them with the source object. Unity's Instantiate gives
                // the clone its own copies.
                default: return v;
            }
        }
    }
}
