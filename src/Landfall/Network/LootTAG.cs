/*
 * Holds loot for one object from its LootPreset. Once Decide or GiveDecidedLoot stores a result,
 * GetLoot returns that same array; before that, each call asks the preset anew.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class LootTAG : MonoBehaviour {

        //saved loot
        private Loot[] m_DecidedLoot;
        private bool m_HasDecided;
        public LootPreset lootPreset;

        public Loot[] GetLoot()
        {
            // Before a decision, results may differ between calls.
            if (m_HasDecided)
                return m_DecidedLoot;
            else
                return lootPreset.GetWeaponToSpawn();
        }

        //Decide upon creation
        public void DecideYou()
        {
            Decide();
        }

        //Give loot when it has been decided
        public void GiveDecidedLoot(Loot[] loot)
        {
            m_HasDecided = true;
            m_DecidedLoot = loot;
        }

        void Decide()
        {
            m_DecidedLoot = lootPreset.GetWeaponToSpawn();
            m_HasDecided = true;
        }

    }
}
