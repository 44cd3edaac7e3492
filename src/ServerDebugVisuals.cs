/*
 * Exposes three inspector-assigned prefabs, for player, loot and vehicle visuals, through
 * read-only properties.
 */
using UnityEngine;

public class ServerDebugVisuals : MonoBehaviour
{
    [SerializeField]
    GameObject m_playerVisualPrefab;

    [SerializeField]
    GameObject m_lootVisualPrefab;

    [SerializeField]
    GameObject m_vehicleVisualPrefab;

    public GameObject PlayerVisualsPrefab { get { return m_playerVisualPrefab; } }
    public GameObject LootVisualsPrefab { get { return m_lootVisualPrefab; } }
    public GameObject VehicleVisualPrefab { get { return m_vehicleVisualPrefab; } }
}
