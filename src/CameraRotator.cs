/*
 * Spins this transform around Y while the local player drags with the left mouse button in UI,
 * unless an inventory item is being dragged. The spin keeps momentum that decays in FixedUpdate.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{
    private float rotSpeed;

    public float sensitivity = 1f;

    private float currentRot = -30f;

    private void Update()
    {
        if (!Player.localPlayer)
        {
            return;
        }
        if (Player.localPlayer.m_inUI && Input.GetKey(KeyCode.Mouse0) && !InventoryUI.IsDragging)
        {
            this.rotSpeed += this.sensitivity * Input.GetAxis("Mouse X");
        }
        this.currentRot += this.rotSpeed * Time.deltaTime;
        base.transform.localEulerAngles = new Vector3(0f, this.currentRot, 0f);
    }

    private void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.Mouse0))
        {
            // With the button held, velocity decays hard (0.7 per step) so the spin tracks the
            // drag; released, 0.95 lets it coast.
            this.rotSpeed *= 0.7f;
        }
        else
        {
            this.rotSpeed *= 0.95f;
        }
    }
}
