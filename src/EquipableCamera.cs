/*
 * Gently bobs a weapon camera around its starting local position and, when switched on for an
 * equip slot, sends its view to one of three shared render textures through a matching culling
 * layer.
 */
using System;
using UnityEngine;

public class EquipableCamera : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and loaded once, by whichever instance wakes first.
	/// </summary>
	private static RenderTexture[] renderTextures = new RenderTexture[3];

	private Vector3 pos;

    private Camera cam;

    private void Awake()
    {
        this.pos = base.transform.localPosition;
        if (renderTextures[0] == null)
        {
            renderTextures[0] = Resources.Load<RenderTexture>("WeaponTexture01");
            renderTextures[1] = Resources.Load<RenderTexture>("WeaponTexture02");
            renderTextures[2] = Resources.Load<RenderTexture>("WeaponTexture03");
        }
    }

    private void Update()
	{
		base.transform.localPosition = pos + base.transform.up * Mathf.Sin(Time.time) * 0.01f + base.transform.right * Mathf.Sin(Time.time * 1f * 0.25f) * 0.01f;
	}

	public void On(Pickup.EquipSlots equipSlot)
	{
        if (cam == null)
            cam = GetComponent<Camera>();
        cam.enabled = true;
		int weaponSlotIndex = -1;
		foreach (object obj in Enum.GetValues(typeof(Pickup.EquipSlots)))
		{
			// The first enum value is skipped; the second to fourth values map to indices 0 to 2,
			// and any other slot leaves texture and mask unchanged.
			if (weaponSlotIndex == -1)
			{
				weaponSlotIndex++;
			}
			else
			{
				if (weaponSlotIndex > 2)
				{
					break;
				}
				if (equipSlot == (Pickup.EquipSlots)obj)
				{
					cam.targetTexture = renderTextures[weaponSlotIndex];
					// Addition binds tighter than the shift, so indices 0, 1 and 2 select layers
					// 14, 15 and 16.
					cam.cullingMask = 1 << 14 + weaponSlotIndex;
					break;
				}
				weaponSlotIndex++;
			}
		}
	}
}
