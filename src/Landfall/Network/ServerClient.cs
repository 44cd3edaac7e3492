/*
 * Holds serialized GameObject references and a LootPreset array assigned in the inspector; the
 * class has no behaviour of its own.
 */
using EasyRoads3Dv3;
using UnityEngine;

namespace Landfall.Network
{
    public class ServerClient : MonoBehaviour
    {
        [SerializeField]
		private GameObject m_BattleRoyaleObject;
        [SerializeField]
		private GameObject m_DeathmatchObject;
		[SerializeField]
		private GameObject m_TheRing;
        [SerializeField]
        private GameObject m_Plane;

        [SerializeField]
        private LootPreset[] m_SpecialLoot;
	}
}
