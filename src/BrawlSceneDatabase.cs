/*
 * Keeps an asset-held list of scene name strings, loaded lazily once from Resources, and hands
 * them out by index or as a random byte index.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[CreateAssetMenu]
public class BrawlSceneDatabase : SerializedScriptableObject
{

    [SerializeField]
    private List<string> m_Scenes;

    private static BrawlSceneDatabase instance;

    public static BrawlSceneDatabase Instance
    {
        get
        {
            if (!instance)
            {
                instance = (BrawlSceneDatabase)Resources.Load(nameof(BrawlSceneDatabase));
            }
            return instance;
        }
    }

    public int ItemCount { get { return m_Scenes.Count; } }

    public string GetSceneFromIndex(int index)
    {
        // An index past the end falls back to the first entry: with 3 scenes, index 5 returns
        // entry 0.
        if (index >= m_Scenes.Count)
        {
            return m_Scenes[0];
        }
        return m_Scenes[index];
    }

    public byte GetRandomScene()
    {
        // Integer Random.Range excludes its upper bound, so the result runs from 0 to Count-1.
        return (byte)Random.Range(0, m_Scenes.Count);
    }

    public void SetScenes(List<string> scenes)
    {
        m_Scenes = scenes;
    }
}
