// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
// Engine is the host's side of it: scenes, prefabs, the frame loop and the keys held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop and the registry of live objects, driven by the host.</summary>
    public static partial class Engine
    {
        public const float FrameStep = 1f / 60f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        private static int pendingScene = -1;
        internal static int activeScene = -1;
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        /// <summary>Set by Application.Quit; the host ends the run after the frame.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers a scene in build order, with the code that makes its objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Destroys every object and forgets scenes, time and keys, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in new List<GameObject>(objects)) DestroyNow(go);
            objects.Clear();
            scenes.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            held.Clear();
            heldBefore.Clear();
            pendingScene = -1;
            activeScene = -1;
            QuitRequested = false;
            Time.Reset();
            Random.InitState(0);
            Physics.Reset();
        }

        /// <summary>Loads a registered scene at once, as the start of the game does.</summary>
        public static void LoadScene(string name) => Load(SceneIndex(name));

        /// <summary>Makes an object outside every scene: nothing in it runs or is found until Instantiate copies it.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            bool wasLoading = loading;
            loading = true;
            GameObject go = new GameObject(name, components);
            go.prefab = true;
            loading = wasLoading;
            return go;
        }

        /// <summary>Runs one frame with these keys and buttons held.</summary>
        public static void Frame(params KeyCode[] keys)
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
            Time.Advance(FrameStep);

            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.awoken && !behaviour.started && behaviour.isActiveAndEnabled && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }

            // Physics here advances once per frame by that frame's whole delta, whereas Unity
            // steps it in fixed-size increments of Time.fixedDeltaTime, sometimes several times or
            // none in one frame, and calls FixedUpdate with each step; this stub never sends
            // FixedUpdate.
            if (Time.deltaTime > 0f) Physics.Simulate(Time.deltaTime);

            // Only Update is sent in this pass, and no LateUpdate pass follows later in the frame,
            // unlike Unity, which calls LateUpdate on every active and enabled script after all
            // Update calls and coroutines.
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled && !behaviour.destroyed)
                {
                    SendMessage(behaviour, "Update");
                }
            }

            foreach (Coroutine routine in new List<Coroutine>(coroutines))
            {
                if (!routine.done && routine.Ready()) routine.Step();
            }

            foreach (var call in new List<(MonoBehaviour target, string method, float due)>(invokes))
            {
                if (call.due > Time.time) continue;
                invokes.Remove(call);
                if (!call.target.destroyed) SendMessage(call.target, call.method);
            }

            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component component in new List<Component>(go.components))
                {
                    if (!component.destroyed) component.EngineUpdate();
                }
            }

            foreach (Coroutine routine in new List<Coroutine>(coroutines))
            {
                if (!routine.done && routine.waitingOn is WaitForEndOfFrame) routine.Step();
            }
            coroutines.RemoveAll(c => c.done);

            DestroyDue();

            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
        }

        private static void DestroyDue()
        {
            foreach (var entry in new List<(Object target, float due)>(destroys))
            {
                if (entry.due > Time.time) continue;
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = index;
        }

        private static void Load(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("No scene " + index);
            foreach (GameObject go in new List<GameObject>(objects))
            {
                if (!go.destroyed && !go.Root.dontDestroyOnLoad && !go.IsPrefab && go.transform.parent == null) DestroyNow(go);
            }
            activeScene = index;
            int first = objects.Count;
            loading = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (!go.destroyed && !go.IsPrefab && go.activeInHierarchy) AwakeAll(go);
            }
            // What the scene's Awake calls destroyed goes before any Start runs.
            DestroyDue();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>The objects of the scene and those kept across loads, without prefabs.</summary>
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in new List<GameObject>(objects))
            {
                if (!go.destroyed && !go.IsPrefab) yield return go;
            }
        }

        /// <summary>Active components of one type, as the Find calls see them.</summary>
        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) yield return self;
                foreach (Component component in new List<Component>(go.components))
                {
                    if (component is T found && !component.destroyed) yield return found;
                }
            }
        }

        private static List<MonoBehaviour> Behaviours() => new List<MonoBehaviour>(FindAll<MonoBehaviour>());

        internal static void Added(Component component)
        {
            GameObject go = component.gameObject;
            if (!loading && !go.IsPrefab && go.activeInHierarchy && component is MonoBehaviour behaviour) Awake(behaviour);
        }

        private static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            SendMessage(behaviour, "Awake");
        }

        private static void AwakeAll(GameObject go)
        {
            foreach (Component component in new List<Component>(go.components))
            {
                if (component is MonoBehaviour behaviour && !component.destroyed && go.activeInHierarchy) Awake(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy) AwakeAll(child.gameObject);
            }
        }

        /// <summary>
        /// Activating an object here only sends Awake to scripts that have not yet had it, and
        /// deactivating only stops coroutines, unlike Unity, which also sends OnEnable on
        /// activation and OnDisable on deactivation to the object's enabled scripts.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.destroyed || go.IsPrefab || loading) return;
            if (nowActive)
            {
                AwakeAll(go);
                return;
            }
            foreach (Coroutine routine in coroutines)
            {
                if (IsUnder(routine.owner.gameObject, go)) routine.Stop();
            }
        }

        internal static bool IsUnder(GameObject go, GameObject ancestor)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (ReferenceEquals(t.gameObject, ancestor)) return true;
            }
            return false;
        }

        /// <summary>Calls a method by name, looked for on the most derived class first and then on its bases.</summary>
        internal static bool SendMessage(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == method && candidate.GetParameters().Length == args.Length)
                        {
                            info = candidate;
                            break;
                        }
                    }
                }
                methods[(type, method)] = info;
            }
            if (info == null) return false;
            try
            {
                object result = info.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour) StartCoroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        /// <summary>Calls a method by name on every script of the object.</summary>
        internal static void SendToScripts(GameObject go, string method, params object[] args)
        {
            foreach (Component component in new List<Component>(go.components))
            {
                if (component is MonoBehaviour script && !script.destroyed) SendMessage(script, method, args);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void CoroutineFinished(Coroutine finished)
        {
            foreach (Coroutine waiting in new List<Coroutine>(coroutines))
            {
                if (!waiting.done && ReferenceEquals(waiting.waitingOn, finished)) waiting.Step();
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time.time + delay));

        internal static void Destroy(Object target, float delay)
        {
            if (ReferenceEquals(target, null)) return;
            destroys.Add((target, Time.time + delay));
        }

        /// <summary>
        /// Destroying here sets the destroyed flags, unparents the object, drops it from the
        /// registry and stops its coroutines, but sends no OnDisable or OnDestroy to the scripts,
        /// unlike Unity, which calls OnDestroy on each destroyed script and OnDisable on those that
        /// were enabled.
        /// </summary>
        private static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.destroyed = true;
                foreach (Component component in go.components) component.destroyed = true;
                go.transform.SetParent(null, true);
                objects.Remove(go);
            }
            else if (target is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
            foreach (Coroutine routine in coroutines)
            {
                if (routine.owner.destroyed) routine.Stop();
            }
        }
    }
}
