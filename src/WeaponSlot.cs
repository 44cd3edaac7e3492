/*
 * Fills a weapon inventory slot from the local player's inventory. turnOffWhenEmpty objects follow
 * whether the equip slot holds anything. For a held item it writes the name, then for guns the
 * ammo type, the ammo in that weapon slot and the inventory-wide count of that ammo. For weapons
 * with attachment points it shows each supported attachment box with the icon of whatever is
 * attached. Attachment boxes are hidden at the start of every call, so boxes from a previous
 * weapon do not linger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class WeaponSlot : UIItemSlot
{
    [SerializeField]
    private TextMeshProUGUI weaponName;
    [SerializeField]
    private TextMeshProUGUI ammoType;
    [SerializeField]
    private TextMeshProUGUI ammoCount;
    [SerializeField]
    private TextMeshProUGUI extraCount;

    [SerializeField]
    private Image scopeSlot;
    [SerializeField]
    private Image barrelSlot;
    [SerializeField]
    private Image sideBarrelSlot;

    /// <summary>
    /// Takes the equip slot directly, unlike UIItemSlot, which maps a DragDropSlot.
    /// </summary>
    public override void Setup(Pickup.EquipSlots slot)
    {
        // Get slot
        Pickup equip = Player.localPlayer.m_inventory.GetEquipmentInSlot(slot);

        if(equip)
        {
            for (int i = 0; i < turnOffWhenEmpty.Length; i++)
                turnOffWhenEmpty[i].gameObject.SetActive(true);
        } else
        {
            for (int i = 0; i < turnOffWhenEmpty.Length; i++)
                turnOffWhenEmpty[i].gameObject.SetActive(false);
        }

        // Turn off weapon attatchments
        scopeSlot.gameObject.SetActive(false);
        barrelSlot.gameObject.SetActive(false);
        sideBarrelSlot.gameObject.SetActive(false);

        // An empty slot stops here, with the attachment boxes already hidden.
        if (!equip)
            return;

        // Set name
        var itemInf = Player.localPlayer.m_inventory.GetPickupFromIndex(equip.m_itemIndex);
        weaponName.text = itemInf.itemName;

        Gun gun = itemInf.Gun;

        // Cleared first so a non-gun item shows no leftover ammo text from an earlier call.
        ammoCount.text = string.Empty;
        extraCount.text = string.Empty;
        ammoType.text = string.Empty;

        if(gun)
        {
            // Set ammo type name
            ammoType.text = gun.m_ammoType.GetComponent<Pickup>().itemName;

            int countInInvInSlot = 0;

            // Set ammo count in the gun
            switch (slot)
            {
                // Only the three weapon slots have a per-weapon ammo counter; any other slot
                // leaves ammoCount empty.
                case Pickup.EquipSlots.WeaponSlot01:
                    ammoCount.text = Player.localPlayer.m_inventory.weapon01Ammo.ToString();
                    countInInvInSlot = Player.localPlayer.m_inventory.weapon01Ammo;
                    break;
                case Pickup.EquipSlots.WeaponSlot02:
                    ammoCount.text = Player.localPlayer.m_inventory.weapon02Ammo.ToString();
                    countInInvInSlot = Player.localPlayer.m_inventory.weapon02Ammo;
                    break;
                case Pickup.EquipSlots.WeaponSlot03:
                    ammoCount.text = Player.localPlayer.m_inventory.weapon03Ammo.ToString();
                    countInInvInSlot = Player.localPlayer.m_inventory.weapon03Ammo;
                    break;
            }

            // Counts every item in the inventory with the gun's ammo item index.
            int countInInvInSlotAndOutside = Player.localPlayer.m_inventory.HowManyExistsInInventoryOfType(gun.m_ammoType.GetComponent<Pickup>().m_itemIndex);
            extraCount.text = countInInvInSlotAndOutside.ToString();
        }

        TABGWeapon tabgWeapon = itemInf.TABGWeapon;
        if(tabgWeapon)
        {
            // Attachment points the weapon supports. attatches and sp come back as parallel
            // arrays: attatches[j] is a filled point and sp[j] is the item index used to look up
            // its icon.
            Pickup.AttatchSlot[] availableSlots = tabgWeapon.GetAllAvailableSlots();

            // Get all attatch slots
            int[] sp;
            Pickup.AttatchSlot[] attatches = Player.localPlayer.m_inventory.GetAllAttatchedSlots(slot,
                out sp);

            var scopeImage = scopeSlot.transform.Find("Icon").GetComponent<Image>();
            var barrelImage = barrelSlot.transform.Find("Icon").GetComponent<Image>();
            var sideBarrelImage = sideBarrelSlot.transform.Find("Icon").GetComponent<Image>();

            // Icons start disabled and are enabled only when a matching attachment is found, so a
            // supported but empty point shows its box without an icon.
            scopeImage.enabled = false;
            barrelImage.enabled = false;
            sideBarrelImage.enabled = false;


            for (int i = 0; i < availableSlots.Length; i++)
            {
                // Find
                Sprite icon = null;
                // If a point appears more than once in attatches, the last match's icon wins.
                for (int j = 0; j < attatches.Length; j++)
                {
                    if(attatches[j] == availableSlots[i])
                    {
                        icon = LootDatabase.Instance.GetDataEntry(sp[j]).icon;
                    }
                }

                Image image = null;

                switch(availableSlots[i])
                {
                    case Pickup.AttatchSlot.Scope:
                        scopeSlot.gameObject.SetActive(true);
                        image = scopeSlot.transform.Find("Icon").GetComponent<Image>();
                        if(icon)
                        {
                            image.enabled = true;
                        }
                        // The sprite is assigned even when null, clearing any icon left from an
                        // earlier call. Example: a weapon supporting Scope and Barrel with only a
                        // scope fitted shows the scope box with its icon, an empty barrel box, and
                        // no side-barrel box.
                        image.sprite = icon;
                        break;

                    case Pickup.AttatchSlot.Barrel:
                        barrelSlot.gameObject.SetActive(true);
                        image = barrelSlot.transform.Find("Icon").GetComponent<Image>();
                        if (icon)
                        {
                            image.enabled = true;
                        }
                        image.sprite = icon;
                        break;

                    case Pickup.AttatchSlot.SideBarrel:
                        sideBarrelSlot.gameObject.SetActive(true);
                        image = sideBarrelSlot.transform.Find("Icon").GetComponent<Image>();
                        if (icon)
                        {
                            image.enabled = true;
                        }
                        image.sprite = icon;
                        break;
                }
            }
        }
    }

    
}
