// Engine stand-in: the frame loop and object model that Unity runs for the scripts (messages,
// coroutines, Awake/OnEnable/Start/Update order, deferred Destroy, Instantiate, scene and bundle
// loading), plus the host's side: settings, scene registration and log output.
// Written for this project (no Unity code). Renders nothing; effects are logged as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        // ---------------- settings the host may change ----------------
        public static float FrameStep = 1f / 30f;
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Lines = new List<string>();
        public static string PlayerPrefsPath = "playerprefs.txt";
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        // Folder standing for the device's external storage (expansion files); null: no storage.
        public static string ExpansionStoragePath;
        // Host name -> "address:port" on this machine, used by WWW.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        public static bool QuitRequested;

        // ---------------- registries ----------------
        private static readonly List<WeakReference<Object>> s_allObjects = new List<WeakReference<Object>>();
        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> s_deferredWake = new List<Component>();
        private static int s_deferDepth;
        private static int s_assetDepth;

        private class SceneInfo { public int index; public string name; public Action build; }
        private static readonly List<SceneInfo> s_scenes = new List<SceneInfo>();
        private static readonly Dictionary<string, Func<Object[]>> s_bundles = new Dictionary<string, Func<Object[]>>();
        private static SceneInfo s_pendingSingleLoad;
        private class PendingAdditive { public SceneInfo scene; public AsyncOperation op; public int frame; }
        private static readonly List<PendingAdditive> s_pendingAdditive = new List<PendingAdditive>();

        public static bool BuildingAssets { get { return s_assetDepth > 0; } }

        // ---------------- host API ----------------
        public static void Reset()
        {
            foreach (WeakReference<Object> w in s_allObjects)
            {
                Object o;
                if (w.TryGetTarget(out o)) o.m_destroyed = true;
            }
            s_allObjects.Clear();
            s_gameObjects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_deferredWake.Clear();
            s_deferDepth = 0;
            s_assetDepth = 0;
            s_scenes.Clear();
            s_bundles.Clear();
            s_pendingSingleLoad = null;
            s_pendingAdditive.Clear();
            Lines.Clear();
            HostMap.Clear();
            ExpansionStoragePath = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            SystemInfo.Reset();
            GUI.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            // Every reset seeds the random generator with zero, so each run draws the same
            // numbers; Unity starts each run with a different seed.
            Random.InitState(0);
        }

        public static void RegisterScene(int index, string name, Action build)
        {
            s_scenes.Add(new SceneInfo { index = index, name = name, build = build });
        }

        // The builder runs when the bundle is opened; what it creates are assets (not in the scene).
        public static void RegisterBundle(string name, Func<Object[]> build) { s_bundles[name] = build; }

        // Loads a scene at once (the host's first scene).
        public static void LoadScene(int index) { LoadSingle(FindScene(index, null)); }

        // Builds objects as assets (prefabs): no Awake, not found by scene lookups.
        public static T BuildAsset<T>(Func<T> build)
        {
            s_assetDepth++;
            try { return build(); }
            finally { s_assetDepth--; }
        }

        // Builds scene objects; Awake/OnEnable run once the whole build is done, as in a scene load.
        public static void BuildScene(Action build)
        {
            s_deferDepth++;
            int start = s_deferredWake.Count;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_deferDepth--; }
            WakeDeferred(start);
        }

        public static void Effect(string text) { Emit("Effect", text); }

        // A scene object by name, active or not (the host's lookup; scripts use GameObject.Find).
        public static GameObject FindGameObject(string name)
        {
            GameObject inactive = null;
            foreach (GameObject go in SceneGameObjects())
            {
                if (go.name != name) continue;
                if (go.activeInHierarchy) return go;
                if (inactive == null) inactive = go;
            }
            return inactive;
        }

        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            Screen.Check();

            // This frame step sends Start, Update, LateUpdate and OnGUI but no FixedUpdate, which
            // Unity calls on its fixed timestep next to Update.
            RunPendingStarts();
            foreach (Component c in s_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !IsRunning(mb) || !mb.m_started) continue;
                Invoke(mb, "Update", null, false);
            }
            StepCoroutines(false);
            foreach (Component c in s_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && IsRunning(mb) && mb.m_started) Invoke(mb, "LateUpdate", null, false);
            }
            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && c.m_gameObject.activeInHierarchy) c.EngineTick();

            GUI.BeginFrame();
            // OnGUI runs once per frame here, between GUI.BeginFrame and GUI.EndFrame; Unity calls
            // it several times per frame, once for each GUI event such as layout, repaint and
            // input.
            foreach (Component c in s_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && IsRunning(mb) && mb.m_started) Invoke(mb, "OnGUI", null, false);
            }
            GUI.EndFrame();

            StepCoroutines(true);
            // Objects passed to Destroy with no delay are removed only here, after OnGUI and the
            // end-of-frame coroutines of the same frame have still seen them; Unity carries out
            // Destroy after the current Update loop and before rendering, so there that later code
            // no longer finds the object.
            ProcessDestroyQueue();
            ProcessLoads();
            Input.EndFrame();
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / FrameStep - 1e-4f));
        }

        // ---------------- logging ----------------
        internal static void Emit(string kind, string text)
        {
            string line = "[" + Time.realtimeSinceStartup.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "] " + kind + ": " + text;
            Lines.Add(line);
            if (Output != null) Output(line);
        }

        // ---------------- object registry ----------------
        internal static void RegisterObject(Object o) { s_allObjects.Add(new WeakReference<Object>(o)); }

        internal static void RegisterGameObject(GameObject go)
        {
            if (!go.m_isAsset) s_gameObjects.Add(go);
        }

        internal static List<GameObject> SceneGameObjects()
        {
            s_gameObjects.RemoveAll(g => g.m_destroyed);
            return new List<GameObject>(s_gameObjects);
        }

        internal static Object[] FindSceneObjects(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in SceneGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return Typed(result, type);
        }

        internal static Object[] FindAllObjects(Type type)
        {
            List<Object> result = new List<Object>();
            s_allObjects.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || o.m_destroyed; });
            foreach (WeakReference<Object> w in s_allObjects)
            {
                Object o;
                if (w.TryGetTarget(out o) && type.IsInstanceOfType(o)) result.Add(o);
            }
            return Typed(result, type);
        }

        // An array of the asked type, as Unity returns it, so callers can cast it.
        private static Object[] Typed(List<Object> found, Type type)
        {
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

        internal static IEnumerable<T> AllComponents<T>() where T : Component
        {
            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && c is T) yield return (T)c;
        }

        // ---------------- components and lifecycle ----------------
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add '" + type + "' to " + go.name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            FillSerializedFields(c);
            c.OnAttached();
            if (!go.m_isAsset)
            {
                if (s_deferDepth > 0) s_deferredWake.Add(c);
                else if (go.activeInHierarchy) Wake(c);
            }
            return c;
        }

        private static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (!go.m_isAsset) s_components.Add(c);
        }

        private static void WakeDeferred(int start)
        {
            if (s_deferDepth > 0) return;
            List<Component> list = s_deferredWake.GetRange(start, s_deferredWake.Count - start);
            s_deferredWake.RemoveRange(start, s_deferredWake.Count - start);
            foreach (Component c in list)
                if (!c.m_destroyed && c.m_gameObject.activeInHierarchy) Wake(c);
        }

        private static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                c.EngineWake();
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Invoke(mb, "Awake", null, false);
            }
            if (mb.m_enabled && !mb.m_destroyed && !mb.m_onEnableCalled && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_onEnableCalled = true;
                Invoke(mb, "OnEnable", null, false);
            }
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_gameObject.activeInHierarchy;
        }

        private static void RunPendingStarts()
        {
            foreach (Component c in s_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_started || !IsRunning(mb)) continue;
                mb.m_started = true;
                object result = Invoke(mb, "Start", null, false);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, "Start");
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_enabled == value) return;
            b.m_enabled = value;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null)
            {
                b.OnEngineEnabledChanged(value);
                return;
            }
            if (!mb.m_awoken || !mb.m_gameObject.activeInHierarchy) return;
            if (value && !mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = true;
                Invoke(mb, "OnEnable", null, false);
            }
            else if (!value && mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Invoke(mb, "OnDisable", null, false);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            bool wasActive = go.activeInHierarchy;
            go.m_activeSelf = value;
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive) ActivationChanged(go, isActive);
        }

        internal static void OnHierarchyChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive) ActivationChanged(go, isActive);
        }

        private static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_isAsset) return;
            List<Component> comps = new List<Component>();
            CollectComponents(go, comps, true);
            if (active)
            {
                if (s_deferDepth > 0) return;
                foreach (Component c in comps)
                    if (!c.m_destroyed && c.m_gameObject.activeInHierarchy) Wake(c);
            }
            else
            {
                foreach (Component c in comps)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        StopCoroutines(mb, null, null, null);
                        if (mb.m_onEnableCalled)
                        {
                            mb.m_onEnableCalled = false;
                            Invoke(mb, "OnDisable", null, false);
                        }
                    }
                    else c.EngineDeactivated();
                }
            }
        }

        private static void CollectComponents(GameObject go, List<Component> list, bool includeSelf)
        {
            if (includeSelf) list.AddRange(go.m_components);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                CollectComponents(child.m_gameObject, list, true);
        }

        // ---------------- destruction ----------------
        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        private static void ProcessDestroyQueue()
        {
            if (s_destroyQueue.Count == 0) return;
            List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(e => e.Value <= Time.time);
            s_destroyQueue.RemoveAll(e => e.Value <= Time.time);
            foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<Component> comps = new List<Component>();
                CollectComponents(go, comps, true);
                if (go.activeInHierarchy)
                    foreach (Component c in comps) DisableForDestroy(c);
                foreach (Component c in comps)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_awoken) Invoke(mb, "OnDestroy", null, false);
                    c.EngineDestroyed();
                }
                if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                MarkTreeDestroyed(go);
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                if (comp.m_gameObject.activeInHierarchy) DisableForDestroy(comp);
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb.m_awoken) Invoke(mb, "OnDestroy", null, false);
                comp.EngineDestroyed();
                comp.m_destroyed = true;
                comp.m_gameObject.m_components.Remove(comp);
                s_components.Remove(comp);
            }
            else obj.m_destroyed = true;
        }

        private static void DisableForDestroy(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            StopCoroutines(mb, null, null, null);
            if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Invoke(mb, "OnDisable", null, false);
            }
        }

        private static void MarkTreeDestroyed(GameObject go)
        {
            foreach (Transform child in go.m_transform.m_children.ToArray()) MarkTreeDestroyed(child.m_gameObject);
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                s_components.Remove(c);
            }
            go.m_destroyed = true;
            s_gameObjects.Remove(go);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        // ---------------- messages ----------------
        private static readonly Dictionary<string, MethodInfo> s_methodCache = new Dictionary<string, MethodInfo>();

        private static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + withArg;
            MethodInfo found;
            if (s_methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null) zero = m;
                    else if (n == 1 && one == null) one = m;
                }
                // With no argument, a one-parameter method is still chosen when no parameterless
                // one exists, and CallMethod then passes null or the type's zero value; Unity logs
                // an error that the function needs a parameter and does not call it.
                found = withArg ? (one ?? zero) : (zero ?? one);
                if (found != null) break;
            }
            s_methodCache[key] = found;
            return found;
        }

        // Calls a message on one script; returns the method's result. Exceptions are logged, as
        // the engine does, and do not stop the caller.
        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, withArg);
            if (m == null) return null;
            return CallMethod(mb, m, arg);
        }

        private static object CallMethod(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                    else if (arg != null && !pt.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
                    args = new[] { arg };
                }
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
            }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool withArg, SendMessageOptions options)
        {
            // The object's scripts receive the message even while the object is inactive; Unity
            // sends no messages to inactive objects.
            Deliver(new List<Component>(go.m_components), go, "SendMessage ", name, value, withArg, options);
        }

        internal static void BroadcastMessage(GameObject go, string name, object value, bool withArg, SendMessageOptions options)
        {
            List<Component> comps = new List<Component>();
            CollectActive(go, comps);
            Deliver(comps, go, "BroadcastMessage ", name, value, withArg, options);
        }

        private static void Deliver(List<Component> comps, GameObject go, string kind, string name, object value, bool withArg, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in comps)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, withArg);
                if (m == null) continue;
                received = true;
                CallMethod(mb, m, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError(kind + name + " has no receiver!", go);
        }

        private static void CollectActive(GameObject go, List<Component> list)
        {
            if (!go.activeInHierarchy) return;
            list.AddRange(go.m_components);
            foreach (Transform child in go.m_transform.m_children.ToArray()) CollectActive(child.m_gameObject, list);
        }

        // ---------------- coroutines ----------------
        internal static IEnumerator InvokeForRoutine(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value != null);
            if (m == null) return null;
            return CallMethod(mb, m, value) as IEnumerator;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine c = new Coroutine { m_routine = routine, m_owner = owner, m_methodName = methodName };
            s_coroutines.Add(c);
            StepCoroutine(c);
            return c;
        }

        private static void StepCoroutine(Coroutine c)
        {
            c.m_lastStepFrame = Time.frameCount;
            bool more;
            try { more = c.m_routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e, c.m_owner);
                more = false;
            }
            if (!more)
            {
                c.m_done = true;
                return;
            }
            object y = c.m_routine.Current;
            c.m_wait = y;
            WaitForSeconds w = y as WaitForSeconds;
            if (w != null) c.m_waitUntil = Time.time + w.m_seconds;
        }

        private static bool IsReady(Coroutine c)
        {
            object y = c.m_wait;
            if (y is WaitForEndOfFrame) return false;
            if (c.m_lastStepFrame >= Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c.m_waitUntil;
            if (y is Coroutine) return ((Coroutine)y).m_done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is WWW) return ((WWW)y).isDone;
            return true;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy)
                {
                    c.m_done = true;
                    continue;
                }
                bool ready = endOfFrame ? c.m_wait is WaitForEndOfFrame : IsReady(c);
                if (ready) StepCoroutine(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine, Coroutine which)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (c.m_owner != owner || c.m_done) continue;
                if (name != null && c.m_methodName != name) continue;
                if (routine != null && c.m_routine != routine) continue;
                if (which != null && c != which) continue;
                c.m_done = true;
            }
        }

        // ---------------- scenes ----------------
        private static SceneInfo FindScene(int index, string name)
        {
            foreach (SceneInfo s in s_scenes)
                if ((name == null && s.index == index) || (name != null && s.name == name)) return s;
            return null;
        }

        internal static void RequestLoad(int index, string name)
        {
            SceneInfo s = FindScene(index, name);
            if (s == null)
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_pendingSingleLoad = s;
        }

        internal static AsyncOperation RequestAdditiveLoad(int index, string name)
        {
            SceneInfo s = FindScene(index, name);
            AsyncOperation op = new AsyncOperation();
            if (s == null)
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                op.m_isDone = true;
                return op;
            }
            s_pendingAdditive.Add(new PendingAdditive { scene = s, op = op, frame = Time.frameCount });
            return op;
        }

        private static void ProcessLoads()
        {
            if (s_pendingSingleLoad != null)
            {
                SceneInfo s = s_pendingSingleLoad;
                s_pendingSingleLoad = null;
                LoadSingle(s);
            }
            foreach (PendingAdditive p in s_pendingAdditive.ToArray())
            {
                if (p.frame >= Time.frameCount) continue;
                s_pendingAdditive.Remove(p);
                BuildScene(p.scene.build);
                Effect("scene loaded additively: " + p.scene.name);
                p.op.m_isDone = true;
            }
        }

        private static void LoadSingle(SceneInfo s)
        {
            if (s == null)
            {
                Debug.LogError("Level couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in SceneGameObjects())
                if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
            // No OnLevelWasLoaded message follows the build; Unity sends it to scripts once a
            // level has loaded.
            BuildScene(s.build);
            Effect("scene loaded: " + s.name + " (" + s.index + ")");
        }

        internal static Object[] OpenBundle(string name)
        {
            Func<Object[]> build;
            if (!s_bundles.TryGetValue(name, out build)) return null;
            return BuildAsset(build);
        }

        // ---------------- Instantiate ----------------
        internal static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null) return original.CloneAsset();
            GameObject source = go ?? comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            s_deferDepth++;
            int start = s_deferredWake.Count;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map, pairs);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs) CopyComponent(p.Key, p.Value, map);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    FillSerializedFields(p.Value);
                    p.Value.OnCloned();
                }
            }
            finally { s_deferDepth--; }
            WakeDeferred(start);
            return go != null ? (Object)clone : map[comp];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_activeSelf = src.m_activeSelf;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (src.transform is RectTransform) ((RectTransform)dst.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            if (parent != null)
            {
                dst.transform.m_parent = parent;
                parent.m_children.Add(dst.transform);
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(dst, n);
                n.OnAttached();
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
                s_deferredWake.Add(n);
            }
            foreach (Transform child in src.transform.m_children.ToArray())
                CloneTree(child.m_gameObject, dst.transform, map, pairs);
            return dst;
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            dst.name = src.name;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engineType && !IsSerializedField(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if ((object)uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string || depth > 8) return v;
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in src) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                // Every instance field of a serializable class is copied, private and
                // NonSerialized ones included, and objects of other plain classes are shared by
                // reference; a Unity clone carries only the serialized fields, so the rest start
                // at their default values.
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        // ---------------- serialized fields ----------------
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        private static bool IsSerializableType(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == typeof(Engine).Assembly;
            if (allowCollections && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
            if (allowCollections && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Unity never leaves these serialized fields null: arrays and lists become empty, strings
        // become "", serializable classes get an instance.
        internal static void FillSerializedFields(object obj) { Fill(obj, 0); }

        private static void Fill(object obj, int depth)
        {
            if (depth > 6) return;
            for (Type t = obj.GetType(); t != null && t.Assembly != typeof(Engine).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerializedField(f)) continue;
                    object v = f.GetValue(obj);
                    Type ft = f.FieldType;
                    if (v == null)
                    {
                        if (ft == typeof(string)) v = string.Empty;
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType) v = Activator.CreateInstance(ft);
                        else if (!typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(ft);
                        else continue;
                        f.SetValue(obj, v);
                    }
                    if (!ft.IsArray && !ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && !ft.IsGenericType)
                        Fill(v, depth + 1);
                }
            }
        }
    }
}
