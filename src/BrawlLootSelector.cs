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
        int num = UnityEngine.Random.Range(0, this.lootPresets.Length);
        if (this.lootPresets[num].redoChance > UnityEngine.Random.value)
        {
            this.Init();
            return;
        }
        // The team parent wins whenever it is active in the hierarchy; otherwise the solo parent
        // is used.
        Transform transform = (!this.teamLootParent.gameObject.activeInHierarchy) ? this.soloLootParent : this.teamLootParent;
        Transform parent = transform.parent;
        LootTAG[] componentsInChildren = transform.GetComponentsInChildren<LootTAG>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            if (!(componentsInChildren[i] == null))
            {
                if (componentsInChildren[i].transform.parent.name == "High")
                {
                    componentsInChildren[i].lootPreset = this.lootPresets[num].highLoots;
                }
                if (componentsInChildren[i].transform.parent.name == "Med")
                {
                    componentsInChildren[i].lootPreset = this.lootPresets[num].medLoots;
                }
                if (componentsInChildren[i].transform.parent.name == "Low")
                {
                    componentsInChildren[i].lootPreset = this.lootPresets[num].lowLoots;
                }
                if (componentsInChildren[i].transform.parent.name == "Attach")
                {
                    componentsInChildren[i].lootPreset = this.lootPresets[num].attachLoot;
                }
                componentsInChildren[i].DecideYou();
            }
        }
        // The parent's children include the active layout itself, so it is walked here too.
        for (int j = 0; j < parent.childCount; j++)
        {
            GameObject gameObject = parent.GetChild(j).gameObject;
            LootTAG[] componentsInChildren2 = gameObject.GetComponentsInChildren<LootTAG>();
            for (int k = 0; k < componentsInChildren2.Length && k < componentsInChildren.Length; k++)
            {
                if (componentsInChildren2[k] != null && componentsInChildren[k] != null && componentsInChildren[k].lootPreset != null)
                {
                    componentsInChildren2[k].lootPreset = componentsInChildren[k].lootPreset;
                    componentsInChildren2[k].GiveDecidedLoot(componentsInChildren[k].GetLoot());
                }
            }
        }
    }
}
