// Stand-in for Unity's player loop: Behaviour and MonoBehaviour, the messages Unity sends (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Time, and the
// stand-in-only Engine.Step that a host calls to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                World.s_Version++;
                if (this is MonoBehaviour mb && gameObject.IsLive)
                {
                    if (value)
                        World.Activate(mb);
                    else
                        World.Deactivate(mb, false);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableSent;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            World.s_Coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.m_Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in World.s_Coroutines)
                if (c.m_Owner == this)
                    c.m_Done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Wait;
        float m_ResumeAt;
        int m_Frame;
        int m_FixedStep;
        bool m_YieldedAtEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready(World.Phase phase)
        {
            if (m_Done)
                return false;
            if (m_Wait is Coroutine inner)
                return phase == World.Phase.Update && inner.m_Done;
            if (m_Wait is WaitForSeconds)
                return phase == World.Phase.Update && Time.time >= m_ResumeAt;
            if (m_Wait is WaitForSecondsRealtime)
                return phase == World.Phase.Update && Time.realtimeSinceStartup >= m_ResumeAt;
            if (m_Wait is WaitForEndOfFrame)
                return phase == World.Phase.EndOfFrame && (Time.frameCount > m_Frame || !m_YieldedAtEndOfFrame);
            if (m_Wait is WaitForFixedUpdate)
                return phase == World.Phase.Fixed && World.s_FixedStep > m_FixedStep;
            return phase == World.Phase.Update && Time.frameCount > m_Frame;
        }

        /// <summary>Runs the routine to its next yield; a nested IEnumerator runs at once, inside it.</summary>
        internal void Resume()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                        m_Done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_Frame = Time.frameCount;
                m_FixedStep = World.s_FixedStep;
                m_YieldedAtEndOfFrame = World.s_Phase == World.Phase.EndOfFrame;
                if (current is WaitForSeconds w)
                    m_ResumeAt = Time.time + w.m_Seconds;
                else if (current is WaitForSecondsRealtime r)
                    m_ResumeAt = Time.realtimeSinceStartup + r.m_Seconds;
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Moves only when Step adds its realDelta, so it stays fixed within a frame; Unity reads
        /// the real clock at every call.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Stand-in only: the host's side of the player loop.</summary>
    public static class Engine
    {
        static float s_FixedAccumulator;

        /// <summary>Called once a frame after the scripts' Update, for plug-ins that tick themselves (tweens).</summary>
        internal static event Action onFrame;

        /// <summary>Runs one frame that lasted the given real time.</summary>
        public static void Step(float realDelta)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = realDelta;
            Time.unscaledTime += realDelta;
            Time.realtimeSinceStartup += realDelta;
            float delta = realDelta * Time.timeScale;
            Time.time += delta;
            Input.BeginFrame();

            s_FixedAccumulator += delta;
            // No cap on the number of fixed steps in one frame: a long realDelta runs as many
            // FixedUpdate steps as the time needs, while Unity limits it by Time.maximumDeltaTime,
            // which this stub lacks.
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                World.s_Phase = World.Phase.Fixed;
                World.CallStarts();
                World.Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                World.s_FixedStep++;
                World.RunCoroutines(World.Phase.Fixed);
            }

            // Time.deltaTime is the full scaled delta here, with no Time.maximumDeltaTime cap as
            // in Unity.
            Time.deltaTime = delta;
            World.s_Phase = World.Phase.Update;
            World.CallStarts();
            World.Broadcast("Update");
            World.RunCoroutines(World.Phase.Update);
            onFrame?.Invoke();
            World.Broadcast("LateUpdate");
            World.s_Phase = World.Phase.EndOfFrame;
            World.RunCoroutines(World.Phase.EndOfFrame);
            World.ProcessDestroy();
            SceneManagement.SceneManager.ProcessPending();
            World.s_Phase = World.Phase.Update;
        }

        /// <summary>Runs frames at the given rate until the given real time has passed.</summary>
        public static void Run(float seconds, float fps = 60)
        {
            int frames = Mathf.RoundToInt(seconds * fps);
            for (int i = 0; i < frames; i++)
                Step(1f / fps);
        }
    }

    static class World
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static Phase s_Phase = Phase.Update;
        internal static int s_FixedStep;

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Bumped by every change to what is live, so the lists below are made again only then.</summary>
        internal static int s_Version;
        static int s_LiveVersion = -1;
        static List<GameObject> s_Live;
        static int s_BehavioursVersion = -1;
        static List<MonoBehaviour> s_Behaviours;

        /// <summary>The live objects, parents before children; the list is not changed once handed out.</summary>
        internal static List<GameObject> LiveObjects()
        {
            if (s_LiveVersion != s_Version)
            {
                var result = new List<GameObject>();
                foreach (var root in s_Roots.ToArray())
                    CollectLive(root, result);
                s_Live = result;
                s_LiveVersion = s_Version;
            }
            return s_Live;
        }

        static void CollectLive(GameObject go, List<GameObject> result)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed)
                return;
            result.Add(go);
            foreach (var child in go.transform.m_Children)
                CollectLive(child.gameObject, result);
        }

        internal static HashSet<GameObject> CollectLive(GameObject go)
        {
            var set = new HashSet<GameObject>();
            if (go.IsLive)
            {
                var list = new List<GameObject>();
                CollectLive(go, list);
                set.UnionWith(list);
            }
            return set;
        }

        static void Subtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (var child in go.transform.m_Children)
                Subtree(child.gameObject, result);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose live state changed.</summary>
        internal static void ApplyLiveChange(GameObject go, HashSet<GameObject> before)
        {
            s_Version++;
            var all = new List<GameObject>();
            Subtree(go, all);
            foreach (var g in all)
            {
                bool now = g.IsLive;
                if (now == before.Contains(g))
                    continue;
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb))
                        continue;
                    if (now && g.IsLive)
                        Activate(mb);
                    else if (!now)
                        Deactivate(mb, true);
                }
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_EnableSent && mb.gameObject.IsLive && !mb.m_Destroyed)
            {
                mb.m_EnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Send(mb, "OnDisable");
            }
            if (stopCoroutines)
                mb.StopAllCoroutines();
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (s_Methods.TryGetValue((type, name), out m))
                return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && !candidate.IsAbstract)
                    {
                        m = candidate;
                        break;
                    }
                }
                if (m != null)
                    break;
            }
            s_Methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls the message by name, public or not, most derived first; an exception is logged.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null)
                return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            if (s_BehavioursVersion != s_Version)
            {
                var list = new List<MonoBehaviour>();
                foreach (var go in LiveObjects())
                    foreach (var c in go.m_Components)
                        if (c is MonoBehaviour mb && mb.m_Enabled && !mb.m_Destroyed)
                            list.Add(mb);
                s_Behaviours = list;
                s_BehavioursVersion = s_Version;
            }
            return s_Behaviours;
        }

        internal static void CallStarts()
        {
            foreach (var mb in LiveBehaviours())
            {
                if (mb.m_Started || !mb.m_EnableSent)
                    continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.IsLive)
                    Send(mb, message);
        }

        internal static void RunCoroutines(Phase phase)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.IsLive))
                    c.m_Done = true;
                if (c.Ready(phase))
                    c.Resume();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void ProcessDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var obj in list)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            s_Version++;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb)
                            DestroyBehaviour(mb);
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                else
                    s_Roots.Remove(go);
                foreach (var g in all)
                {
                    g.m_Destroyed = true;
                    foreach (var c in g.m_Components)
                        c.m_Destroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                    DestroyBehaviour(mb);
                comp.gameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            Deactivate(mb, true);
            if (mb.m_Awoken)
                Send(mb, "OnDestroy");
        }
    }
}
