// Stand-in for the Unity engine (UnityEngine): the frame loop (driver API), script messages, MonoBehaviour, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameDeltaTime = 1f / 60f;
        public static event Action BeforeFrame;

        // GameObjects created while this is true are prefab assets: never active in a scene (no Awake, no Update,
        // not found by Find*), kept across scene loads; Instantiate makes live copies of them.
        public static bool AssetMode;

        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static bool s_gameObjectsDirty;
        internal static readonly HashSet<Object> s_objects = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        private static readonly List<Behaviour> s_live = new List<Behaviour>();
        private static readonly List<Behaviour> s_starts = new List<Behaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, MethodInfo[]> s_lifecycle = new Dictionary<Type, MethodInfo[]>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
        private const int kFixedUpdate = 0, kUpdate = 1, kLateUpdate = 2;
        private static readonly string[] s_lifecycleNames = { "FixedUpdate", "Update", "LateUpdate" };

        public static bool IsAsset(GameObject go)
        {
            return (object)go != null && go.transform.root.gameObject.m_asset;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            BeforeFrame?.Invoke();
            Time.BeginFrame(FrameDeltaTime);
            Input.NextFrame();
            while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixedStep();
                try
                {
                    RunPhase(kFixedUpdate);
                    ResumeCoroutines(Coroutine.kFixed);
                    try
                    {
                        Physics.Simulate(Time.fixedDeltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                finally
                {
                    Time.EndFixedStep();
                }
            }
            RunStarts();
            RunPhase(kUpdate);
            ResumeCoroutines(Coroutine.kFrame);
            RunInvokes();
            RunPhase(kLateUpdate);
            ResumeCoroutines(Coroutine.kEndOfFrame);
            RunDestroyQueue();
            Compact();
            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.m_destroyed && (object)go.transform.m_parent == null && !go.m_asset)
                {
                    go.DestroyNow();
                }
            }
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            Compact();
            Time.ResetAll();
            Input.ResetAll();
            SceneManagement.SceneManager.ResetState();
            Application.QuitRequested = false;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.fullScreen = true;
            AssetMode = false;
            lock (Debug.Lines)
            {
                Debug.Lines.Clear();
            }
        }

        // ---------------------------------------------------------------- lists

        internal static void AddLive(Behaviour b)
        {
            if (!b.m_inLiveList)
            {
                b.m_inLiveList = true;
                s_live.Add(b);
            }
            if (!b.m_started && !b.m_inStartList)
            {
                b.m_inStartList = true;
                s_starts.Add(b);
            }
        }

        private static void Compact()
        {
            s_live.RemoveAll(b =>
            {
                bool remove = !b.m_live || b.m_destroyed;
                if (remove)
                {
                    b.m_inLiveList = false;
                }
                return remove;
            });
            if (s_gameObjectsDirty)
            {
                s_gameObjectsDirty = false;
                s_gameObjects.RemoveAll(g => g.m_destroyed);
            }
            s_coroutines.RemoveAll(c => c.m_done);
            s_invokes.RemoveAll(i => i.cancelled);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t <= 0f && obj.m_destroyQueued)
            {
                return;
            }
            if (t <= 0f)
            {
                obj.m_destroyQueued = true;
            }
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        private static void RunDestroyQueue()
        {
            if (s_destroyQueue.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Object, float>> keep = new List<KeyValuePair<Object, float>>();
            foreach (KeyValuePair<Object, float> item in s_destroyQueue.ToArray())
            {
                if (item.Value <= Time.time + 1e-6f)
                {
                    if (!item.Key.m_destroyed)
                    {
                        item.Key.DestroyNow();
                    }
                }
                else
                {
                    keep.Add(item);
                }
            }
            s_destroyQueue.Clear();
            s_destroyQueue.AddRange(keep);
        }

        // ---------------------------------------------------------------- phases

        private static void RunStarts()
        {
            Behaviour[] pending = s_starts.ToArray();
            s_starts.Clear();
            foreach (Behaviour b in pending)
            {
                if (b.m_destroyed || b.m_started)
                {
                    b.m_inStartList = false;
                    continue;
                }
                if (!b.m_live)
                {
                    s_starts.Add(b);
                    continue;
                }
                b.m_inStartList = false;
                b.m_started = true;
                CallMessage(b, "Start");
            }
        }

        private static void RunPhase(int phase)
        {
            foreach (Behaviour b in s_live.ToArray())
            {
                if (!b.m_live || !b.m_started || b.m_destroyed)
                {
                    continue;
                }
                MethodInfo m = Lifecycle(b.GetType())[phase];
                if (m != null)
                {
                    Invoke(b, m, null);
                }
            }
        }

        private static MethodInfo[] Lifecycle(Type type)
        {
            if (!s_lifecycle.TryGetValue(type, out MethodInfo[] table))
            {
                table = new MethodInfo[s_lifecycleNames.Length];
                for (int i = 0; i < table.Length; i++)
                {
                    foreach (MethodInfo m in FindMethods(type, s_lifecycleNames[i]))
                    {
                        if (m.GetParameters().Length == 0)
                        {
                            table[i] = m;
                            break;
                        }
                    }
                }
                s_lifecycle[type] = table;
            }
            return table;
        }

        private static MethodInfo[] FindMethods(Type type, string name)
        {
            lock (s_methods)
            {
                if (!s_methods.TryGetValue((type, name), out MethodInfo[] found))
                {
                    List<MethodInfo> list = new List<MethodInfo>();
                    for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                                && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                            {
                                list.Add(m);
                            }
                        }
                    }
                    list.Sort((a, b) => a.GetParameters().Length.CompareTo(b.GetParameters().Length));
                    found = list.ToArray();
                    s_methods[(type, name)] = found;
                }
                return found;
            }
        }

        internal static bool CallMessage(Object target, string name)
        {
            return CallMessage(target, name, null, false);
        }

        // Calls the method `name` (0 parameters, or 1 when a value is given or allowed) on target; true if one was found.
        internal static bool CallMessage(Object target, string name, object value, bool allowParameter)
        {
            foreach (MethodInfo m in FindMethods(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 && (value == null || allowParameter))
                {
                    Invoke(target, m, null);
                    return true;
                }
                if (ps.Length == 1 && (value != null || allowParameter) && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(target, m, new[] { value });
                    return true;
                }
            }
            return false;
        }

        private static void Invoke(Object target, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_destroyed)
            {
                mb.StartCoroutine(routine);
            }
        }

        internal static void SendToAll(string name)
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.m_destroyed || go.m_asset)
                {
                    continue;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is Behaviour b && !b.m_destroyed)
                    {
                        CallMessage(b, name);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_owner);
                    co.Finish();
                    return;
                }
                if (co.m_done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        co.Finish();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.m_yieldFrame = Time.frameCount;
                co.m_waitFor = null;
                co.m_kind = Coroutine.kFrame;
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    co.m_kind = Coroutine.kSeconds;
                    co.m_until = Time.time + w.m_Seconds;
                }
                else if (y is WaitForFixedUpdate)
                {
                    co.m_kind = Coroutine.kFixed;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_kind = Coroutine.kEndOfFrame;
                }
                else if (y is Coroutine other)
                {
                    co.m_kind = Coroutine.kWait;
                    co.m_waitFor = other;
                }
                return;
            }
        }

        private static void ResumeCoroutines(int kind)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                MonoBehaviour owner = co.m_owner;
                if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
                {
                    co.Finish();
                    continue;
                }
                bool ready;
                if (kind == Coroutine.kFrame)
                {
                    ready = co.m_yieldFrame < Time.frameCount && (co.m_kind == Coroutine.kFrame
                        || (co.m_kind == Coroutine.kSeconds && Time.time >= co.m_until)
                        || (co.m_kind == Coroutine.kWait && ((object)co.m_waitFor == null || co.m_waitFor.m_done)));
                }
                else
                {
                    ready = co.m_kind == kind;
                }
                if (ready)
                {
                    Step(co);
                    ResumeWaiters(co);
                }
            }
        }

        private static void ResumeWaiters(Coroutine finished)
        {
            if (!finished.m_done)
            {
                return;
            }
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_done && co.m_kind == Coroutine.kWait && co.m_waitFor == finished && co.m_yieldFrame < Time.frameCount)
                {
                    Step(co);
                    ResumeWaiters(co);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (entry.cancelled)
                {
                    continue;
                }
                if (entry.owner.m_destroyed)
                {
                    entry.cancelled = true;
                    continue;
                }
                if (Time.time + 1e-6f < entry.time)
                {
                    continue;
                }
                if (entry.rate > 0f)
                {
                    entry.time += entry.rate;
                }
                else
                {
                    entry.cancelled = true;
                }
                if (!CallMessage(entry.owner, entry.name))
                {
                    Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.name + " couldn't be called.");
                }
            }
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour owner;
        public string name;
        public float time;
        public float rate;
        public bool cancelled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineInternal(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo found = null;
            for (Type t = GetType(); t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            if (found == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)found.Invoke(this, found.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutineInternal(routine, methodName);
        }

        private Coroutine StartCoroutineInternal(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_destroyed || (object)m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = this;
            co.m_root = routine;
            co.m_methodName = methodName;
            co.m_stack.Push(routine);
            m_coroutines.Add(co);
            EngineLoop.s_coroutines.Add(co);
            EngineLoop.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this)
            {
                routine.Finish();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
            {
                if (co.m_root == routine)
                {
                    co.Finish();
                }
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
            {
                if (co.m_methodName == methodName)
                {
                    co.Finish();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines.ToArray())
            {
                co.Finish();
            }
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (m_destroyed)
            {
                return;
            }
            EngineLoop.s_invokes.Add(new InvokeEntry { owner = this, name = methodName, time = Time.time + Math.Max(0f, time), rate = Math.Max(0f, repeatRate) });
        }

        public void CancelInvoke()
        {
            CancelInvoke(null);
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeEntry e in EngineLoop.s_invokes)
            {
                if (ReferenceEquals(e.owner, this) && (methodName == null || e.name == methodName))
                {
                    e.cancelled = true;
                }
            }
        }

        public bool IsInvoking()
        {
            return IsInvoking(null);
        }

        public bool IsInvoking(string methodName)
        {
            foreach (InvokeEntry e in EngineLoop.s_invokes)
            {
                if (!e.cancelled && ReferenceEquals(e.owner, this) && (methodName == null || e.name == methodName))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int kFrame = 0, kSeconds = 1, kFixed = 2, kEndOfFrame = 3, kWait = 4;
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal int m_kind;
        internal float m_until;
        internal int m_yieldFrame;
        internal Coroutine m_waitFor;
        internal bool m_done;

        internal Coroutine()
        {
        }

        internal void Finish()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            m_until = Time.realtimeSinceStartup + time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_until; }
        }
    }
}
