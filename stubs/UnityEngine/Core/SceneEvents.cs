// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.Events): scenes built by registered code, UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal int m_BuildIndex;
        internal string m_Name;

        public int buildIndex { get { return m_BuildIndex; } }
        public string name { get { return m_Name; } }
        public string path { get { return m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity"; } }
        public int handle { get { return m_Handle; } }
        public bool isLoaded { get { return m_Handle != 0; } }
        public bool IsValid() { return m_Handle != 0; }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            bool ddol = m_Handle == SceneManager.DontDestroyScene.m_Handle;
            if (m_Handle == SceneManager.GetActiveScene().m_Handle || ddol)
            {
                foreach (GameObject go in EngineLoop.s_gameObjects)
                {
                    if (!go.m_destroyed && !go.m_asset && (object)go.transform.m_parent == null && go.m_dontDestroy == ddol)
                    {
                        list.Add(go);
                    }
                }
            }
            return list.ToArray();
        }

        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
    }

    public static class SceneManager
    {
        private sealed class Entry
        {
            public int index;
            public string name;
            public Action build;
        }

        private static readonly List<Entry> s_registered = new List<Entry>();
        private static Scene s_active;
        private static Entry s_pending;
        private static int s_nextHandle = 1;
        internal static readonly Scene DontDestroyScene = new Scene { m_Handle = -1, m_BuildIndex = -1, m_Name = "DontDestroyOnLoad" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return s_active.IsValid() ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return s_registered.Count; } }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            s_registered.RemoveAll(e => e.index == buildIndex || e.name == name);
            s_registered.Add(new Entry { index = buildIndex, name = name, build = build });
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Request(s_registered.Find(e => e.index == sceneBuildIndex), sceneBuildIndex.ToString());
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            Request(s_registered.Find(e => e.name == sceneName || (e.name != null && e.name.EndsWith("/" + sceneName))), sceneName);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName);
        }

        private static void Request(Entry entry, string what)
        {
            if (entry == null)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            s_pending = entry;
        }

        internal static void ProcessPendingLoad()
        {
            Entry entry = s_pending;
            if (entry == null)
            {
                return;
            }
            s_pending = null;
            Scene old = s_active;
            foreach (GameObject go in EngineLoop.s_gameObjects.ToArray())
            {
                if (!go.m_destroyed && !go.m_asset && !go.m_dontDestroy && (object)go.transform.m_parent == null)
                {
                    go.DestroyNow();
                }
            }
            if (old.IsValid())
            {
                sceneUnloaded?.Invoke(old);
            }
            s_active = new Scene { m_Handle = s_nextHandle++, m_BuildIndex = entry.index, m_Name = entry.name };
            Time.LevelLoaded();
            try
            {
                entry.build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            activeSceneChanged?.Invoke(old, s_active);
            sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            s_active = default(Scene);
            s_pending = null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            m_calls.Clear();
        }

        public int GetPersistentEventCount()
        {
            return 0;
        }

        internal int ListenerCount
        {
            get { return m_calls.Count; }
        }

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                m_calls.Add(call);
            }
        }

        protected void Remove(Delegate call)
        {
            int i = m_calls.LastIndexOf(call);
            if (i >= 0)
            {
                m_calls.RemoveAt(i);
            }
        }

        protected Delegate[] Calls()
        {
            return m_calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
            }
        }
    }
}
