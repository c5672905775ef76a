// Stand-in for the Unity engine's player loop (stand-in only, not a Unity API): the host calls
// Player.Frame() to run one frame and Player.Quit() to quit. Messages are found by name on each
// behaviour (private methods too), as Unity finds them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the list of registered objects and runs the scene loop from it. Each Frame sends Start
    /// once and then Update to every enabled behaviour on an active object, then runs pending
    /// operations (each is dropped once it returns true) and coroutines, sends LateUpdate, performs
    /// queued destroys, clears key-down state and advances Time. Messages are looked up by
    /// reflection on name and argument count, and the result is cached per type, including "not
    /// found". Sets of awoken, started and enabled behaviours ensure that Awake, Start,
    /// OnEnable/OnDisable and OnDestroy each fire only once per transition.
    /// </summary>
    public static class Player
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly HashSet<Behaviour> s_Awoken = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> s_Started = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> s_Enabled = new HashSet<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Func<bool>> s_PendingOps = new List<Func<bool>>();

        /// <summary>Length of one frame in seconds, used by Frame() when no delta is given.</summary>
        public static float frameDelta = 1f / 30f;

        /// <summary>Counts the frames run so far, the current one included.</summary>
        internal static int frameIndex;

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static List<GameObject> SceneObjects() { return new List<GameObject>(s_Objects); }

        /// <summary>Runs one frame: Update, coroutines, LateUpdate, destroys; then Time advances.</summary>
        public static void Frame() { Frame(frameDelta); }
        public static void Frame(float deltaTime)
        {
            frameIndex++;
            var behaviours = LiveBehaviours();
            foreach (var b in behaviours)
            {
                if (!Alive(b)) continue;
                if (s_Started.Add(b)) Send(b, "Start");
                if (Alive(b)) Send(b, "Update");
            }
            for (int i = s_PendingOps.Count - 1; i >= 0; i--)
                if (s_PendingOps[i]()) s_PendingOps.RemoveAt(i);
            Coroutine.StepAll();
            foreach (var b in behaviours)
                if (Alive(b) && s_Started.Contains(b)) Send(b, "LateUpdate");
            FlushDestroys();
            Input.EndFrame();
            Time.Advance(deltaTime);
        }

        /// <summary>Runs frames until the condition holds or maxFrames have run; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Sends OnApplicationPause to every active behaviour, as Unity does when the app
        /// goes to or comes back from the background.</summary>
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Quits: OnApplicationQuit, Application.quitting, then every object is destroyed.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            Application.RaiseQuitting();
            foreach (var go in SceneObjects())
                if (go.transform.parent == null) DestroyNow(go);
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (var b in LiveBehaviours())
                if (Alive(b)) Send(b, message, args);
        }

        static bool Alive(Behaviour b) { return !b.m_Destroyed && b.m_Enabled && b.gameObject.activeInHierarchy; }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in s_Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour b && b.m_Enabled && !b.m_Destroyed) list.Add(b);
            }
            return list;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            if (!s_Methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length == args.Length) { method = m; break; }
                s_Methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                var result = method.Invoke(c, args);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>Awake then OnEnable, for a component whose object is active in the scene.</summary>
        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (s_Awoken.Add(b)) Send(b, "Awake");
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy && s_Enabled.Add(b)) Send(b, "OnEnable");
        }

        static void Disable(Behaviour b)
        {
            if (s_Enabled.Remove(b)) Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (b.m_Enabled) Awaken(b);
            else Disable(b);
        }

        /// <summary>Sends Awake/OnEnable to a new hierarchy (Instantiate) that is active.</summary>
        internal static void Activate(GameObject root)
        {
            if (root.isAsset || !root.activeInHierarchy) return;
            foreach (var c in new List<Component>(root.m_Components)) if (!c.m_Destroyed) Awaken(c);
            foreach (var child in new List<Transform>(root.transform.m_Children))
                if (child.gameObject.m_ActiveSelf) Activate(child.gameObject);
        }

        static void Deactivate(GameObject root)
        {
            foreach (var c in root.m_Components)
                if (c is Behaviour b) { Disable(b); if (b is MonoBehaviour mb) Coroutine.StopAll(mb); }
            foreach (var child in new List<Transform>(root.transform.m_Children))
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                if (!obj.m_Destroyed) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in new List<Transform>(go.transform.m_Children)) DestroyNow(child.gameObject);
                foreach (var c in new List<Component>(go.m_Components)) DestroyComponent(c);
                go.transform.SetParentInternal(null);
                s_Objects.Remove(go);
                go.m_Destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb) Coroutine.StopAll(mb);
                if (s_Awoken.Remove(b)) Send(b, "OnDestroy");
                s_Started.Remove(b);
            }
            c.m_Destroyed = true;
        }
    }
}
