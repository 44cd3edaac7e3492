/*
 * Handles one attachment slot under a UIItemSlot in the inventory. A right-click detaches that
 * slot from the parent slot's equipment. A left press starts a drag, but only when that equipment
 * lists the slot among its attached slots. Hovering and dragging set a target color that Update
 * fades toward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIAttatchmentSlot : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	UIItemSlot parentSlot;
	[SerializeField]
	Color m_heightlightedColor;
	Color m_standardColor;
	Color m_targetColor;
	Image m_backgroundImage;
	bool isDragging;
	[SerializeField]
	Pickup.AttatchSlot slot;

	void Start()
	{
		// Expects a child named BG with an Image, whose starting color becomes the resting color.
		m_backgroundImage = transform.Find("BG").GetComponent<Image>();
		m_standardColor = m_backgroundImage.color;
		m_targetColor = m_standardColor;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Right)
		{
			Player.localPlayer.m_inventory.Detatch(parentSlot.GetPickupEnum(parentSlot.slot), slot);
			InventoryUI.RepaintInventory();
			// Assigns CurrentWeapon its own value, which runs the property setter again after the
			// detach.
			Player.localPlayer.m_weaponHandler.CurrentWeapon = Player.localPlayer.m_weaponHandler.CurrentWeapon;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Pickup pickup = Player.localPlayer.m_inventory.GetEquipmentInSlot(parentSlot.GetPickupEnum(parentSlot.slot));


		if (!pickup) return;
		Pickup.AttatchSlot[] allAttatchedSlots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(parentSlot.GetPickupEnum(parentSlot.slot));
		bool canUse = false;
		for (int i = 0; i < allAttatchedSlots.Length; i++)
		{
			if(allAttatchedSlots[i] == slot)
			{
				canUse = true;
				break;
			}
		}

		if (!canUse) return;

		if (eventData.button == PointerEventData.InputButton.Left)
		{
			InventoryUI.BeginDrag(parentSlot.GetPickupEnum(parentSlot.slot), m_backgroundImage.transform.position, slot);
			isDragging = true;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		m_targetColor = m_heightlightedColor;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (!isDragging)
		{
			m_targetColor = m_standardColor;
		}

	}

	private void Update()
	{
		// Uses unscaled time, so the fade runs even at time scale zero; at 60 fps each frame
		// closes about 17% of the gap (10 / 60).
		m_backgroundImage.color = (Color.Lerp(m_backgroundImage.color, m_targetColor, 10f * Time.unscaledDeltaTime));

		// The drag ends on any left-button release, wherever the pointer is.
		if (isDragging && Input.GetMouseButtonUp(0))
		{
			isDragging = false;
			m_targetColor = m_standardColor;
		}
	}
}
