// Stand-in for World Streamer (global namespace): streamers that "load" their collection's scenes a few at a time once a player is set, and the loading screen that reports when all are in.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SceneCollection : MonoBehaviour
{
    public string prefixScene = "";
    public List<string> names = new List<string>();
    public float xSize = 100f;
    public float ySize = 100f;
    public float zSize = 100f;
}

public class Streamer : MonoBehaviour
{
    public static string STREAMERTAG = "SceneStreamer";

    public SceneCollection sceneCollection;
    public Transform player;
    public int maxParallelSceneLoading = 1;
    public int sceneLoadWaitFrames = 2;
    public bool useLoadingRangeMin = true;
    [HideInInspector]
    public int PositionX;
    [HideInInspector]
    public int PositionY;
    [HideInInspector]
    public int PositionZ;

    // Scene name -> the root object its scene registered (null until it registers).
    public readonly Dictionary<string, GameObject> LoadedScenes = new Dictionary<string, GameObject>();
    private int m_WaitedFrames;

    private List<string> SceneNames
    {
        get { return sceneCollection != null ? sceneCollection.names : new List<string>(); }
    }

    // 0..1: the share of the collection's scenes loaded; 1 when there is nothing to load.
    public float LoadingProgress
    {
        get
        {
            int total = SceneNames.Count;
            return total == 0 ? (player != null ? 1f : 0f) : (float)LoadedScenes.Count / total;
        }
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }
        if (sceneCollection != null)
        {
            Vector3 p = player.position;
            PositionX = Mathf.FloorToInt(p.x / sceneCollection.xSize);
            PositionY = Mathf.FloorToInt(p.y / sceneCollection.ySize);
            PositionZ = Mathf.FloorToInt(p.z / sceneCollection.zSize);
        }
        if (++m_WaitedFrames < sceneLoadWaitFrames)
        {
            return;
        }
        m_WaitedFrames = 0;
        int started = 0;
        foreach (string name in SceneNames)
        {
            string scene = name.Replace(".unity", string.Empty);
            if (started >= Mathf.Max(1, maxParallelSceneLoading))
            {
                break;
            }
            if (!LoadedScenes.ContainsKey(scene))
            {
                LoadedScenes[scene] = null;
                started++;
            }
        }
    }

    public void AddSceneGO(string sceneName, GameObject sceneGO)
    {
        LoadedScenes[sceneName] = sceneGO;
    }

    public void UnloadAllScenes()
    {
        foreach (GameObject go in LoadedScenes.Values)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        LoadedScenes.Clear();
    }
}

public class UILoadingStreamer : MonoBehaviour
{
    public Streamer[] streamers = new Streamer[0];
    public UnityEvent onDone = new UnityEvent();
    public float progress;

    private void Update()
    {
        if (streamers.Length == 0)
        {
            return;
        }
        float sum = 0f;
        foreach (Streamer streamer in streamers)
        {
            sum += streamer != null ? streamer.LoadingProgress : 1f;
        }
        progress = sum / streamers.Length;
        if (progress >= 1f)
        {
            onDone.Invoke();
            enabled = false;
        }
    }
}

public class WorldMover : MonoBehaviour
{
    public static string WORLDMOVERTAG = "WorldMover";

    public readonly List<Transform> objectsToMove = new List<Transform>();

    public void AddObjectToMove(Transform objectToMove)
    {
        objectsToMove.Add(objectToMove);
    }
}

public class ColliderStreamerManager : MonoBehaviour
{
    public static string COLLIDERSTREAMERMANAGERTAG = "ColliderStreamerManager";

    // The game's ColliderScene components (that type lives in the game's assembly).
    public readonly List<MonoBehaviour> colliderScenes = new List<MonoBehaviour>();

    public void AddColliderScene(MonoBehaviour colliderScene)
    {
        colliderScenes.Add(colliderScene);
    }
}
