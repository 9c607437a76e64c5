// Stand-in for the Unity engine's player loop: the object registry, the MonoBehaviour lifecycle, coroutines,
// invokes, destruction and scene loading (the engine can't be had here).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>One scene's bookkeeping: a loaded scene, the DontDestroyOnLoad scene, or a prefab asset.</summary>
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly bool isAsset;

        internal SceneData(string name, bool isAsset)
        {
            this.name = name;
            this.isAsset = isAsset;
        }
    }

    internal static class Engine
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            Operation
        }

        sealed class BuildContext
        {
            internal SceneData scene;
            internal readonly List<Component> created = new List<Component>();
        }

        sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
            internal bool cancelled;
        }

        sealed class SceneLoad
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
            internal int frame;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<SceneLoad> s_SceneLoads = new List<SceneLoad>();
        static readonly Stack<BuildContext> s_Builds = new Stack<BuildContext>();
        static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static SceneData s_DontDestroy = new SceneData("DontDestroyOnLoad", false);
        static SceneData s_ActiveScene = new SceneData("", false);
        static int s_Stamp;
        static float s_FixedAccumulator;

        internal static event Action Tick;

        internal static SceneData ActiveScene => s_ActiveScene;

        // ---- objects and components ----

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            go.m_Scene = s_Builds.Count > 0 ? s_Builds.Peek().scene : s_ActiveScene;
        }

        internal static IEnumerable<GameObject> LiveObjects() =>
            s_Objects.Where(g => !g.m_Destroyed && !g.m_Scene.isAsset).ToList();

        internal static IEnumerable<GameObject> ObjectsIn(SceneData scene) =>
            s_Objects.Where(g => !g.m_Destroyed && g.m_Scene == scene).ToList();

        internal static IEnumerable<GameObject> RootObjects() => LiveObjects().Where(g => g.transform.m_Parent == null);

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return go.transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type.Name + " can't be added");
                return null;
            }
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_GameObject = go;
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            ctor.Invoke(c, null);
            go.m_Components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
                s_Behaviours.Add(mb);
            if (s_Builds.Count > 0)
                s_Builds.Peek().created.Add(c);
            else if (mb != null && go.activeInHierarchy)
                AwakeAndEnable(mb);
            return c;
        }

        // The object asked is always searched; its children only while active, unless includeInactive.
        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive, bool isChild = false)
        {
            if (isChild && !includeInactive && !go.activeInHierarchy)
                yield break;
            foreach (var c in go.m_Components.ToList())
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    yield return c;
            foreach (var child in go.transform.m_Children.ToList())
                foreach (var c in ComponentsInChildren(child.m_GameObject, type, includeInactive, true))
                    yield return c;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        /// <summary>The active object with that name, or the path A/B (B whose parent is A).</summary>
        internal static GameObject Find(string nameOrPath)
        {
            var parts = nameOrPath.Trim('/').Split('/');
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                    continue;
                var t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.name != parts[i])
                        break;
                }
                if (i < 0)
                    return go;
            }
            return null;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.m_Children.ToList())
                foreach (var g in Subtree(child.m_GameObject))
                    yield return g;
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("SetParent: a transform can't be its own ancestor");
                return;
            }
            var go = t.m_GameObject;
            bool wasActive = go.activeInHierarchy;
            var position = t.position;
            var rotation = t.rotation;
            var scale = t.lossyScale;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(t);
                foreach (var g in Subtree(go))
                    g.m_Scene = parent.m_GameObject.m_Scene;
            }
            if (worldPositionStays)
            {
                t.position = position;
                t.rotation = rotation;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                t.localScale = new Vector3(ps.x != 0f ? scale.x / ps.x : 0f, ps.y != 0f ? scale.y / ps.y : 0f, ps.z != 0f ? scale.z / ps.z : 0f);
            }
            ActivationChanged(go, wasActive);
        }

        internal static void MoveToDontDestroy(GameObject go)
        {
            if (go.transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.m_Scene.isAsset)
                return;
            foreach (var g in Subtree(go))
                g.m_Scene = s_DontDestroy;
        }

        // ---- lifecycle ----

        /// <summary>The method of that name that Unity would call: the lifecycle ones without parameters (the
        /// application messages with one), the others (Invoke, StartCoroutine) with at most one.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (s_Methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= MaxParameters(name) && !m.IsGenericMethodDefinition).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == 0) ?? candidates.FirstOrDefault();
                if (found != null)
                    break;
            }
            s_Methods[key] = found;
            return found;
        }

        static readonly HashSet<string> s_Lifecycle = new HashSet<string>
        {
            "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationQuit"
        };

        static int MaxParameters(string name) => s_Lifecycle.Contains(name) ? 0 : 1;

        static object Invoke(MonoBehaviour mb, MethodInfo method, object arg)
        {
            try
            {
                var ps = method.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var method = FindMethod(mb.GetType(), name);
            return method == null ? null : Invoke(mb, method, arg);
        }

        /// <summary>Calls the named method (any visibility) for Invoke and StartCoroutine(string).</summary>
        internal static object CallByName(MonoBehaviour mb, string name, object arg)
        {
            var method = FindMethod(mb.GetType(), name);
            if (method == null)
            {
                Debug.LogError(mb.GetType().Name + " has no method " + name);
                return null;
            }
            return Invoke(mb, method, arg);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_OnEnabled && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled)
                return;
            mb.m_OnEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value)
                return;
            bool wasActive = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            ActivationChanged(go, wasActive);
        }

        static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (s_Builds.Count > 0 || go.m_Destroyed || wasActive == go.activeInHierarchy)
                return;
            if (!wasActive)
            {
                foreach (var g in Subtree(go).ToList())
                    foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToList())
                        if (!mb.m_Destroyed && g.activeInHierarchy)
                            AwakeAndEnable(mb);
            }
            else
            {
                foreach (var g in Subtree(go).Where(g => g == go || WasActiveUnder(g, go)).ToList())
                    foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToList())
                    {
                        StopCoroutines(mb, c => true);
                        Disable(mb);
                    }
            }
        }

        static bool WasActiveUnder(GameObject g, GameObject top)
        {
            for (var t = g.transform; t != null && t.m_GameObject != top; t = t.m_Parent)
                if (!t.m_GameObject.m_ActiveSelf)
                    return false;
            return true;
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value)
                return;
            b.m_Enabled = value;
            var mb = b as MonoBehaviour;
            if (mb == null || s_Builds.Count > 0 || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
                return;
            if (value && !mb.m_OnEnabled)
            {
                mb.m_OnEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!value)
                Disable(mb);
        }

        internal static void SendApplicationMessage(string name, object value)
        {
            foreach (var mb in s_Behaviours.ToList())
                if (!mb.m_Destroyed && mb.m_OnEnabled)
                    Call(mb, name, value);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj) => s_PendingDestroy.Add(obj);

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying)
                return;
            obj.m_Dying = true;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    t.m_Dying = false;
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        if (mb.m_Awoken)
                            Call(mb, "OnDestroy");
                        Forget(mb);
                    }
                    c.m_Destroyed = true;
                    c.m_GameObject.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = Subtree(go).ToList();
            if (go.activeInHierarchy)
            {
                foreach (var g in all.Where(g => g.activeInHierarchy).ToList())
                    foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToList())
                        Disable(mb);
            }
            foreach (var g in all)
                g.m_Dying = true;
            foreach (var g in all)
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToList())
                    if (mb.m_Awoken)
                        Call(mb, "OnDestroy");
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            foreach (var g in all)
                g.m_Destroyed = true;
            foreach (var g in all)
                foreach (var c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb)
                        Forget(mb);
                }
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            CancelInvoke(mb, null);
            s_Behaviours.Remove(mb);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.m_Wait = Wait.None;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitStamp = s_Stamp;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        co.m_Wait = Wait.Seconds;
                        co.m_WaitUntil = Time.time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.m_Wait = Wait.FixedUpdate;
                        return;
                    case Coroutine inner:
                        if (inner.m_Done)
                            continue;
                        co.m_Wait = Wait.Coroutine;
                        co.m_WaitCoroutine = inner;
                        inner.m_Waiters.Add(co);
                        return;
                    case AsyncOperation op:
                        co.m_Wait = Wait.Operation;
                        co.m_WaitOperation = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = Wait.NextFrame;
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (var waiter in co.m_Waiters.ToList())
                if (!waiter.m_Done && waiter.m_Wait == Wait.Coroutine && waiter.m_WaitCoroutine == co)
                    Step(waiter);
            co.m_Waiters.Clear();
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner && !co.m_Done && which(co))
                    co.m_Done = true;
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            s_Stamp++;
            foreach (var co in s_Coroutines.ToList())
                if (!co.m_Done && ready(co))
                    Step(co);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in s_Invokes)
                if (i.owner == (object)owner && (method == null || i.method == method))
                    i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            s_Invokes.Any(i => !i.cancelled && i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToList())
            {
                if (i.cancelled || Time.time < i.due - 1E-05f)
                    continue;
                if (i.rate > 0f)
                    i.due += i.rate;
                else
                    i.cancelled = true;
                if (!i.owner.m_Destroyed)
                    CallByName(i.owner, i.method, null);
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        // ---- the frame ----

        internal static void Post(Action action) => s_Posted.Enqueue(action);

        internal static void Frame(float deltaTime, Action input = null)
        {
            Time.BeginFrame(deltaTime);
            while (s_Posted.TryDequeue(out var action))
                Guard(action);
            foreach (var handler in Tick?.GetInvocationList() ?? new Delegate[0])
                Guard((Action)handler);
            RunStarts();
            // Input is handled where the event system handles it: after the frame's Start calls.
            if (input != null)
                Guard(input);
            s_FixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // At most 20 fixed steps run in one frame, and any surplus stays in the accumulator
            // for later frames; Unity bounds the catch-up by Time.maximumDeltaTime instead, and no
            // physics is simulated in these steps.
            for (int steps = 0; s_FixedAccumulator >= Time.fixedDeltaTime && steps < 20; steps++)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var mb in Runnable())
                    Call(mb, "FixedUpdate");
                ResumeCoroutines(c => c.m_Wait == Wait.FixedUpdate && c.m_WaitStamp < s_Stamp);
            }
            Time.deltaTime = frameDelta;
            foreach (var mb in Runnable())
                Call(mb, "Update");
            ResumeCoroutines(c =>
                c.m_WaitFrame < Time.frameCount && (c.m_Wait == Wait.NextFrame
                    || c.m_Wait == Wait.Seconds && Time.time >= c.m_WaitUntil - 1E-05f
                    || c.m_Wait == Wait.Operation && c.m_WaitOperation.isDone));
            RunInvokes();
            foreach (var mb in Runnable())
                Call(mb, "LateUpdate");
            // With no rendering here, end-of-frame coroutines resume right after LateUpdate.
            ResumeCoroutines(c => c.m_Wait == Wait.EndOfFrame && c.m_WaitStamp < s_Stamp);
            RunDestroys();
            RunSceneLoads();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static IEnumerable<MonoBehaviour> Runnable()
        {
            foreach (var mb in s_Behaviours.ToList())
                if (!mb.m_Destroyed && mb.m_OnEnabled && mb.m_Started)
                    yield return mb;
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                var pending = s_Behaviours.Where(mb => mb.m_OnEnabled && !mb.m_Started && !mb.m_Destroyed).ToList();
                if (pending.Count == 0)
                    return;
                foreach (var mb in pending)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_OnEnabled)
                        continue;
                    mb.m_Started = true;
                    if (Call(mb, "Start") is IEnumerator routine)
                        StartCoroutine(mb, routine, "Start");
                }
            }
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100 && s_PendingDestroy.Count > 0; round++)
            {
                var due = s_PendingDestroy.ToList();
                s_PendingDestroy.Clear();
                foreach (var obj in due)
                    DestroyNow(obj);
            }
        }

        // ---- scenes and prefabs ----

        internal static void RegisterScene(string name, Action build) => s_SceneBuilders[name] = build;

        internal static void RegisterPrefab(string name, Func<GameObject> build)
        {
            s_PrefabBuilders[name] = build;
            s_Prefabs.Remove(name);
        }

        internal static IEnumerable<string> PrefabNames => s_PrefabBuilders.Keys.ToList();

        internal static void QueueSceneLoad(string name, LoadSceneMode mode, AsyncOperation operation) =>
            s_SceneLoads.Add(new SceneLoad { name = name, mode = mode, operation = operation, frame = Time.frameCount });

        static void RunSceneLoads()
        {
            foreach (var load in s_SceneLoads.ToList())
            {
                if (load.operation != null)
                {
                    // A queued load runs at the earliest on the frame after it was queued,
                    // whatever the scene's size; Unity may spread it over several frames.
                    if (load.frame >= Time.frameCount)
                        continue;
                    if (!load.operation.allowSceneActivation)
                    {
                        load.operation.m_Progress = 0.9f;
                        continue;
                    }
                }
                s_SceneLoads.Remove(load);
                LoadScene(load.name, load.mode);
                load.operation?.Complete();
            }
        }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!s_SceneBuilders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var root in RootObjects().Where(g => g.m_Scene != s_DontDestroy).ToList())
                    DestroyNow(root);
            var scene = new SceneData(name, false);
            if (mode == LoadSceneMode.Single)
                s_ActiveScene = scene;
            Build(scene, () =>
            {
                build();
                return null;
            });
            foreach (var handler in SceneManager.SceneLoadedHandlers)
                Guard(() => handler(new Scene(scene), mode));
        }

        /// <summary>The prefab registered under that name, built once as an inactive asset; null when none.</summary>
        internal static GameObject Prefab(string name)
        {
            if (name == null)
                return null;
            if (s_Prefabs.TryGetValue(name, out var prefab) && prefab)
                return prefab;
            if (!s_PrefabBuilders.TryGetValue(name, out var build))
                return null;
            prefab = Build(new SceneData(name, true), build);
            s_Prefabs[name] = prefab;
            return prefab;
        }

        /// <summary>Runs a builder with the lifecycle held back, fills the serialized references it left null,
        /// then (for a scene) runs Awake and OnEnable in order of creation.</summary>
        static GameObject Build(SceneData scene, Func<GameObject> build)
        {
            var context = new BuildContext { scene = scene };
            s_Builds.Push(context);
            GameObject result;
            try
            {
                result = build();
                Filler.Fill(context.created, scene);
            }
            finally
            {
                s_Builds.Pop();
            }
            if (!scene.isAsset)
                Activate(context.created);
            return result;
        }

        /// <summary>Runs an Instantiate with the lifecycle held back, then Awake/OnEnable (or hands them to the
        /// build around it).</summary>
        internal static T Cloning<T>(SceneData scene, Func<T> clone)
        {
            var context = new BuildContext { scene = scene };
            s_Builds.Push(context);
            T result;
            try
            {
                result = clone();
            }
            finally
            {
                s_Builds.Pop();
            }
            Activate(context.created);
            return result;
        }

        static void Activate(List<Component> created)
        {
            if (s_Builds.Count > 0)
            {
                s_Builds.Peek().created.AddRange(created);
                return;
            }
            foreach (var mb in created.OfType<MonoBehaviour>())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    AwakeAndEnable(mb);
        }

        internal static SceneData CurrentScene => s_Builds.Count > 0 ? s_Builds.Peek().scene : s_ActiveScene;

        // ---- reset ----

        internal static void Reset()
        {
            foreach (var root in RootObjects().ToList())
                DestroyNow(root);
            foreach (var go in s_Objects.ToList())
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components)
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_SceneLoads.Clear();
            s_Builds.Clear();
            s_SceneBuilders.Clear();
            s_PrefabBuilders.Clear();
            s_Prefabs.Clear();
            while (s_Posted.TryDequeue(out _))
            {
            }
            Tick = null;
            s_DontDestroy = new SceneData("DontDestroyOnLoad", false);
            s_ActiveScene = new SceneData("", false);
            s_FixedAccumulator = 0f;
            Time.Reset();
        }
    }
}
