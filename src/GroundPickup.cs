/*
 * On each physics step, while the local player has a UI screen open, gathers the interactable
 * pickups near that player and hands the list to the inventory UI for its nearby display.
 */
using Landfall.Gameplay.UI;
using Landfall.TABG;
using Landfall.TABG.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GroundPickup : MonoBehaviour
{
    private Player m_player;

    public LayerMask layerMask;

    private float m_radius = 2f;

    void Start()
    {
        m_player = GetComponentInParent<Player>();
    }
    void FixedUpdate()
    {
        if (this.m_player == Player.localPlayer)
        {
            // Outside a UI screen the nearby list is not refreshed at all.
            if (!Player.localPlayer.m_inUI) return;
            List<Pickup> tempList = new List<Pickup>();
            // The sphere is centred 1 unit below this object with radius 2. Each collider is
            // mapped to its parent Pickup, so a pickup with several colliders is listed once.
            foreach (Collider collider in Physics.OverlapSphere(base.transform.position - Vector3.up * 1f, this.m_radius, this.layerMask))
            {
                Pickup item = collider.GetComponentInParent<Pickup>();
                if (item && item.canInteract && !tempList.Contains(item))
                {
                    tempList.Add(item);
                }
            }
            InventoryUI.RepaintNearby(tempList);
        }
    }
}
