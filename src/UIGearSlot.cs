/*
 * Serves as the helmet or armor slot in the inventory UI. A left press drags the head-slot or
 * armor-slot equipment. Hovering highlights the slot and selects it as the drop target. Setup
 * shows the equipped item's icon and the first three characters of its name, or clears both when
 * nothing is given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIGearSlot : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	Image m_icon;
	[SerializeField]
	Color m_heightlightedColor;
	Color m_standardColor;
	Color m_targetColor;
	[SerializeField]
	RawImage m_backgroundImage;
	[SerializeField]
	TextMeshProUGUI levelText;
	public InventoryUI.DragDropSlot slot;
	bool isDragging;

	// Start is called before the first frame update
	void Start()
	{
		m_standardColor = m_backgroundImage.color;
		m_icon.enabled = false;
		m_targetColor = m_standardColor;
	}

	public void OnPointerClick(PointerEventData eventData)
	{

	}


	public void OnPointerDown(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			// Any slot value other than Helmet drags from the armor slot.
			if (slot == InventoryUI.DragDropSlot.Helmet)
				InventoryUI.BeginDrag(Pickup.EquipSlots.HeadSlot, m_backgroundImage.transform.position, Pickup.AttatchSlot.None);
			else
				InventoryUI.BeginDrag(Pickup.EquipSlots.ArmorSlot, m_backgroundImage.transform.position, Pickup.AttatchSlot.None);

			isDragging = true;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		InventoryUI.SelectDropSlot(slot);
		// The slot is registered as the drop target on every hover, whether or not a drag is
		// active.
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
		m_backgroundImage.color = (Color.Lerp(m_backgroundImage.color, m_targetColor, 10f * Time.unscaledDeltaTime));

		if (isDragging && Input.GetMouseButtonUp(0))
		{
			isDragging = false;
			m_targetColor = m_standardColor;
		}
	}

	public void Setup(Pickup p)
	{
		if (p)
		{
			m_icon.enabled = true;
			m_icon.sprite = LootDatabase.Instance.GetDataEntry(p.m_itemIndex).icon;
			// itemName needs at least three characters, or indexing it throws.
			levelText.text = p.itemName[0].ToString() + p.itemName[1].ToString() + p.itemName[2].ToString();
		}
		else
		{
			m_icon.enabled = false;
			levelText.text = string.Empty;
		}
	}
}
