// Stand-in for the Unity player's own work, and the host's handle on it: the frame loop (Start,
// Update, coroutines, Invoke calls, LateUpdate, OnGUI, end-of-frame coroutines, destroys, scene
// loads), the messages Unity sends to scripts by name, the scene hand-off to the host (which makes
// each scene's root objects), and the host's application events, trigger contacts and input.
// A script's exception is logged and kept in Errors, and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeatRate;
        }

        sealed class PendingDestroy
        {
            public Object target;
            public float time;
        }

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        // Every woken script, in the order it woke.
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        static readonly List<AsyncOperation> s_LoadOperations = new List<AsyncOperation>();
        static readonly List<GameObject> s_HeldRoots = new List<GameObject>();
        static readonly Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();
        static string s_PendingLevel;
        static bool s_Loading;
        static int s_Phase;

        /// <summary>
        /// Called with the scene's name when a scene loads, after every object not kept by
        /// DontDestroyOnLoad is destroyed. It makes the scene's roots (CreateSceneRoot); they wake
        /// when it returns.
        /// </summary>
        public static Action<string> SceneLoader { get; set; }

        /// <summary>The scene table: Application.levelCount is its size and loadedLevel an index into it.</summary>
        public static List<string> Scenes { get; set; } = new List<string>();

        /// <summary>Exceptions thrown by scripts (messages, coroutines, Invoke calls), which Unity would log.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>True once the code has called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The scene's root objects, in order, at the moment of the call.</summary>
        public static IReadOnlyList<GameObject> Roots
        {
            get { return s_Roots.ToArray(); }
        }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale for the scripts).</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            RunStarts();
            // No FixedUpdate message is sent in any phase of this frame, unlike Unity, which calls
            // FixedUpdate on its fixed timestep before Update, so code that scripts keep there
            // never runs here.
            RunMessage("Update");
            RunCoroutines(false);
            RunInvokes();
            RunMessage("LateUpdate");
            RunMessage("OnGUI");
            RunCoroutines(true);
            // Destroys that are due run only after OnGUI and the end-of-frame coroutines, later
            // than in Unity, where actual destruction is delayed until after the current Update
            // loop but always done before rendering.
            RunDestroys();
            RunPendingLoad();
            Input.EndFrame();
        }

        /// <summary>Runs frames of dt seconds (the last one shorter if need be) until seconds have passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            double left = seconds;
            while (left > 1e-6)
            {
                float step = (float)Math.Min(dt, left);
                Frame(step);
                left -= step;
            }
        }

        /// <summary>
        /// Makes a blank placeholder root holding the given scripts. While a scene loads the scripts
        /// wake (Awake, OnEnable) once all of the scene's roots exist; at other times at once.
        /// </summary>
        public static GameObject CreateSceneRoot(string name, params Type[] scripts)
        {
            GameObject go = NewPlaceholder(name, false);
            if (s_Loading)
            {
                go.m_HoldWake = true;
                s_HeldRoots.Add(go);
            }
            s_Roots.Add(go);
            foreach (Type script in scripts)
            {
                AddComponent(go, script);
            }
            Refresh(go);
            return go;
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_GameObject.m_Live)
                {
                    Send(b, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>Sends OnApplicationQuit to every active script and saves PlayerPrefs.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_GameObject.m_Live)
                {
                    Send(b, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        /// <summary>Sends OnTriggerEnter2D(other) or OnTriggerExit2D(other) to the target's scripts.</summary>
        public static void Trigger(GameObject target, Collider2D other, bool enter)
        {
            if (target == null || !target.m_Live)
            {
                return;
            }
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            foreach (Component c in target.m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.m_Destroyed)
                {
                    Send(b, message, other);
                }
            }
        }

        /// <summary>The touches Input reports during the next frame only.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        /// <summary>Holds a mouse button down or lets it go; a press also counts as "down" during the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            Input.SetMouseButton(button, pressed);
        }

        /// <summary>Holds a key down or lets it go; a press also counts as "down" during the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            Input.SetKey(key, pressed);
        }

        /// <summary>The value Input.GetAxis reports for the axis until it is set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            Input.SetAxis(axisName, value);
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Forgets the PlayerPrefs in memory and reads them again from the file PLAYERPREFS_PATH names now.</summary>
        public static void ReloadPlayerPrefs()
        {
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Drops every object and all pending work at once, without messages (held references then
        /// compare equal to null), sets Time back to 0 with timeScale 1, and clears the input.
        /// PlayerPrefs, the scene table, the scene loader and the screen size stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                MarkDestroyed(root);
            }
            foreach (GameObject root in s_HeldRoots)
            {
                MarkDestroyed(root);
            }
            foreach (Coroutine c in s_Coroutines)
            {
                c.m_Done = true;
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_LoadOperations.Clear();
            s_HeldRoots.Clear();
            s_PendingLevel = null;
            s_Loading = false;
            Time.Reset();
            Input.Reset();
            Application.ResetState();
            Resources.ClearCache();
            Errors.Clear();
            QuitRequested = false;
        }

        // ---- the frame's phases ----

        static void RunStarts()
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                {
                    if (b.m_Started || !b.m_EnableSent || b.m_Destroyed)
                    {
                        continue;
                    }
                    b.m_Started = true;
                    started = true;
                    IEnumerator routine = Send(b, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(b, routine);
                    }
                }
            }
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.m_EnableSent && !b.m_Destroyed)
                {
                    Send(b, message);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(call))
                {
                    continue;
                }
                if (call.owner.m_Destroyed)
                {
                    s_Invokes.Remove(call);
                    continue;
                }
                if (Time.time < call.time)
                {
                    continue;
                }
                if (call.repeatRate > 0f)
                {
                    call.time += call.repeatRate;
                }
                else
                {
                    s_Invokes.Remove(call);
                }
                MethodInfo method = Pick(MethodsNamed(call.owner.GetType(), call.method), false, null);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                    continue;
                }
                Call(call.owner, method, null);
            }
        }

        static void RunDestroys()
        {
            foreach (PendingDestroy d in s_Destroys.ToArray())
            {
                if (Time.time >= d.time)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.target);
                }
            }
        }

        // ---- waking, activation and enabling ----

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_Asset && !s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static void MoveRoot(GameObject go, bool first)
        {
            if (s_Roots.Remove(go))
            {
                s_Roots.Insert(first ? 0 : s_Roots.Count, go);
            }
        }

        static bool IsLiveNow(GameObject go)
        {
            if (go.m_Destroyed || !go.ActiveChain())
            {
                return false;
            }
            GameObject root = go.Root();
            return !root.m_Asset && !root.m_HoldWake;
        }

        /// <summary>
        /// Brings the object and its children up to date after their active state may have changed:
        /// newly active scripts wake (Awake the first time, then OnEnable), newly inactive ones get
        /// OnDisable and lose their coroutines.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool live = IsLiveNow(go);
            if (live == go.m_Live)
            {
                return;
            }
            go.m_Live = live;
            if (live)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!go.m_Live)
                    {
                        return;
                    }
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null)
                    {
                        Wake(b);
                    }
                }
            }
            else
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null)
                    {
                        Deactivate(b);
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.m_Live != live)
                {
                    return;
                }
                Refresh(child.m_GameObject);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.m_Destroyed)
            {
                return;
            }
            GameObject go = b.m_GameObject;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                s_Behaviours.Add(b);
                Send(b, "Awake");
                if (!go.m_Live || b.m_Destroyed)
                {
                    return;
                }
            }
            if (b.m_Enabled && !b.m_EnableSent)
            {
                b.m_EnableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (b.m_EnableSent)
            {
                b.m_EnableSent = false;
                Send(b, "OnDisable");
            }
            StopCoroutines(b);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.m_Destroyed)
            {
                return;
            }
            if (b.m_Enabled)
            {
                if (b.m_Awoken && b.m_GameObject.m_Live && !b.m_EnableSent)
                {
                    b.m_EnableSent = true;
                    Send(b, "OnEnable");
                }
            }
            else if (b.m_EnableSent)
            {
                b.m_EnableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && go.m_Placeholder)
            {
                // The script stands for one saved in a scene or prefab, so it has that data even
                // before (or without) waking.
                FillSerializedFields(b);
            }
            if (b != null && go.m_Live)
            {
                Wake(b);
            }
            return c;
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (Object.IsNull(target))
            {
                return;
            }
            s_Destroys.Add(new PendingDestroy { target = target, time = Time.time + delay });
        }

        static void DestroyNow(Object target)
        {
            if (Object.IsNull(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (target is Component)
            {
                DestroyComponent((Component)target);
            }
            else
            {
                target.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            // The tree goes inactive first (OnDisable), then every woken script gets OnDestroy.
            foreach (GameObject g in tree)
            {
                if (g.m_Live)
                {
                    g.m_Live = false;
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null)
                        {
                            Deactivate(b);
                        }
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.m_Awoken && !b.m_Destroyed)
                    {
                        Send(b, "OnDestroy");
                    }
                }
            }
            MarkDestroyed(go);
            Transform parent = go.m_Transform.m_Parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_Children.Remove(go.m_Transform);
            }
            s_Roots.Remove(go);
            s_HeldRoots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Deactivate(b);
                if (b.m_Awoken)
                {
                    Send(b, "OnDestroy");
                }
                CancelInvokes(b, null);
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, list);
            }
        }

        // Marks the object, its components and its children as gone, with no message.
        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    StopCoroutines(b);
                    CancelInvokes(b, null);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            go.m_Live = false;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkDestroyed(child.m_GameObject);
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (go == null && c != null)
            {
                go = c.m_GameObject;
            }
            if (go != null)
            {
                go.Root().m_KeepOnLoad = true;
            }
        }

        // ---- scenes ----

        internal static bool RequestLoad(string name, AsyncOperation operation)
        {
            if (!Scenes.Contains(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            s_PendingLevel = name;
            if (operation != null)
            {
                s_LoadOperations.Add(operation);
            }
            return true;
        }

        static void RunPendingLoad()
        {
            if (s_PendingLevel == null)
            {
                return;
            }
            string name = s_PendingLevel;
            int index = Scenes.IndexOf(name);
            AsyncOperation[] operations = s_LoadOperations.ToArray();
            s_PendingLevel = null;
            s_LoadOperations.Clear();

            foreach (GameObject root in s_Roots.ToArray())
            {
                if (!root.m_KeepOnLoad && !root.m_Destroyed)
                {
                    DestroyGameObject(root);
                }
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = index;
            s_Loading = true;
            try
            {
                if (SceneLoader != null)
                {
                    SceneLoader(name);
                }
            }
            finally
            {
                s_Loading = false;
            }
            GameObject[] held = s_HeldRoots.ToArray();
            s_HeldRoots.Clear();
            foreach (GameObject root in held)
            {
                root.m_HoldWake = false;
                Refresh(root);
            }
            foreach (AsyncOperation operation in operations)
            {
                // An asynchronous load finishes here at the end of the same frame that asked for
                // it, with progress jumping straight to 1, whereas Unity loads in the background
                // and completes the operation over later frames.
                operation.isDone = true;
                operation.progress = 1f;
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_GameObject.m_Live)
                {
                    Send(b, "OnLevelWasLoaded", index);
                }
            }
        }

        // ---- finding objects ----

        internal static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject root in s_Roots.ToArray())
                {
                    GameObject found = FindActive(root, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }
            // A path: its first part names an active object (a root when the path starts with '/'),
            // the rest is looked up below it. Objects that hold the whole path come before
            // placeholders that would have to make it.
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = path.Substring(0, slash);
            string rest = path.Substring(slash + 1);
            List<GameObject> candidates = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (fromRoot)
                {
                    if (root.m_ActiveSelf && root.m_Name == first)
                    {
                        candidates.Add(root);
                    }
                }
                else
                {
                    CollectActive(root, o => o.m_Name == first, candidates);
                }
            }
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (GameObject candidate in candidates)
                {
                    Transform t = candidate.m_Transform.FindPath(rest, pass == 1);
                    if (t != null && t.m_GameObject.activeInHierarchy)
                    {
                        return t.m_GameObject;
                    }
                }
            }
            return null;
        }

        internal static GameObject[] FindWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                CollectActive(root, o => o.tag == tag, found);
            }
            return found.ToArray();
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.m_ActiveSelf)
            {
                return null;
            }
            if (go.m_Name == name)
            {
                return go;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindActive(child.m_GameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static void CollectActive(GameObject go, Predicate<GameObject> match, List<GameObject> list)
        {
            if (!go.m_ActiveSelf)
            {
                return;
            }
            if (match(go))
            {
                list.Add(go);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectActive(child.m_GameObject, match, list);
            }
        }

        // ---- messages ----

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = Pick(MethodsNamed(b.GetType(), methodName), hasValue, value);
                if (method != null)
                {
                    received = true;
                    Call(b, method, method.GetParameters().Length == 1 ? new object[] { value } : null);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal static object Send(MonoBehaviour target, string message)
        {
            MethodInfo method = Pick(MethodsNamed(target.GetType(), message), false, null);
            return method == null ? null : Call(target, method, null);
        }

        internal static object Send(MonoBehaviour target, string message, object arg)
        {
            MethodInfo method = Pick(MethodsNamed(target.GetType(), message), true, arg);
            if (method == null)
            {
                return null;
            }
            return Call(target, method, method.GetParameters().Length == 1 ? new object[] { arg } : null);
        }

        static object Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        /// <summary>
        /// The instance methods of that name (taking no argument or one) declared by the most derived
        /// class that declares any, as Unity finds a script's message: public or not, a `new` method
        /// hiding the base's.
        /// </summary>
        static MethodInfo[] MethodsNamed(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo[] methods;
            if (s_Methods.TryGetValue(key, out methods))
            {
                return methods;
            }
            methods = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                List<MethodInfo> found = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found.Add(m);
                    }
                }
                if (found.Count > 0)
                {
                    methods = found.ToArray();
                    break;
                }
            }
            s_Methods[key] = methods;
            return methods;
        }

        static MethodInfo Pick(MethodInfo[] methods, bool hasArg, object arg)
        {
            if (hasArg)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine was given no routine.");
                return null;
            }
            if (!owner.m_GameObject.m_Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner) && ReferenceEquals(c.m_Routine, routine))
                {
                    Stop(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    Stop(c);
                }
            }
        }

        static void Stop(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine c)
        {
            c.m_Phase = s_Phase;
            c.m_Wait = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Add(nested);
                    continue;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null && other.m_Done)
                {
                    continue;
                }
                c.m_Wait = yielded;
                c.m_WaitFrame = Time.frameCount;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    c.m_ResumeTime = Time.time + seconds.m_Seconds;
                }
                return;
            }
        }

        // A coroutine that ran to its end lets the coroutines waiting for it go on at once.
        static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine waiter in s_Coroutines.ToArray())
            {
                if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, c) && waiter.m_Owner.m_GameObject.m_Live)
                {
                    Step(waiter);
                }
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object wait = c.m_Wait;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= c.m_ResumeTime;
            }
            Coroutine other = wait as Coroutine;
            if (other != null)
            {
                return other.m_Done;
            }
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            WWW www = wait as WWW;
            if (www != null)
            {
                return www.isDone;
            }
            return Time.frameCount > c.m_WaitFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_Phase++;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Phase == s_Phase || !Ready(c, endOfFrame))
                {
                    continue;
                }
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.m_Live)
                {
                    Stop(c);
                    continue;
                }
                Step(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_Invokes.Add(new InvokeCall { owner = owner, method = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            s_Invokes.RemoveAll(call => ReferenceEquals(call.owner, owner) && (methodName == null || call.method == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_Invokes.Exists(call => ReferenceEquals(call.owner, owner) && (methodName == null || call.method == methodName));
        }
    }
}
