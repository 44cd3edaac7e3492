/*
 * Picks one loot group per call by weighted chance, where each entry claims a slice of the total
 * spawnRate.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class LootPreset : ScriptableObject
{
    public List<LootDropWrapper> loot;
    public bool m_forceSpawn;

    public Loot[] GetWeaponToSpawn()
    {
        var max = 0f;
        for (var i = 0; i < loot.Count; i++) max += loot[i].spawnRate;

        var roll = Random.Range(0f, max);

        var runningThreshold = 0f;

        for (var i = 0; i < loot.Count; i++)
        {
            // For example, rates 1 and 3 give max 4; a roll of 2.5 misses [0,1) and lands in
            // [1,4), so the second group is returned.
            if (runningThreshold <= roll && runningThreshold + loot[i].spawnRate > roll)
                return loot[i].m_loot;
            runningThreshold += loot[i].spawnRate;
        }

        // A roll equal to max matches no slice, because Random.Range's float maximum is inclusive,
        // and falls back to the last group.
        if (loot.Count == 0) return new Loot[0];
        return loot[loot.Count - 1].m_loot;
    }
}

[System.Serializable]
public class LootDropWrapper
{
    public Loot[] m_loot;
    public float spawnRate;

    public LootDropWrapper(GameObject[] loot)
    {
        spawnRate = 1f;
        m_loot = null;
    }
}
