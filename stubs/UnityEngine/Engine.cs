// Plain stand-in for the Unity engine (no rendering, no audio): Engine, the host-facing side of the
// stand-in. It keeps every object, runs the frame loop (Start, Later actions, FixedUpdate, triggers,
// Update, coroutines, LateUpdate, visibility, end-of-frame coroutines, destroys, scene load) and sends
// the Unity messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, so Run(1f) gives 60 frames, whereas
        /// Unity measures each frame's real duration and its delta time varies from frame to frame.
        /// </summary>
        public const float FrameStep = 1f / 60f;

        private static TextWriter s_Out;

        /// <summary>Where Debug.Log and every stand-in print (default Console.Out).</summary>
        public static TextWriter Out
        {
            get { return s_Out ?? Console.Out; }
            set { s_Out = value; }
        }

        /// <summary>Every exception a message threw and every Debug.LogError line.</summary>
        public static List<string> Errors { get; } = new List<string>();

        public static void Print(string line)
        {
            Out.WriteLine(line);
        }

        public static int FrameCount { get; private set; }

        public static bool QuitRequested { get; internal set; }

        public static event Action OnReset;

        // ---- Time ----

        internal static double s_Time;
        internal static float s_DeltaTime = FrameStep;
        internal static float s_UnscaledDeltaTime = FrameStep;
        internal static float s_TimeScale = 1f;

        // ---- Objects ----

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<MonoBehaviour> s_Update = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_LateUpdate = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_FixedUpdate = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Renderer> s_Renderers = new List<Renderer>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<LaterAction> s_Later = new List<LaterAction>();
        private static long s_NextSeq;
        private static bool s_NeedsCompact;
        private static bool s_InStep;

        // ---- Scenes ----

        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static string s_PendingScene;
        private static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();

        public static string ActiveScene { get; private set; }

        private static string s_PrefsPath;

        private struct LaterAction
        {
            public int Due;
            public Action Action;
        }

        // =====================================================================
        // Host-facing API
        // =====================================================================

        public static void RegisterScene(string name, Action build)
        {
            if (name == null || build == null)
            {
                throw new ArgumentNullException(name == null ? "name" : "build");
            }
            s_Scenes[name] = build;
        }

        /// <summary>Same as Application.LoadLevel: the load is done at the end of the next frame (or of this one, inside a frame).</summary>
        public static void LoadScene(string name)
        {
            CheckScene(name);
            s_PendingScene = name;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            LoadScene(name);
            AsyncOperation op = new AsyncOperation();
            s_PendingOperations.Add(op);
            return op;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, then runs the scene's builder.</summary>
        public static void LoadSceneNow(string name)
        {
            Action build = CheckScene(name);
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_Objects)
            {
                if (!go.m_Destroyed && !go.m_KeepOnLoad && ReferenceEquals(go.m_Transform.m_Parent, null))
                {
                    roots.Add(go);
                }
            }
            foreach (GameObject go in roots)
            {
                DestroyGameObjectNow(go);
            }
            Compact();
            ActiveScene = name;
            build();
        }

        private static Action CheckScene(string name)
        {
            Action build;
            if (name == null || !s_Scenes.TryGetValue(name, out build))
            {
                throw new InvalidOperationException("Scene '" + name + "' is not registered");
            }
            return build;
        }

        /// <summary>Runs ceil(seconds / FrameStep) frames; stops early when the game asks to quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / (double)FrameStep - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        /// <summary>Destroys every object (without messages) and puts the engine back as it started.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                MarkDestroyed(go);
            }
            foreach (Coroutine co in s_Coroutines)
            {
                co.m_Done = true;
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Update.Clear();
            s_LateUpdate.Clear();
            s_FixedUpdate.Clear();
            s_PendingStart.Clear();
            s_Colliders.Clear();
            s_Renderers.Clear();
            s_Cameras.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Later.Clear();
            s_Scenes.Clear();
            s_PendingScene = null;
            s_PendingOperations.Clear();
            s_NeedsCompact = false;
            Physics.ResetTriggers();
            Input.ResetState();
            Errors.Clear();
            FrameCount = 0;
            s_Time = 0;
            s_TimeScale = 1f;
            s_DeltaTime = FrameStep;
            s_UnscaledDeltaTime = FrameStep;
            ActiveScene = null;
            QuitRequested = false;
            // Random is seeded with 1 after every reset, so runs repeat unless SetSeed picks
            // another seed; Unity seeds its Random with a fresh value at startup.
            Random.InitState(1);
            s_PrefsPath = null;
            PlayerPrefs.Clear();
            Action handlers = OnReset;
            if (handlers != null)
            {
                handlers();
            }
        }

        /// <summary>Runs action at the start of the Update phase (step 3) of the next frame.</summary>
        public static void Later(Action action)
        {
            if (action == null)
            {
                return;
            }
            s_Later.Add(new LaterAction { Due = FrameCount + 1, Action = action });
        }

        /// <summary>The PlayerPrefs file; setting it loads that file (missing file = empty prefs). null = in memory only.</summary>
        public static string PrefsPath
        {
            get { return s_PrefsPath; }
            set
            {
                s_PrefsPath = value;
                // PlayerPrefs live in memory or in the file named here; Unity keeps them in a
                // platform store, such as the registry on Windows.
                PlayerPrefs.LoadFrom(value);
            }
        }

        /// <summary>
        /// Resources are read from a Resources folder beside the running application, whereas Unity
        /// packs them into the build.
        /// </summary>
        public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void SetSeed(int seed)
        {
            Random.InitState(seed);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.QueueKey(key, down);
        }

        /// <summary>Next frame: Input.mousePosition = screenPosition and GetMouseButtonUp(0) true for that frame.</summary>
        public static void MouseUp(Vector3 screenPosition)
        {
            Input.QueueMouseUp(screenPosition);
        }

        /// <summary>Sends the message to every script of every active object (disabled scripts too), in creation order.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            if (args != null && args.Length == 0)
            {
                args = null;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                SendMessage(go, message, args);
            }
        }

        /// <summary>Every live GameObject, inactive ones too, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get { return LiveObjects(); }
        }

        // =====================================================================
        // The frame
        // =====================================================================

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (s_InStep)
            {
                throw new InvalidOperationException("Engine.Step was called from inside a frame");
            }
            s_InStep = true;
            try
            {
                // (1) time and input
                FrameCount++;
                // unscaledDeltaTime is always FrameStep and deltaTime is FrameStep times
                // timeScale, so a timeScale of 0.5 gives about 0.00833 s; in Unity both follow the
                // real frame time.
                s_UnscaledDeltaTime = FrameStep;
                s_DeltaTime = FrameStep * s_TimeScale;
                s_Time += s_DeltaTime;
                Input.BeginFrame();

                // (2) Start
                RunPendingStarts();

                // (3) Later actions
                RunLater();

                // (4) FixedUpdate
                if (s_TimeScale != 0f)
                {
                    // FixedUpdate runs exactly once per frame and is skipped entirely while
                    // timeScale is 0; Unity runs it on its own fixed timestep (0.02 s of scaled
                    // time by default), so it can run zero or several times in one frame.
                    RunPhase(s_FixedUpdate, 0);
                }

                // (5) triggers
                Physics.UpdateTriggers();

                // (6) Update
                RunPhase(s_Update, 1);

                // (7) coroutines
                RunCoroutines(false);

                // (8) LateUpdate
                RunPhase(s_LateUpdate, 2);

                // (9) visibility
                UpdateVisibility();

                // (10) WaitForEndOfFrame coroutines
                RunCoroutines(true);

                // (11) destroys
                RunDestroys();

                // (12) scene load
                if (s_PendingScene != null)
                {
                    string scene = s_PendingScene;
                    s_PendingScene = null;
                    AsyncOperation[] ops = s_PendingOperations.ToArray();
                    s_PendingOperations.Clear();
                    LoadSceneNow(scene);
                    foreach (AsyncOperation op in ops)
                    {
                        op.m_IsDone = true;
                    }
                }
            }
            finally
            {
                s_InStep = false;
            }
        }

        private static void RunPendingStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                Array.Sort(batch, (a, b) => a.m_Seq.CompareTo(b.m_Seq));
                foreach (MonoBehaviour b in batch)
                {
                    b.m_StartQueued = false;
                    if (b.m_Destroyed || b.m_StartCalled || !b.m_EnableSent)
                    {
                        continue;
                    }
                    b.m_StartCalled = true;
                    if (b.m_Script.Start != null)
                    {
                        Call(b, b.m_Script.Start, "Start", null);
                    }
                }
            }
        }

        private static void RunLater()
        {
            if (s_Later.Count == 0)
            {
                return;
            }
            List<Action> due = new List<Action>();
            for (int i = 0; i < s_Later.Count; i++)
            {
                if (s_Later[i].Due <= FrameCount)
                {
                    due.Add(s_Later[i].Action);
                    s_Later.RemoveAt(i);
                    i--;
                }
            }
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    ReportException(DescribeType(action.Method), DescribeMethod(action.Method), e);
                }
            }
        }

        private static string DescribeType(MethodInfo m)
        {
            Type t = m.DeclaringType;
            while (t != null && t.Name.StartsWith("<", StringComparison.Ordinal) && t.DeclaringType != null)
            {
                t = t.DeclaringType;
            }
            return t == null ? "Engine" : t.Name;
        }

        private static string DescribeMethod(MethodInfo m)
        {
            string n = m.Name;
            int open = n.IndexOf('<');
            int close = n.IndexOf('>');
            return open >= 0 && close > open + 1 ? n.Substring(open + 1, close - open - 1) : n;
        }

        private static void RunPhase(List<MonoBehaviour> list, int phase)
        {
            // Scripts run in the order they were registered, which is creation order; Unity gives
            // no fixed order between scripts unless a script execution order is set.
            MonoBehaviour[] snapshot = list.ToArray();
            foreach (MonoBehaviour b in snapshot)
            {
                if (b.m_Destroyed || !b.m_StartCalled || !b.m_EnableSent)
                {
                    continue;
                }
                switch (phase)
                {
                    case 0:
                        Call(b, b.m_Script.FixedUpdate, "FixedUpdate", null);
                        break;
                    case 1:
                        Call(b, b.m_Script.Update, "Update", null);
                        break;
                    default:
                        Call(b, b.m_Script.LateUpdate, "LateUpdate", null);
                        break;
                }
            }
        }

        private static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            foreach (Renderer r in s_Renderers.ToArray())
            {
                if (r.m_Destroyed)
                {
                    continue;
                }
                bool seen = false;
                // Visibility only checks whether the object's transform position lies inside
                // Camera.main's viewport and in front of it, with no far plane and no renderer
                // bounds; Unity tests the renderer's bounds against every camera, including the
                // Scene view in the editor.
                if (!ReferenceEquals(cam, null) && r.m_Enabled && r.m_GameObject.m_ActiveInHierarchy)
                {
                    Vector3 v = cam.WorldToViewportPoint(r.m_GameObject.m_Transform.position);
                    seen = v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
                }
                if (seen != r.m_Visible)
                {
                    r.m_Visible = seen;
                    SendToScripts(r.m_GameObject, seen ? 0 : 1, null, false);
                }
            }
        }

        private static void RunDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            Compact();
        }

        /// <summary>Drops destroyed objects from the engine's lists.</summary>
        private static void Compact()
        {
            if (!s_NeedsCompact)
            {
                return;
            }
            s_NeedsCompact = false;
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Components.RemoveAll(o => o.m_Destroyed);
            s_Update.RemoveAll(o => o.m_Destroyed);
            s_LateUpdate.RemoveAll(o => o.m_Destroyed);
            s_FixedUpdate.RemoveAll(o => o.m_Destroyed);
            s_Colliders.RemoveAll(o => o.m_Destroyed);
            s_Renderers.RemoveAll(o => o.m_Destroyed);
            s_Cameras.RemoveAll(o => o.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // =====================================================================
        // Registration, activation, messages
        // =====================================================================

        internal static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            c.m_Seq = ++s_NextSeq;
            s_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                ScriptType script = ScriptType.Get(c.GetType());
                mb.m_Script = script;
                if (script.Update != null)
                {
                    s_Update.Add(mb);
                }
                if (script.LateUpdate != null)
                {
                    s_LateUpdate.Add(mb);
                }
                if (script.FixedUpdate != null)
                {
                    s_FixedUpdate.Add(mb);
                }
                return;
            }
            if (c is Collider)
            {
                s_Colliders.Add((Collider)c);
            }
            else if (c is Renderer)
            {
                s_Renderers.Add((Renderer)c);
            }
            else if (c is Camera)
            {
                s_Cameras.Add((Camera)c);
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed)
                {
                    yield return go;
                }
            }
        }

        /// <summary>Components of that type on active objects, in creation order.</summary>
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in LiveObjects())
                {
                    if (go.m_ActiveInHierarchy)
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            foreach (Component c in s_Components.ToArray())
            {
                if (!c.m_Destroyed && c.m_GameObject.m_ActiveInHierarchy && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, into);
            }
        }

        /// <summary>
        /// Brings activeInHierarchy of go and its descendants up to date after its own flag or its parent
        /// changed, and sends Awake / OnEnable / OnDisable (parent first, components in the order added).
        /// </summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            Transform parent = go.m_Transform.m_Parent;
            bool parentActive = ReferenceEquals(parent, null) || parent.m_GameObject.m_ActiveInHierarchy;
            List<GameObject> changed = new List<GameObject>();
            Propagate(go, parentActive, changed);
            foreach (GameObject g in changed)
            {
                if (g.m_Destroyed)
                {
                    continue;
                }
                bool active = g.m_ActiveInHierarchy;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (g.m_ActiveInHierarchy != active)
                    {
                        break;
                    }
                    SyncComponent(c);
                }
                if (!g.m_ActiveInHierarchy)
                {
                    StopCoroutinesOf(g);
                }
            }
        }

        private static void Propagate(GameObject go, bool parentActive, List<GameObject> changed)
        {
            bool now = go.m_ActiveSelf && parentActive && !go.m_Destroyed;
            if (now == go.m_ActiveInHierarchy)
            {
                return;
            }
            go.m_ActiveInHierarchy = now;
            changed.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Propagate(child.m_GameObject, now, changed);
            }
        }

        private static void StopCoroutinesOf(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && mb.m_Coroutines != null && mb.m_Coroutines.Count > 0)
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        /// <summary>
        /// Sends what a component is owed given its object's state: Awake the first time the object is
        /// active, then OnEnable / OnDisable as "enabled and active in hierarchy" changes.
        /// </summary>
        internal static void SyncComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            GameObject go = c.m_GameObject;
            bool dying = c.m_Destroying || go.m_Destroying;
            if (go.m_ActiveInHierarchy && !c.m_AwakeCalled && !dying)
            {
                c.m_AwakeCalled = true;
                MonoBehaviour script = c as MonoBehaviour;
                if (!ReferenceEquals(script, null) && script.m_Script.Awake != null)
                {
                    Call(script, script.m_Script.Awake, "Awake", null);
                    if (c.m_Destroyed)
                    {
                        return;
                    }
                }
            }
            Behaviour b = c as Behaviour;
            if (ReferenceEquals(b, null))
            {
                return;
            }
            bool want = go.m_ActiveInHierarchy && b.m_Enabled && !dying && !b.m_Destroyed;
            if (want && !b.m_EnableSent)
            {
                b.m_EnableSent = true;
                MonoBehaviour script = b as MonoBehaviour;
                if (!ReferenceEquals(script, null))
                {
                    if (!script.m_StartCalled && !script.m_StartQueued)
                    {
                        script.m_StartQueued = true;
                        s_PendingStart.Add(script);
                    }
                    if (script.m_Script.OnEnable != null)
                    {
                        Call(script, script.m_Script.OnEnable, "OnEnable", null);
                    }
                }
            }
            else if (!want && b.m_EnableSent)
            {
                b.m_EnableSent = false;
                MonoBehaviour script = b as MonoBehaviour;
                if (!ReferenceEquals(script, null) && script.m_Script.OnDisable != null)
                {
                    Call(script, script.m_Script.OnDisable, "OnDisable", null);
                }
            }
        }

        /// <summary>Calls a message method; an exception is printed and recorded, and the frame goes on.</summary>
        internal static void Call(MonoBehaviour b, MessageMethod m, string message, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(b, args);
            }
            catch (Exception e)
            {
                ReportException(b.GetType().Name, message, e);
                return;
            }
            // Any message method that returns an IEnumerator starts a coroutine, Awake and Update
            // included, whereas Unity runs only some messages, such as Start and the trigger and
            // collision ones, as coroutines.
            IEnumerator routine = result as IEnumerator;
            if (routine != null && b.CanStartCoroutine())
            {
                StartCoroutine(b, routine, m.Method.Name);
            }
        }

        internal static void ReportException(string typeName, string message, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            // Only the message goes into the line, with no exception type or stack trace, for
            // example "Exception in Player.Update: " followed by e.Message; Unity logs the
            // exception type, message and stack trace.
            string line = "Exception in " + typeName + "." + message + ": " + e.Message;
            Print(line);
            Errors.Add(line);
        }

        /// <summary>
        /// Sends OnBecameVisible (0), OnBecameInvisible (1), OnTriggerEnter (2) or OnTriggerExit (3) to the
        /// scripts of go that have it; enabledOnly limits it to enabled scripts on active objects.
        /// </summary>
        internal static void SendToScripts(GameObject go, int message, object[] args, bool enabledOnly)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (ReferenceEquals(b, null) || b.m_Destroyed)
                {
                    continue;
                }
                if (enabledOnly && !b.m_EnableSent)
                {
                    continue;
                }
                switch (message)
                {
                    case 0:
                        if (b.m_Script.OnBecameVisible != null)
                        {
                            Call(b, b.m_Script.OnBecameVisible, "OnBecameVisible", null);
                        }
                        break;
                    case 1:
                        if (b.m_Script.OnBecameInvisible != null)
                        {
                            Call(b, b.m_Script.OnBecameInvisible, "OnBecameInvisible", null);
                        }
                        break;
                    case 2:
                        if (b.m_Script.OnTriggerEnter != null)
                        {
                            Call(b, b.m_Script.OnTriggerEnter, "OnTriggerEnter", args);
                        }
                        break;
                    default:
                        if (b.m_Script.OnTriggerExit != null)
                        {
                            Call(b, b.m_Script.OnTriggerExit, "OnTriggerExit", args);
                        }
                        break;
                }
            }
        }

        /// <summary>SendMessage: every script of an active object (disabled ones too) with a fitting method; true if any had one.</summary>
        internal static bool SendMessage(GameObject go, string message, object[] args)
        {
            if (go.m_Destroyed || !go.m_ActiveInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (ReferenceEquals(b, null) || b.m_Destroyed)
                {
                    continue;
                }
                MessageMethod m = b.m_Script.FindForArguments(message, args);
                if (m == null)
                {
                    continue;
                }
                received = true;
                Call(b, m, message, m.ParameterCount == 0 ? null : args);
            }
            return received;
        }

        // =====================================================================
        // Coroutines
        // =====================================================================

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.CanStartCoroutine())
            {
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            if (owner.m_Coroutines == null)
            {
                owner.m_Coroutines = new List<Coroutine>();
            }
            owner.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next yield (nested enumerators run as children).</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack[co.m_Stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(co.m_Owner.GetType().Name, co.DisplayName, e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Add(nested);
                    continue;
                }
                co.m_YieldFrame = FrameCount;
                co.m_WaitCoroutine = null;
                co.m_WaitOperation = null;
                if (current is WaitForSeconds)
                {
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_ResumeTime = s_Time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    co.m_Wait = Coroutine.Wait.EndOfFrame;
                }
                else if (current is Coroutine)
                {
                    co.m_Wait = Coroutine.Wait.Coroutine;
                    co.m_WaitCoroutine = (Coroutine)current;
                }
                else if (current is AsyncOperation)
                {
                    co.m_Wait = Coroutine.Wait.Async;
                    co.m_WaitOperation = (AsyncOperation)current;
                }
                else
                {
                    co.m_Wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            if (co.m_Owner.m_Coroutines != null)
            {
                co.m_Owner.m_Coroutines.Remove(co);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            if (s_Coroutines.Count == 0)
            {
                return;
            }
            Coroutine[] snapshot = s_Coroutines.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co.m_Done || co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                bool ready;
                if (endOfFrame)
                {
                    ready = co.m_Wait == Coroutine.Wait.EndOfFrame;
                }
                else if (co.m_Wait == Coroutine.Wait.EndOfFrame || co.m_YieldFrame >= FrameCount)
                {
                    ready = false;
                }
                else
                {
                    switch (co.m_Wait)
                    {
                        case Coroutine.Wait.Seconds:
                            ready = s_Time + 1e-6 >= co.m_ResumeTime;
                            break;
                        case Coroutine.Wait.Coroutine:
                            ready = co.m_WaitCoroutine.m_Done;
                            break;
                        case Coroutine.Wait.Async:
                            ready = co.m_WaitOperation.m_IsDone;
                            break;
                        default:
                            ready = true;
                            break;
                    }
                }
                if (ready)
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // =====================================================================
        // Destroy
        // =====================================================================

        internal static void DestroyLater(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (!ReferenceEquals(go, null))
            {
                DestroyGameObjectNow(go);
                return;
            }
            Component c = obj as Component;
            if (!ReferenceEquals(c, null))
            {
                DestroyComponentNow(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponentNow(Component c)
        {
            if (c.m_Destroying)
            {
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
                return;
            }
            c.m_Destroying = true;
            Behaviour b = c as Behaviour;
            if (!ReferenceEquals(b, null))
            {
                SyncComponent(b);
            }
            MonoBehaviour script = c as MonoBehaviour;
            if (!ReferenceEquals(script, null))
            {
                script.StopAllCoroutines();
                if (script.m_AwakeCalled && script.m_Script.OnDestroy != null)
                {
                    Call(script, script.m_Script.OnDestroy, "OnDestroy", null);
                }
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            s_NeedsCompact = true;
        }

        /// <summary>OnDisable for enabled scripts of active objects, then OnDestroy for awoken scripts; the whole hierarchy.</summary>
        internal static void DestroyGameObjectNow(GameObject go)
        {
            if (go.m_Destroyed || go.m_Destroying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_Destroying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    SyncComponent(c);
                }
            }
            foreach (GameObject g in tree)
            {
                StopCoroutinesOf(g);
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour script = c as MonoBehaviour;
                    if (!ReferenceEquals(script, null) && !script.m_Destroyed && script.m_AwakeCalled && script.m_Script.OnDestroy != null)
                    {
                        Call(script, script.m_Script.OnDestroy, "OnDestroy", null);
                    }
                }
            }
            Transform parent = go.m_Transform.m_Parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_Children.Remove(go.m_Transform);
            }
            tree.Clear();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                MarkDestroyed(g);
                foreach (Component c in g.m_Components)
                {
                    MonoBehaviour script = c as MonoBehaviour;
                    if (!ReferenceEquals(script, null))
                    {
                        script.StopAllCoroutines();
                    }
                }
            }
            s_NeedsCompact = true;
        }

        /// <summary>The object and its components read as destroyed (Unity null) and inactive.</summary>
        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            go.m_ActiveInHierarchy = false;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                Behaviour b = c as Behaviour;
                if (!ReferenceEquals(b, null))
                {
                    b.m_EnableSent = false;
                }
            }
        }
    }
}
