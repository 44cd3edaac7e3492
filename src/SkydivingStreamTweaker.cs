/*
 * Switches groups of streamers between skydiving and grounded settings: one group is disabled and
 * unloaded, another loses its minimum loading range, and a third loads more scenes at once. The
 * third group's original values are captured in Awake and put back by the grounded method, so that
 * method restores the Awake values whatever state came before.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// stops and changes the loading range for streamers depending on if the player is skydiving or not.
/// </summary>
public class SkydivingStreamTweaker : MonoBehaviour
{
    [SerializeField]
    List<Streamer> m_streamersToDisableWhenSkydiving = new List<Streamer>();

    [SerializeField]
    List<Streamer> m_streamersToRemoveMinLoadingRangeWhenSkydiving = new List<Streamer>();

    [SerializeField]
    List<Streamer> m_streamersToTweakWhenSkydiving = new List<Streamer>();

    /// <summary>
    /// Parallel to m_streamersToTweakWhenSkydiving by index, filled once in Awake.
    /// </summary>
    int[] m_cachedMaxParallelLoading;
    int[] m_cachedWaitFrames;

    private void Awake()
    {
        m_cachedMaxParallelLoading = new int[m_streamersToTweakWhenSkydiving.Count];
        m_cachedWaitFrames = new int[m_streamersToTweakWhenSkydiving.Count];
        for (int i = 0; i < m_cachedMaxParallelLoading.Length; i++)
        {
            m_cachedMaxParallelLoading[i] = m_streamersToTweakWhenSkydiving[i].maxParallelSceneLoading;
            m_cachedWaitFrames[i] = m_streamersToTweakWhenSkydiving[i].sceneLoadWaitFrames;
        }
    }

    public void DoTweakSkydivingStreams()
    {
        foreach(Streamer streamer in m_streamersToDisableWhenSkydiving)
        {
            streamer.enabled = false;
            // Going back to grounded only re-enables these streamers; the unloaded scenes are not
            // reloaded here.
            streamer.UnloadAllScenes();
        }
        foreach (Streamer streamer in m_streamersToRemoveMinLoadingRangeWhenSkydiving)
        {
            streamer.useLoadingRangeMin = false;
        }
        foreach (Streamer streamer in m_streamersToTweakWhenSkydiving)
        {
            // Fixed skydiving values; the grounded path puts back the values cached in Awake.
            streamer.maxParallelSceneLoading = 8;
            streamer.sceneLoadWaitFrames = 1;
        }
    }
    public void DoTweakGroundedStreams()
    {
        foreach (Streamer streamer in m_streamersToDisableWhenSkydiving)
        {
            streamer.enabled = true;
        }
        foreach (Streamer streamer in m_streamersToRemoveMinLoadingRangeWhenSkydiving)
        {
            streamer.useLoadingRangeMin = true;
        }
        // idx walks the list in the same order Awake cached it, so each streamer gets back its own
        // values.
        int idx = 0;
        foreach (Streamer streamer in m_streamersToTweakWhenSkydiving)
        {
            streamer.maxParallelSceneLoading = m_cachedMaxParallelLoading[idx];
            streamer.sceneLoadWaitFrames = m_cachedWaitFrames[idx];
            idx++;
        }
    }
}
