/*
 * In matches that are not networked, Start gathers every LootTAG in the loaded scenes; networked
 * matches skip this.
 */
using Landfall.Network;
using System;
using UnityEngine;

public class DebugWeaponSpawner : MonoBehaviour
{
    private int pickupToCull;

    private void Start()
    {
        if (!PhotonServerConnector.IsNetworkMatch)
        {
            LootTAG[] lootTags = UnityEngine.Object.FindObjectsOfType<LootTAG>();
            for (int i = 0; i < lootTags.Length; i++)
            {
            }
        }
    }
}
