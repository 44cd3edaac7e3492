/*
 * Drives one inventory slot in the UI. Hovering marks its DragDropSlot as InventoryUI's current
 * drop target and fades the background toward a highlight colour. A left press on a slot holding
 * equipment starts a drag through InventoryUI. The DragDropSlot is mapped to the inventory's equip
 * slot enum to look that equipment up. isDragging keeps the highlight on after the pointer leaves,
 * until the button is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UIItemSlot : MonoBehaviour, IPointerEnterHandler, 
    IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Objects that WeaponSlot.Setup turns on when its equip slot holds something and off when it
    /// is empty.
    /// </summary>
    public Transform[] turnOffWhenEmpty;

    public InventoryUI.DragDropSlot slot;

    [SerializeField]
    private Color m_heightlightedColor;

    private Color m_standardColor;
    private Color m_targetColor;


    private bool isDragging;

    [SerializeField]
    private RawImage m_backgroundImage;

    /// <summary>
    /// When false, the colour capture and fade are skipped, so no background image is needed;
    /// pointer handlers still run.
    /// </summary>
    public bool isSlot = true;

    private void Start()
    {
        if (!isSlot)
            return;
        m_standardColor = m_backgroundImage.color;
        m_targetColor = m_standardColor;
    }

    private void Update()
    {
        if (!isSlot)
            return;
        // Eases toward m_targetColor by unscaledDeltaTime × 10 per frame. At 60 fps that closes
        // about 17% of the remaining gap each frame, and it still moves while timeScale is 0.
        m_backgroundImage.color = Color.Lerp(m_backgroundImage.color, m_targetColor, Time.unscaledDeltaTime * 10);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        InventoryUI.SelectDropSlot(slot);
        m_targetColor = m_heightlightedColor;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Deselect
        InventoryUI.SelectDropSlot(InventoryUI.DragDropSlot.None);

        // The drop target is cleared on exit, but the highlight stays while this slot is being
        // dragged.
        if (!isDragging)
            m_targetColor = m_standardColor;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Begin drag
            Pickup.EquipSlots pickupSlot = GetPickupEnum(slot);

            // Get equipment from slot
            Pickup equip = Player.localPlayer.m_inventory.GetEquipmentInSlot(pickupSlot);

            // No pickup, return
            if (!equip)
                return;

            
            // Repaints after BeginDrag so the inventory view reflects the drag that just started.
            InventoryUI.BeginDrag(pickupSlot, transform.position);
            InventoryUI.RepaintInventory();

            isDragging = true;
            m_targetColor = m_heightlightedColor;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isDragging)
            return;

        // End drag
        isDragging = false;

        // On release, the highlight is kept only if the pointer is still over this slot.
        if (!eventData.hovered.Contains(gameObject))
            m_targetColor = m_standardColor;
    }


    public Pickup.EquipSlots GetPickupEnum(InventoryUI.DragDropSlot slot)
    {
        // Drag-drop slots with no matching case, such as None, map to EquipSlots.None.
        Pickup.EquipSlots pickupSlot = Pickup.EquipSlots.None;
        switch (slot)
        {
            case InventoryUI.DragDropSlot.Weapon01:
                pickupSlot = Pickup.EquipSlots.WeaponSlot01;
                break;
            case InventoryUI.DragDropSlot.Weapon02:
                pickupSlot = Pickup.EquipSlots.WeaponSlot02;
                break;
            case InventoryUI.DragDropSlot.Weapon03:
                pickupSlot = Pickup.EquipSlots.WeaponSlot03;
                break;
            case InventoryUI.DragDropSlot.Grenade:
                pickupSlot = Pickup.EquipSlots.ThrowableSlot;
                break;
        }
        return pickupSlot;
    }

    /// <summary>
    /// Empty here; WeaponSlot overrides it to fill in weapon details.
    /// </summary>
    public virtual void Setup(Pickup.EquipSlots slot)
    {
    }
}
