/*
 * Picks one brawl loot preset at random and pushes its loot pools onto the loot spawn markers of
 * whichever layout, team or solo, is active. Each marker is sorted by the name of its direct
 * parent: "High", "Med", "Low" and "Attach" each take the matching pool of the chosen preset, and
 * then the marker decides its item. A second pass walks every child of the active layout's parent.
 * It copies the decided preset and item, index by index, onto the markers beneath each child, so
 * those layouts carry the same loot.
 */
using Landfall.Network;
using System;
using UnityEngine;

public class BrawlLootSelector : MonoBehaviour
{
    public Transform teamLootParent;

    public Transform soloLootParent;

    public BrawlLootPreset[] lootPresets;

    public LootPreset[] selectedLootPool;

    public void Init()
    {
        // A preset is drawn uniformly, then thrown away and redrawn whenever its redoChance beats
        // a random value in [0,1]. For example, redoChance 0.7 keeps a draw only about 30% of the
        // time.
        int presetIndex = UnityEngine.Random.Range(0, this.lootPresets.Length);
        if (this.lootPresets[presetIndex].redoChance > UnityEngine.Random.value)
        {
            this.Init();
            return;
        }
        // The team parent wins whenever it is active in the hierarchy; otherwise the solo parent
        // is used.
        Transform activeLayout = (!this.teamLootParent.gameObject.activeInHierarchy) ? this.soloLootParent : this.teamLootParent;
        Transform parent = activeLayout.parent;
        LootTAG[] markers = activeLayout.GetComponentsInChildren<LootTAG>();
        for (int i = 0; i < markers.Length; i++)
        {
            if (!(markers[i] == null))
            {
                if (markers[i].transform.parent.name == "High")
                {
                    markers[i].lootPreset = this.lootPresets[presetIndex].highLoots;
                }
                if (markers[i].transform.parent.name == "Med")
                {
                    markers[i].lootPreset = this.lootPresets[presetIndex].medLoots;
                }
                if (markers[i].transform.parent.name == "Low")
                {
                    markers[i].lootPreset = this.lootPresets[presetIndex].lowLoots;
                }
                if (markers[i].transform.parent.name == "Attach")
                {
                    markers[i].lootPreset = this.lootPresets[presetIndex].attachLoot;
                }
                markers[i].DecideYou();
            }
        }
        // The parent's children include the active layout itself, so it is walked here too.
        for (int j = 0; j < parent.childCount; j++)
        {
            GameObject child = parent.GetChild(j).gameObject;
            LootTAG[] childMarkers = child.GetComponentsInChildren<LootTAG>();
            for (int k = 0; k < childMarkers.Length && k < markers.Length; k++)
            {
                if (childMarkers[k] != null && markers[k] != null && markers[k].lootPreset != null)
                {
                    childMarkers[k].lootPreset = markers[k].lootPreset;
                    childMarkers[k].GiveDecidedLoot(markers[k].GetLoot());
                }
            }
        }
    }
}
