/*
 * Shows one item entry in the inventory UI: either an item type set up by database index, or a
 * pickup in the world. Setup fills the name, count and icon; a world pickup shows its own
 * quantity, while a type counts how many the local player holds. A right-click picks up a world
 * pickup or uses an owned item: attachments go onto the current weapon, healing starts below 100
 * health, and an orb marks the player transcended. A left press starts a drag and hides the icon
 * until release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIItem : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	public TextMeshProUGUI m_itemName;
	public TextMeshProUGUI m_itemCount;

	public Pickup worldPickup;

	public int m_index;
	public Image m_image;

	[SerializeField]
	Color m_heightlightedColor;
	Color m_standardColor;
	Color m_targetColor;

	Image m_backgroundImage;

	bool isDragging;
	bool isRemoved;

	/// <summary>
	/// Both Setup overloads read the colors from this object's Image, so one of them must run
	/// before Update uses m_backgroundImage.
	/// </summary>
	public void Setup(int index)
	{
		m_backgroundImage = GetComponent<Image>();
		if (!m_backgroundImage) Debug.LogError("WLPSSBHA");
		m_standardColor = m_backgroundImage.color;
		m_targetColor = m_standardColor;


		m_index = index;

		m_itemName.text = Inventory.database.GetDataEntry(index).pickup.itemName;

		if (Inventory.database.GetDataEntry(index).pickup.stackable)
			m_itemCount.text = Player.localPlayer.m_inventory.HowManyExistsInInventoryOfType(index).ToString();
		else
			m_itemCount.gameObject.SetActive(false);

		Sprite sprite = Inventory.database.GetDataEntry(index).icon;
		// An entry without an icon hides the image object and clears its sprite, so no earlier
		// sprite remains.
		if (sprite)
		{
			m_image.gameObject.SetActive(true);
			m_image.sprite = sprite;
		}
		else
		{
			m_image.gameObject.SetActive(false);
			m_image.sprite = null;
		}
	}
	public void Setup(Pickup p)
	{
		m_backgroundImage = GetComponent<Image>();
		if (!m_backgroundImage) Debug.LogError("WLPSSBHA");
		m_standardColor = m_backgroundImage.color;
		m_targetColor = m_standardColor;

		m_itemName.text = Inventory.database.GetDataEntry(p.m_itemIndex).pickup.itemName;
		worldPickup = p;
		if (p.stackable)
			m_itemCount.text = p.m_quanitity.ToString();
		else
			m_itemCount.gameObject.SetActive(false);

		Sprite sprite = Inventory.database.GetDataEntry(p.m_itemIndex).icon;
		if (sprite)
		{
			m_image.gameObject.SetActive(true);
			m_image.sprite = sprite;
		}
		else
		{
			m_image.gameObject.SetActive(false);
			m_image.sprite = null;
		}
	}

	private void Update()
	{
		m_backgroundImage.color = (Color.Lerp(m_backgroundImage.color, m_targetColor, 10f * Time.unscaledDeltaTime));

		// isRemoved keeps the icon hidden after SetRemoved, since a drag release no longer
		// restores it.
		if (isDragging && Input.GetMouseButtonUp(0) && !isRemoved)
		{
			isDragging = false;
			m_targetColor = m_standardColor;
			m_image.gameObject.SetActive(true);
		}
	}
	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Right)
		{
			// worldPickup is set by Setup(Pickup). When it is present, a right-click picks the
			// item up from the ground instead of using an owned item.
			if(worldPickup)
			{
				Player.localPlayer.m_interactionHandler.PickUp(worldPickup, false, Pickup.EquipSlots.None, -1);
				InventoryUI.PlayEquipArmorSound();
			}
			else
			{
				Pickup item = Player.localPlayer.m_inventory.GetPickupFromIndex(m_index);
				if (!item)
					return;
				// An existing attachment in the same slot of the current weapon is detached first,
				// then the new item is attached there.
				if(item.attatchSlot != Pickup.AttatchSlot.None)
				{
					Pickup oldItem = Player.localPlayer.m_inventory.GetAttatchmentInSlot(Player.localPlayer.m_weaponHandler.CurrentWeapon, item.attatchSlot);
					if (oldItem)
						Player.localPlayer.m_inventory.Detatch(Player.localPlayer.m_weaponHandler.CurrentWeapon, item.attatchSlot);

					Player.localPlayer.m_inventory.Attatch(item.m_itemIndex, Player.localPlayer.m_weaponHandler.CurrentWeapon, Pickup.EquipSlots.None);
					InventoryUI.PlayEquipAttatchSound();
				}
				HealingItem healingItem = item.GetComponent<HealingItem>();
				if(healingItem)
				{
					// Healing starts only below 100 health and closes the inventory when it does;
					// at full health this branch does nothing.
					if(Player.localPlayer.m_playerDeath.health < 100)
					{
						Player.localPlayer.m_healing.StartHealing(healingItem.healingAmount, healingItem.healingTime, item);
						InventoryUI.SetState(false);
					}

				}
				TranscentionOrb to = item.GetComponent<TranscentionOrb>();
				if(item && to)
				{
					Player.localPlayer.m_interactionHandler.hasTranscended = true;
					Player.localPlayer.m_inventory.RemoveItem(item.m_itemIndex, 1, Pickup.EquipSlots.None);
					Player.localPlayer.m_weaponHandler.CurrentWeapon = Player.localPlayer.m_weaponHandler.CurrentWeapon;
					// Passing true to GetComponentInChildren finds the TranscentionEye even while
					// it is inactive, so it can be switched on here.
					Player.localPlayer.GetComponentInChildren<TranscentionEye>(true).gameObject.SetActive(true);
					InventoryUI.RepaintInventory();
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			// Owned entries drag by item index, and world entries drag the pickup itself.
			if(!worldPickup)
				InventoryUI.BeginDrag(m_index, m_image.transform.position);
			else
				InventoryUI.BeginDrag(worldPickup, m_image.transform.position);
			isDragging = true;
			m_targetColor = m_heightlightedColor;
			m_image.gameObject.SetActive(false);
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

	/// <summary>
	/// After this call the entry stays highlighted with its icon, name and count hidden. If m_image
	/// is missing, only the flags and color change.
	/// </summary>
	public void SetRemoved()
	{
		isRemoved = true;
		isDragging = false;
		m_targetColor = m_heightlightedColor;
		if (!m_image)
			return;
		m_image.gameObject.SetActive(false);
		m_itemName.gameObject.SetActive(false);
		m_itemCount.gameObject.SetActive(false);
	}
}
