// Stand-in for the Unity engine's player loop: the scene's root objects, script messages found by
// name (Awake, OnEnable, Start deferred to the next frame, Update, FixedUpdate, OnDestroy), Invoke,
// Destroy at the end of the frame and simulated time. The host (player/, tests) drives it with Frame().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Per-frame work of a stand-in component (animation clocks and the like).</summary>
    internal interface ITick { void Tick(float dt); }

    public static class Engine
    {
        private static List<GameObject> roots = new List<GameObject>();
        private static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static List<Object> destroyQueue = new List<Object>();
        private class Pending { public MonoBehaviour target; public string method; public float due; }
        private static List<Pending> invokes = new List<Pending>();
        private static Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        /// <summary>Stand-in systems (tweens) that advance once a frame.</summary>
        internal static event Action<float> Ticks;
        /// <summary>Stand-in systems that forget their state when the scene is reset.</summary>
        internal static event Action Resets;

        /// <summary>Empties the scene, the queues and the clock, as a new scene load does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllObjects().ToList())
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            roots.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            Time.time = 0;
            Input.Clear();
            Resets?.Invoke();
        }

        /// <summary>Runs one frame: pending Starts, FixedUpdate, Update, due Invokes, tweens and
        /// animations, then the objects destroyed during the frame are removed.</summary>
        public static void Frame()
        {
            RunStarts();
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_Started && Alive(mb)) CallMessage(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_Started && Alive(mb)) CallMessage(mb, "Update");
            RunInvokes();
            try { Ticks?.Invoke(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
            foreach (GameObject go in AllObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToList())
                        if (c is ITick t && !c.m_Destroyed && (!(c is Behaviour b) || b.m_Enabled))
                            try { t.Tick(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
            Input.EndFrame();
            ProcessDestroys();
        }
        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void Wait(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4));
            for (int i = 0; i < n; i++) Frame();
        }

        public static IReadOnlyList<GameObject> Roots() { return roots.Where(r => !r.m_Destroyed).ToList(); }
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static void MoveRoot(GameObject go, int i)
        {
            roots.Remove(go);
            roots.Insert(Math.Min(Math.Max(i, 0), roots.Count), go);
        }
        /// <summary>Every object in the scene, depth first, inactive ones included.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject r in roots.ToList())
                foreach (GameObject go in Subtree(r)) yield return go;
        }
        public static IEnumerable<GameObject> Subtree(GameObject root)
        {
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.gameObject.m_Destroyed) continue;
                yield return t.gameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }
        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour mb && mb.m_Enabled) list.Add(mb);
            return list;
        }
        private static bool Alive(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy;
        }

        /// <summary>What a person would see of a component, for the host's listing.</summary>
        public static string Describe(Component c) { return c.Describe() ?? c.GetType().Name; }

        internal static Component Create(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }

        /// <summary>Awake (once), then OnEnable and a deferred Start, for a component whose object is active.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                CallMessage(mb, "OnEnable");
                if (!mb.m_Started && !startQueue.Contains(mb)) startQueue.Add(mb);
            }
        }
        /// <summary>Wakes every component of an object that has just become active, after the whole tree exists.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in Subtree(go).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components.ToList()) Wake(c);
            }
        }
        /// <summary>The scripts of an object that has just become inactive get OnEnable again when it comes back.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour mb) mb.m_OnEnabled = false;
        }
        private static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                List<MonoBehaviour> now = startQueue.ToList();
                startQueue.Clear();
                foreach (MonoBehaviour mb in now)
                {
                    if (mb.m_Started || !Alive(mb)) continue;
                    mb.m_Started = true;
                    CallMessage(mb, "Start");
                }
            }
        }

        /// <summary>The most derived method of that name (private ones included) with that many parameters.</summary>
        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
                // A method of that name with other parameters still hides the base one.
                if (t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == name)) break;
            }
            messages[key] = found;
            return found;
        }
        /// <summary>Calls a script message; an exception is logged and the frame goes on, as in the engine.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, args.Length);
            if (m == null) return false;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
        /// <summary>Calls the named method on every script of the object, with the argument if it takes one.</summary>
        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (Component c in go.m_Components.ToList())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (value != null && FindMessage(mb.GetType(), method, 1) != null) CallMessage(mb, method, value);
                    else CallMessage(mb, method);
                }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new Pending { target = mb, method = method, due = Time.time + delay });
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(p => p.target == mb && p.method == method);
        }
        private static void RunInvokes()
        {
            foreach (Pending p in invokes.Where(p => p.due <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(p);
                if (p.target.m_Destroyed) continue;
                if (!CallMessage(p.target, p.method))
                    Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (o.m_Destroyed || o.m_DestroyQueued) return;
            o.m_DestroyQueued = true;
            destroyQueue.Add(o);
        }
        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> now = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in now)
                {
                    if (o.m_Destroyed) continue;
                    if (o is GameObject go) DestroyObject(go);
                    else if (o is Component c) DestroyComponent(c);
                    else o.m_Destroyed = true;
                }
            }
        }
        private static void DestroyObject(GameObject go)
        {
            List<GameObject> all = Subtree(go).ToList();
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToList()) EndScript(c);
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else roots.Remove(go);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            invokes.RemoveAll(p => p.target.m_Destroyed);
        }
        private static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            EndScript(c);
            c.m_Destroyed = true;
            c.gameObject.m_Components.Remove(c);
        }
        private static void EndScript(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_Awoken) CallMessage(mb, "OnDestroy");
        }
    }
}
