/*
 * Debug helper that each frame keeps this object at the ShootPosition of the local player's
 * right-hand weapon. Up and Down arrow presses move that ShootPosition 50 units forward or back
 * along its facing. It returns early while no right weapon is held.
 */
using UnityEngine;

public class DEBUGDUDE : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        if (!Player.localPlayer.GetComponent<WeaponHandler>().rightWeapon)
        {
            return;
        }
        Transform transform = Player.localPlayer.transform.root.GetComponent<WeaponHandler>().rightWeapon.gameObject.GetComponentInChildren<ShootPosition>().transform;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            transform.transform.position += transform.forward * 50f;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            transform.transform.position += transform.forward * -50f;
        }
        base.transform.position = transform.position;
    }
}
