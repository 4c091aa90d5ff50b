// Stand-in for Unity's player loop (Unity is not here): the host-facing Engine facade that builds scenes,
// awakens components, and runs frames (Start, Update, coroutines, LateUpdate, frame hooks, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Stand-ins and game code tick here each frame, after Update and before coroutines (scaled delta time).</summary>
        public static event Action<float> FrameHooks;
        /// <summary>JSON ScriptableObjects are read from &lt;ResourcesFolder&gt;/&lt;path&gt;.json.</summary>
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>The PlayerPrefs file lives here.</summary>
        public static string DataFolder = "data";

        internal static int buildingAssets;
        private static int deferDepth;
        private static bool inTick;
        private static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        private static List<MonoBehaviour> live = new List<MonoBehaviour>();
        private static List<GameObject> roots = new List<GameObject>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Scene keptScene = new Scene(-1, "DontDestroyOnLoad", -1);
        internal static Scene activeScene = new Scene(0, "", -1);
        private static int lastScene;
        private static Action sceneToLoad;
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        // ---------------------------------------------------------------- host-facing API

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;
        public static void PressKey(KeyCode key) => keysNext.Add(key);
        public static IEnumerable<GameObject> Roots() => roots.ToArray();

        /// <summary>Objects created inside the using-scope are assets (prefabs): never alive until Instantiate'd.</summary>
        public static IDisposable BuildingAssets()
        {
            buildingAssets++;
            return new Scope(() => buildingAssets--);
        }

        /// <summary>
        /// Each frame here runs only Start, Update, LateUpdate, the frame hooks and coroutines:
        /// FixedUpdate and OnGUI are never called, whereas Unity calls FixedUpdate on its fixed
        /// timestep and OnGUI while rendering.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            inTick = true;
            Time.Advance(deltaTime);
            keysDown = keysNext;
            keysNext = new HashSet<KeyCode>();
            RunStarts();
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.started && mb.onEnableCalled) Call(mb, "Update");
            }
            foreach (Action<float> hook in FrameHooks?.GetInvocationList() ?? new Delegate[0])
            {
                Guard(() => hook(Time.deltaTime));
            }
            StepCoroutines(false);
            foreach (AsyncOperation op in loads.ToArray()) op.Step();
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.started && mb.onEnableCalled) Call(mb, "LateUpdate");
            }
            StepCoroutines(true);
            // Unity carries out delayed Destroy calls after the Update loop and before rendering,
            // so before WaitForEndOfFrame coroutines resume. Here they run after those coroutines,
            // which still find the objects alive.
            foreach (var d in toDestroy.Where(d => d.time <= Time.time).ToArray())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            inTick = false;
            Action load = sceneToLoad;
            sceneToLoad = null;
            load?.Invoke();
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>OnApplicationQuit on every live script (also from Application.Quit); then HasQuit is true.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            // On quit, Unity then destroys every object and calls OnDisable and OnDestroy. Here
            // the objects stay alive and get no further message.
            HasQuit = true;
        }

        /// <summary>The application has quit: the host stops running frames.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Drops every object, scene, prefab, coroutine and queued key (for tests).</summary>
        public static void Reset()
        {
            pending = new List<MonoBehaviour>();
            live = new List<MonoBehaviour>();
            roots = new List<GameObject>();
            coroutines = new List<Coroutine>();
            toDestroy = new List<(Object, float)>();
            scenes.Clear();
            prefabs.Clear();
            loads.Clear();
            keysNext.Clear();
            keysDown.Clear();
            activeScene = new Scene(0, "", -1);
            sceneToLoad = null;
            HasQuit = false;
            deferDepth = buildingAssets = 0;
            FrameHooks = null;
            Time.Reset();
            Debug.unityLogger.logEnabled = true;
            Resources.cache.Clear();
            PlayerPrefs.Unload();
        }

        // ---------------------------------------------------------------- scenes

        /// <summary>The build index of the scene named (or of that index), or -1 with Unity's error when there is none.</summary>
        internal static int SceneIndex(string name, int index)
        {
            if (name != null) index = scenes.FindIndex(s => s.name == name);
            if (index >= 0 && index < scenes.Count) return index;
            Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings");
            return -1;
        }

        internal static void LoadScene(int index, Action loaded = null)
        {
            if (index < 0) return;
            Action load = () =>
            {
                BuildScene(index);
                loaded?.Invoke();
            };
            // As Unity, a load asked for during a frame happens when the frame ends.
            if (inTick) sceneToLoad = load;
            else load();
        }

        private static void BuildScene(int index)
        {
            foreach (GameObject root in roots.Where(r => r.rootScene.handle != keptScene.handle).ToArray())
            {
                DestroyNow(root);
            }
            activeScene = new Scene(++lastScene, scenes[index].name, index);
            using (Deferred())
            {
                scenes[index].build();
            }
        }

        internal static void KeepOnLoad(GameObject root) => root.rootScene = keptScene;

        // ---------------------------------------------------------------- objects

        internal static void ObjectCreated(GameObject go) => RootAdded(go, activeScene);

        internal static void RootAdded(GameObject go, Scene scene)
        {
            if (go.isAsset) return;
            go.rootScene = scene;
            roots.Add(go);
        }

        internal static void RootRemoved(GameObject go) => roots.Remove(go);

        /// <summary>Components added inside the scope (scene builder, Instantiate) awaken when it ends, in tree order.</summary>
        internal static IDisposable Deferred()
        {
            deferDepth++;
            return new Scope(EndDeferred);
        }

        private static void EndDeferred()
        {
            if (--deferDepth > 0) return;
            while (pending.Count > 0)
            {
                var batch = new HashSet<MonoBehaviour>(pending);
                var ordered = new List<MonoBehaviour>();
                foreach (Transform root in pending.Select(m => m.transform.root).Distinct().ToArray())
                {
                    foreach (GameObject g in Tree(root.gameObject, false))
                    {
                        ordered.AddRange(g.components.OfType<MonoBehaviour>().Where(batch.Contains));
                    }
                }
                pending = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in ordered) Serialized.Fill(mb);
                foreach (MonoBehaviour mb in ordered)
                {
                    if (!mb.destroyed && !mb.awakened && mb.go.activeInHierarchy) Awaken(mb);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.go.isAsset) return;
            if (deferDepth > 0)
            {
                pending.Add(mb);
                return;
            }
            Serialized.Fill(mb);
            if (mb.go.activeInHierarchy) Awaken(mb);
        }

        private static void Awaken(MonoBehaviour mb)
        {
            mb.awakened = true;
            live.Add(mb);
            Call(mb, "Awake");
            if (!mb.destroyed && mb.enabled && mb.go.activeInHierarchy && !mb.onEnableCalled) Enable(mb);
        }

        private static void Enable(MonoBehaviour mb)
        {
            mb.onEnableCalled = true;
            Call(mb, "OnEnable");
        }

        private static void Disable(MonoBehaviour mb)
        {
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awakened || !mb.go.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnableCalled) Enable(mb);
            else if (!mb.enabled && mb.onEnableCalled) Disable(mb);
        }

        /// <summary>The object's activeInHierarchy may have changed from <paramref name="was"/>: wake, enable or disable its tree.</summary>
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was || go.isAsset) return;
            foreach (GameObject g in Tree(go, true))
            {
                if (g.activeInHierarchy != now || g.destroyed) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (g.activeInHierarchy != now) break;
                    if (now && !mb.awakened)
                    {
                        if (deferDepth > 0)
                        {
                            if (!pending.Contains(mb)) pending.Add(mb);
                            continue;
                        }
                        Serialized.Fill(mb);
                        Awaken(mb);
                    }
                    else if (now && mb.enabled && !mb.onEnableCalled) Enable(mb);
                    else if (!now)
                    {
                        StopCoroutines(c => c.owner == mb);
                        if (mb.onEnableCalled) Disable(mb);
                    }
                }
            }
        }

        // The object and its descendants, parents first (only those sharing its activeSelf chain if activeOnly).
        private static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (activeOnly && !child.gameObject.activeSelf) continue;
                foreach (GameObject g in Tree(child.gameObject, activeOnly)) yield return g;
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!(obj is null)) toDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // Unity logs an error when asked to destroy a Transform, while here the call is
            // dropped without any message.
            if (obj is Transform) return;
            if (obj is Component c)
            {
                Unload(new[] { c });
                c.go.components.Remove(c);
                return;
            }
            if (!(obj is GameObject go))
            {
                obj.destroyed = true;
                return;
            }
            GameObject[] all = Tree(go, false).ToArray();
            Unload(all.SelectMany(g => g.components));
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            else roots.Remove(go);
            foreach (GameObject g in all) g.destroyed = true;
        }

        private static void Unload(IEnumerable<Component> components)
        {
            Component[] list = components.ToArray();
            MonoBehaviour[] mbs = list.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour mb in mbs)
            {
                StopCoroutines(c => c.owner == mb);
                if (mb.onEnableCalled) Disable(mb);
            }
            foreach (MonoBehaviour mb in mbs)
            {
                if (mb.awakened) Call(mb, "OnDestroy");
            }
            foreach (Component c in list) c.destroyed = true;
            live.RemoveAll(m => m.destroyed);
        }

        // ---------------------------------------------------------------- messages

        private static void RunStarts()
        {
            for (List<MonoBehaviour> todo; (todo = live.Where(m => !m.started && m.onEnableCalled).ToList()).Count > 0;)
            {
                foreach (MonoBehaviour mb in todo)
                {
                    if (mb.started || !mb.onEnableCalled) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, message, args);
            }
        }

        // Finds the message method by name as Unity does: private or public, declared on the class or a base class.
        private static MethodInfo FindMessage(Type type, string name, int args)
        {
            if (!messages.TryGetValue((type, name, args), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                }
                messages[(type, name, args)] = method;
            }
            return method;
        }

        private static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = FindMessage(mb.GetType(), name, args.Length);
            object result = null;
            if (method != null) Guard(() => result = method.Invoke(mb, args));
            return result;
        }

        // SendMessage: every script of the object with a method of that name, taking the value or nothing.
        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = FindMessage(mb.GetType(), name, 1);
                object[] args = method != null ? new[] { value } : new object[0];
                method = method ?? FindMessage(mb.GetType(), name, 0);
                if (method == null) continue;
                received = true;
                Guard(() => method.Invoke(mb, args));
            }
            return received;
        }

        // As Unity: an exception in a script is logged and the frame goes on.
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(which).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more = false, failed = true;
                Guard(() =>
                {
                    more = top.MoveNext();
                    failed = false;
                });
                co.done |= failed;   // as Unity, an exception ends the coroutine
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = top.Current;
                co.readyFrame = Time.frameCount + (co.waitFor is WaitForEndOfFrame ? 0 : 1);
                if (co.waitFor is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitFor is WaitForEndOfFrame != endOfFrame || Time.frameCount < co.readyFrame) continue;
                bool ready = co.waitFor switch
                {
                    WaitForSeconds _ => Time.time >= co.until,
                    Coroutine other => other.done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private sealed class Scope : IDisposable
        {
            private Action onDispose;
            public Scope(Action onDispose) { this.onDispose = onDispose; }
            public void Dispose() { onDispose?.Invoke(); onDispose = null; }
        }
    }
}
