// Part of the Unity engine stand-in: the player loop that Unity runs and that is not here. The host
// (stubs/Player, or a test) steps frames; each frame sends the messages in Unity's order, resumes
// coroutines, and ends with the destructions and scene loads that were asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static List<Behaviour> deferredWakes;

        static Engine() { GUI.Install(); }

        /// <summary>Builds the root objects of a scene by name and returns them; set by the host (the Player's scene loader).</summary>
        public static Func<string, IEnumerable<GameObject>> SceneBuilder;

        class Invocation
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public float at, repeat;
        }

        internal static void Register(GameObject go) { if (!gameObjects.Contains(go)) gameObjects.Add(go); }

        internal static void Register(Component c) { if (c is Behaviour b) behaviours.Add(b); }

        internal static IEnumerable<GameObject> GameObjects() { return gameObjects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList(); }

        /// <summary>Gives a loaded asset what the code shows it holds (a prefab's components, a mixer's groups); set by the host.</summary>
        public static Action<string, Object> AssetBuilder;

        /// <summary>The type of each asset that the code loads untyped and casts; set by the host.</summary>
        public static readonly Dictionary<string, Type> AssetTypes = new Dictionary<string, Type>();

        internal static IEnumerable<GameObject> Roots() { return GameObjects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return GameObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            var result = new List<Object>();
            foreach (var g in GameObjects())
                if (includeInactive || g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled || true)) result.Add(c);
            return result;
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethod);
            messageCache[(type, name)] = m;
            return m;
        }

        /// <summary>Sends a message; an exception is logged and the frame goes on, as in Unity.</summary>
        static void Call(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            var m = Message(c.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, null);
                // Any message that returns an IEnumerator is started as a coroutine in this stub,
                // Awake and Update included. Unity does not run Awake, Update, FixedUpdate or
                // LateUpdate as coroutines.
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void SendAssetMessage(ScriptableObject so, string name)
        {
            MethodInfo m = null;
            for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject) && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            try { m?.Invoke(so, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Send(Component c, string name, object value)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m == null) continue;
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }

        /// <summary>Awake, then OnEnable when enabled: a component comes alive on an active object.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            // A scene's own objects wake once it is built; what code adds meanwhile wakes at once, as in Unity.
            if (deferredWakes != null && !b.gameObject.transform.root.gameObject.byCode) { deferredWakes.Add(b); return; }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled && !b.enabledSent)
            {
                b.enabledSent = true;
                Call(b, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var g in go.Tree(true).ToList())
            {
                if (active && !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToList())
                {
                    if (active) Wake(c);
                    else if (c is Behaviour b) Disable(b);
                }
            }
        }

        static void Disable(Behaviour b)
        {
            if (b.enabledSent)
            {
                b.enabledSent = false;
                Call(b, "OnDisable");
            }
            if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) Wake(b);
            else if (b.enabledSent) { b.enabledSent = false; Call(b, "OnDisable"); }
        }

        internal static void QueueDestroy(Object obj, float t) { pendingDestroys.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Tree(true).Reverse().ToList())
                {
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                gameObjects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform) DestroyNow(((Component)obj).gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject?.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.gameObject.activeInHierarchy || b.enabledSent) Disable(b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                invocations.RemoveAll(i => i.target == b);
            }
            c.destroyed = true;
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) co.stopped = true;
        }

        /// <summary>Runs a coroutine until it yields something to wait for, or ends.</summary>
        static void Resume(Coroutine co)
        {
            co.waiting = null;
            co.lastFrame = Time.frameCount;
            while (!co.stopped && co.stack.Count > 0)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; break; }
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.stopped = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = co.stack.Peek().Current;
                if (co.stack.Peek() is CustomYieldInstruction) { co.waiting = WaitFrame; return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine inner) { if (inner.done || inner.stopped) continue; co.waiting = inner; return; }
                if (y is WaitForSeconds w) { co.waiting = w; co.waitUntil = Time.time + w.seconds; return; }
                co.waiting = y ?? WaitFrame;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static readonly object WaitFrame = new object();

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.stopped || co.done) { coroutines.Remove(co); continue; }
                object w = co.waiting;
                bool ready;
                if (endOfFrame) ready = w is WaitForEndOfFrame;
                else if (w is WaitForEndOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.waitUntil - 1e-5f;
                else if (w is Coroutine inner) ready = inner.done || inner.stopped;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = co.lastFrame < Time.frameCount;
                if (ready) Resume(co);
            }
        }

        // Invoke

        internal static void Invoke(MonoBehaviour target, MethodInfo m, float time, float repeat)
        {
            invocations.Add(new Invocation { target = target, method = m, at = Time.time + time, repeat = repeat });
        }

        // The frame

        /// <summary>Behaviours that get messages: alive, active, awake, and not about to be destroyed.</summary>
        static IEnumerable<Behaviour> Live()
        {
            var dying = new HashSet<Object>(pendingDestroys.Where(d => d.at <= Time.time + 1e-5f).Select(d => d.obj));
            return behaviours.ToList()
                .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0)
                .Where(b => !b.destroyed && b.isActiveAndEnabled && b.awoken && !dying.Contains(b) && !dying.Contains(b.gameObject.transform.root.gameObject) && !dying.Contains(b.gameObject));
        }

        static void ForEachLive(string message)
        {
            foreach (var b in Live())
                if (!b.destroyed && b.isActiveAndEnabled && b.started) Call(b, message);
        }

        /// <summary>Steps one frame of the player loop.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (var b in Live())
                if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (var i in invocations.Where(i => Time.time >= i.at - 1e-5f).ToList())
            {
                if (i.repeat >= 0) i.at += Math.Max(i.repeat, Time.deltaTime); else invocations.Remove(i);
                if (i.target.destroyed || !i.target.gameObject.activeInHierarchy) continue;
                try { i.method.Invoke(i.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            // FixedUpdate is sent exactly once per frame here. Unity sends it at its fixed
            // timestep, which can be zero, one or several times in a frame.
            ForEachLive("FixedUpdate");
            ForEachLive("Update");
            StepCoroutines(false);
            ForEachLive("LateUpdate");
            Gui?.Invoke();
            StepCoroutines(true);
            SceneManager.FinishLoads();
            foreach (var d in pendingDestroys.Where(d => Time.time >= d.at - 1e-5f).ToList())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Steps n frames.</summary>
        public static void Step(int n) { for (int i = 0; i < n; i++) Step(); }

        /// <summary>The IMGUI pass of the frame, set by the GUI part of the stand-in.</summary>
        internal static Action Gui;

        internal static void CallOnGUI()
        {
            foreach (var b in Live())
                if (!b.destroyed && b.isActiveAndEnabled && Message(b.GetType(), "OnGUI") != null)
                {
                    GUI.BeginCall(b.GetInstanceID());
                    Call(b, "OnGUI");
                }
        }

        /// <summary>Destroys everything but DontDestroyOnLoad objects, as a Single scene load does.</summary>
        internal static void UnloadSceneObjects()
        {
            foreach (var g in Roots().Where(g => !g.dontDestroy).ToList()) DestroyNow(g);
        }

        /// <summary>Builds a scene: its objects are created first, then woken, as when Unity loads a scene file.</summary>
        internal static void BuildScene(string name)
        {
            deferredWakes = new List<Behaviour>();
            var roots = new List<GameObject>();
            try { roots.AddRange(SceneBuilder?.Invoke(name) ?? new GameObject[0]); }
            catch (Exception e) { Debug.LogException(e); }
            // Only the scene's own objects are filled: the roots and what filling adds under them.
            var filled = new HashSet<Component>();
            for (bool more = true; more;)
            {
                more = false;
                foreach (var g in roots.SelectMany(r => r.Tree(true)).ToList())
                    foreach (var c in g.components.ToList())
                        if (filled.Add(c)) { Placeholders.Fill(c); more = true; }
            }
            var wakes = deferredWakes;
            deferredWakes = null;
            foreach (var b in wakes)
                if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
        }
    }
}

namespace UnityStandIn
{
    /// <summary>The host's input: what a player's keyboard and mouse would give.</summary>
    public static class HostInput
    {
        /// <summary>Set by the IMGUI part of the stand-in: queues an input event for OnGUI.</summary>
        internal static Action<KeyCode, char, bool> KeyEvent;

        static HostInput() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Engine).TypeHandle); }

        public static void Hold(KeyCode key) { Input.Press(key); KeyEvent?.Invoke(key, '\0', true); }

        public static void Release(KeyCode key) { Input.Release(key); KeyEvent?.Invoke(key, '\0', false); }

        /// <summary>Presses a key for one frame and releases it on the next.</summary>
        public static void Press(KeyCode key)
        {
            Hold(key);
            Engine.Step();
            Release(key);
        }

        /// <summary>Characters typed into the focused text field (and Input.inputString) this frame.</summary>
        public static void Type(string text)
        {
            Input.Type(text);
            foreach (char ch in text) KeyEvent?.Invoke(KeyCode.None, ch, true);
        }

        public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }

    }
}
