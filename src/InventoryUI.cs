using System.Collections.Generic;
using Landfall.Network;
using TABGInput;
using UnityEngine;
using UnityEngine.UI;

public class InventoryUI : MonoBehaviour
{
    public enum DragDropSlot
    {
        None,
        Weapon01,
        Weapon02,
        Weapon03,
        Grenade,
        Helmet,
        Armor,
        Inventory,
        Ground
    }

    private enum DragSource
    {
        None,
        InventoryItem,
        WorldPickup,
        Equipment,
        ThrowSlot
    }

    public static InventoryUI instance;
    public static bool IsDragging;

    public GameObject inventoryScreen;
    public Transform itemParent;
    public Transform nearbyParent;
    public GameObject itemPrefab;
    public Image dragIcon;
    public GameObject lockedOutScreenPrefab;

    private bool m_isOpen;
    private DragSource m_dragSource;
    private int m_dragIndex = -1;
    private Pickup m_dragPickup;
    private Pickup.EquipSlots m_dragSlot;
    private Pickup.AttatchSlot m_dragAttatchSlot;
    private DragDropSlot m_dropSlot;
    private int m_pendingAttatchIndex = -1;
    private Pickup.EquipSlots m_pendingAttatchSlot;
    private readonly List<Pickup> m_nearby = new List<Pickup>();
    private InterfaceSoundHandler m_sounds;

    private void Awake()
    {
        instance = this;
        m_sounds = GetComponentInChildren<InterfaceSoundHandler>(true);
        if (dragIcon)
        {
            dragIcon.gameObject.SetActive(false);
        }
        ShowScreen(false);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            IsDragging = false;
        }
    }

    private void Update()
    {
        Player player = Player.localPlayer;
        if (!player)
        {
            return;
        }
        if (!TABGChat.inChat && MenuState.CurrentMenuState == MenuState.TABGMenuState.Main && PlayerActions.Instance.Inventory.WasPressed)
        {
            SetState(!m_isOpen);
        }
        if (!IsDragging)
        {
            return;
        }
        if (dragIcon)
        {
            dragIcon.transform.position = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            EndDrag();
        }
    }

    public static void SetState(bool open)
    {
        if (!instance)
        {
            return;
        }
        instance.ShowScreen(open);
        if (Player.localPlayer)
        {
            Player.localPlayer.m_inUI = open;
        }
        if (open)
        {
            instance.m_nearby.Clear();
            RepaintInventory();
        }
        else
        {
            instance.CancelDrag();
        }
    }

    private void ShowScreen(bool open)
    {
        m_isOpen = open;
        if (inventoryScreen)
        {
            inventoryScreen.SetActive(open);
        }
    }

    public static void RepaintInventory()
    {
        Player player = Player.localPlayer;
        if (!instance || !instance.m_isOpen || !player || player.m_inventory == null || player.m_inventory.items == null)
        {
            return;
        }
        InventoryUI ui = instance;
        Inventory inventory = player.m_inventory;
        foreach (UIItemSlot slot in ui.GetComponentsInChildren<UIItemSlot>(true))
        {
            if (slot.isSlot)
            {
                slot.Setup(slot.GetPickupEnum(slot.slot));
            }
        }
        foreach (UIGearSlot gear in ui.GetComponentsInChildren<UIGearSlot>(true))
        {
            gear.Setup(inventory.GetEquipmentInSlot(gear.slot == DragDropSlot.Helmet ? Pickup.EquipSlots.HeadSlot : Pickup.EquipSlots.ArmorSlot));
        }
        foreach (UIThrowSlot throwSlot in ui.GetComponentsInChildren<UIThrowSlot>(true))
        {
            throwSlot.Setup(inventory.GetTypeInThrowSlot());
        }
        foreach (UIDualWieldButton dual in ui.GetComponentsInChildren<UIDualWieldButton>(true))
        {
            dual.UpdateColors();
        }
        if (!ui.itemParent || !ui.itemPrefab)
        {
            return;
        }
        Clear(ui.itemParent);
        Item[] items = inventory.ItemCount();
        for (int i = 0; i < items.Length; i++)
        {
            Instantiate(ui.itemPrefab, ui.itemParent).GetComponent<UIItem>().Setup(items[i].m_index);
        }
    }

    public static void RepaintNearby(List<Pickup> pickups)
    {
        if (!instance || !instance.m_isOpen || IsDragging || !instance.nearbyParent || !instance.itemPrefab)
        {
            return;
        }
        InventoryUI ui = instance;
        if (SameList(ui.m_nearby, pickups))
        {
            return;
        }
        ui.m_nearby.Clear();
        ui.m_nearby.AddRange(pickups);
        Clear(ui.nearbyParent);
        for (int i = 0; i < pickups.Count; i++)
        {
            Instantiate(ui.itemPrefab, ui.nearbyParent).GetComponent<UIItem>().Setup(pickups[i]);
        }
    }

    public static void BeginDrag(int index, Vector3 position)
    {
        StartDrag(DragSource.InventoryItem, position, Inventory.database.GetDataEntry(index).icon);
        instance.m_dragIndex = index;
    }

    public static void BeginDrag(Pickup worldPickup, Vector3 position)
    {
        StartDrag(DragSource.WorldPickup, position, LootDatabase.Instance.GetDataEntry(worldPickup.m_itemIndex).icon);
        instance.m_dragPickup = worldPickup;
    }

    public static void BeginDrag(Pickup.EquipSlots slot, Vector3 position)
    {
        BeginDrag(slot, position, Pickup.AttatchSlot.None);
    }

    public static void BeginDrag(Pickup.EquipSlots slot, Vector3 position, Pickup.AttatchSlot attatchSlot)
    {
        Inventory inventory = Player.localPlayer.m_inventory;
        Pickup dragged = attatchSlot == Pickup.AttatchSlot.None ? inventory.GetEquipmentInSlot(slot) : inventory.GetAttatchmentInSlot(slot, attatchSlot);
        if (!dragged)
        {
            return;
        }
        StartDrag(slot == Pickup.EquipSlots.ThrowableSlot ? DragSource.ThrowSlot : DragSource.Equipment, position, LootDatabase.Instance.GetDataEntry(dragged.m_itemIndex).icon);
        instance.m_dragSlot = slot;
        instance.m_dragAttatchSlot = attatchSlot;
    }

    public static void BeginDrag(Vector3 position)
    {
        int type = Player.localPlayer.m_inventory.GetTypeInThrowSlot();
        if (type == -1)
        {
            return;
        }
        StartDrag(DragSource.ThrowSlot, position, Inventory.database.GetDataEntry(type).icon);
        instance.m_dragSlot = Pickup.EquipSlots.ThrowableSlot;
    }

    public static void SelectDropSlot(DragDropSlot slot)
    {
        if (instance)
        {
            instance.m_dropSlot = slot;
        }
    }

    private static void StartDrag(DragSource source, Vector3 position, Sprite icon)
    {
        if (!instance)
        {
            return;
        }
        instance.CancelDrag();
        instance.m_dragSource = source;
        instance.m_dropSlot = DragDropSlot.None;
        IsDragging = true;
        if (instance.dragIcon)
        {
            instance.dragIcon.sprite = icon;
            instance.dragIcon.transform.position = position;
            instance.dragIcon.gameObject.SetActive(true);
        }
    }

    private void CancelDrag()
    {
        IsDragging = false;
        m_dragSource = DragSource.None;
        m_dragIndex = -1;
        m_dragPickup = null;
        m_dragSlot = Pickup.EquipSlots.None;
        m_dragAttatchSlot = Pickup.AttatchSlot.None;
        if (dragIcon)
        {
            dragIcon.gameObject.SetActive(false);
        }
    }

    private void EndDrag()
    {
        Player player = Player.localPlayer;
        DragSource source = m_dragSource;
        int index = m_dragIndex;
        Pickup worldPickup = m_dragPickup;
        Pickup.EquipSlots from = m_dragSlot;
        Pickup.AttatchSlot attatch = m_dragAttatchSlot;
        DragDropSlot target = m_dropSlot;
        CancelDrag();
        if (!player || player.m_inventory == null)
        {
            return;
        }
        switch (source)
        {
            case DragSource.InventoryItem:
                DropInventoryItem(player, index, target);
                break;
            case DragSource.WorldPickup:
                if (worldPickup)
                {
                    DropWorldPickup(player, worldPickup, target);
                }
                break;
            case DragSource.Equipment:
                if (attatch != Pickup.AttatchSlot.None)
                {
                    DropAttatchment(player, from, attatch, target);
                }
                else
                {
                    DropEquipment(player, from, target);
                }
                break;
            case DragSource.ThrowSlot:
                DropThrowSlot(player, target);
                break;
        }
        RepaintInventory();
    }

    private void DropInventoryItem(Player player, int index, DragDropSlot target)
    {
        Inventory inventory = player.m_inventory;
        Pickup item = inventory.GetPickupFromIndex(index);
        Pickup.EquipSlots slot = ToEquipSlot(target);
        if (IsGround(target))
        {
            int count = item.stackable ? inventory.HowManyExistsInInventoryOfType(index) : 1;
            player.m_interactionHandler.Drop(index, count, true);
        }
        else if (IsWeaponSlot(slot) && item.attatchSlot != Pickup.AttatchSlot.None)
        {
            inventory.Attatch(index, slot);
            PlayEquipAttatchSound();
        }
        else if (target == DragDropSlot.Grenade && item.GetComponent<Grenade>())
        {
            inventory.PutObjectsInThrowSlot(index, inventory.HowManyExistsInInventoryOfType(index));
            player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;
        }
    }

    private void DropWorldPickup(Player player, Pickup pickup, DragDropSlot target)
    {
        if (target == DragDropSlot.Ground)
        {
            return;
        }
        Pickup.EquipSlots slot = ToEquipSlot(target);
        int itemIndex = pickup.m_itemIndex;
        bool attatchAfter = IsWeaponSlot(slot) && pickup.attatchSlot != Pickup.AttatchSlot.None;
        if (attatchAfter)
        {
            m_pendingAttatchIndex = itemIndex;
            m_pendingAttatchSlot = slot;
            slot = Pickup.EquipSlots.None;
        }
        player.m_interactionHandler.PickUp(pickup, false, slot, -1);
        if (attatchAfter && !PhotonServerConnector.IsNetworkMatch)
        {
            OnPickupCallback(itemIndex);
        }
    }

    private void DropAttatchment(Player player, Pickup.EquipSlots from, Pickup.AttatchSlot attatch, DragDropSlot target)
    {
        Inventory inventory = player.m_inventory;
        Pickup.EquipSlots slot = ToEquipSlot(target);
        if (IsWeaponSlot(slot) && slot != from)
        {
            inventory.SwapAttatchments(from, slot, attatch);
            PlayEquipAttatchSound();
        }
        else if (target == DragDropSlot.Inventory)
        {
            inventory.Detatch(from, attatch);
        }
        else if (IsGround(target))
        {
            Pickup detatched = inventory.Detatch(from, attatch);
            if (detatched)
            {
                player.m_interactionHandler.Drop(detatched.m_itemIndex, 1, true);
            }
        }
        player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;
    }

    private void DropEquipment(Player player, Pickup.EquipSlots from, DragDropSlot target)
    {
        Inventory inventory = player.m_inventory;
        Pickup equipment = inventory.GetEquipmentInSlot(from);
        if (!equipment)
        {
            return;
        }
        Pickup.EquipSlots slot = ToEquipSlot(target);
        if (IsGround(target))
        {
            if (from == Pickup.EquipSlots.HeadSlot || from == Pickup.EquipSlots.ArmorSlot)
            {
                player.m_characterGearHandler.RemoveGear(from == Pickup.EquipSlots.HeadSlot ? Gear.GearType.HELMET : Gear.GearType.ARMOR);
            }
            player.m_interactionHandler.Drop(equipment.m_itemIndex, 1, true, from);
        }
        else if (IsWeaponSlot(from) && IsWeaponSlot(slot) && slot != from)
        {
            player.m_interactionHandler.Swap(from, slot);
        }
        else if (IsWeaponSlot(from) && target == DragDropSlot.Grenade)
        {
            if (inventory.PutWeaponInThrowslot(from))
            {
                player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;
            }
        }
        else if (IsWeaponSlot(from) && target == DragDropSlot.Helmet && equipment.GetComponent<Pan>() && !inventory.GetEquipmentInSlot(Pickup.EquipSlots.HeadSlot))
        {
            inventory.PutWeaponInHelmetSlot(from);
            player.m_characterGearHandler.AttachGear(equipment.GetComponent<Pan>().helmet);
            player.m_characterGearHandler.UpdateAttachedGear();
            player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;
            PlayEquipArmorSound();
        }
    }

    private void DropThrowSlot(Player player, DragDropSlot target)
    {
        Inventory inventory = player.m_inventory;
        int type = inventory.GetTypeInThrowSlot();
        if (type == -1)
        {
            return;
        }
        int count = inventory.GetCountInThrowSlot(type);
        Pickup.EquipSlots slot = ToEquipSlot(target);
        if (IsGround(target))
        {
            player.m_interactionHandler.Drop(type, count, true, Pickup.EquipSlots.ThrowableSlot);
        }
        else if (target == DragDropSlot.Inventory)
        {
            inventory.RemoveObjectsInThrowSlot(type, count);
        }
        else if (IsWeaponSlot(slot) && inventory.GetPickupFromIndex(type).TABGWeapon && !inventory.GetEquipmentInSlot(slot))
        {
            inventory.PutThrowableInWeaponSlot(slot);
        }
        player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;
    }

    public void OnPickupCallback(int itemIndex)
    {
        Player player = Player.localPlayer;
        if (player && itemIndex == m_pendingAttatchIndex)
        {
            m_pendingAttatchIndex = -1;
            player.m_inventory.Attatch(itemIndex, m_pendingAttatchSlot);
            PlayEquipAttatchSound();
        }
        else if (m_sounds)
        {
            m_sounds.PlayInventoryPickUpSound();
        }
        RepaintInventory();
    }

    public void PlayLockoutScreen(UILockedOutScreen.LockedDoorMode mode, float delay)
    {
        if (UILockedOutScreen.IS_ACTIVE)
        {
            return;
        }
        UILockedOutScreen screen = null;
        if (lockedOutScreenPrefab)
        {
            screen = Instantiate(lockedOutScreenPrefab).GetComponent<UILockedOutScreen>();
        }
        else
        {
            screen = GetComponentInChildren<UILockedOutScreen>(true);
            if (screen)
            {
                screen.gameObject.SetActive(true);
            }
        }
        if (!screen)
        {
            return;
        }
        UILockedOutScreen.IS_ACTIVE = true;
        SetState(false);
        screen.Play(mode, delay);
    }

    public static void PlayEquipArmorSound()
    {
        InterfaceSoundHandler sounds = GetSounds();
        if (sounds)
        {
            sounds.PlayEquipArmorSound();
        }
    }

    public static void PlayEquipAttatchSound()
    {
        InterfaceSoundHandler sounds = GetSounds();
        if (sounds)
        {
            sounds.PlayEquipAttachmentSound();
        }
    }

    private static InterfaceSoundHandler GetSounds()
    {
        if (instance && instance.m_sounds)
        {
            return instance.m_sounds;
        }
        return FindObjectOfType<InterfaceSoundHandler>();
    }

    private static Pickup.EquipSlots ToEquipSlot(DragDropSlot slot)
    {
        switch (slot)
        {
            case DragDropSlot.Weapon01:
                return Pickup.EquipSlots.WeaponSlot01;
            case DragDropSlot.Weapon02:
                return Pickup.EquipSlots.WeaponSlot02;
            case DragDropSlot.Weapon03:
                return Pickup.EquipSlots.WeaponSlot03;
            case DragDropSlot.Grenade:
                return Pickup.EquipSlots.ThrowableSlot;
            case DragDropSlot.Helmet:
                return Pickup.EquipSlots.HeadSlot;
            case DragDropSlot.Armor:
                return Pickup.EquipSlots.ArmorSlot;
            default:
                return Pickup.EquipSlots.None;
        }
    }

    private static bool IsWeaponSlot(Pickup.EquipSlots slot)
    {
        return slot == Pickup.EquipSlots.WeaponSlot01 || slot == Pickup.EquipSlots.WeaponSlot02 || slot == Pickup.EquipSlots.WeaponSlot03;
    }

    private static bool IsGround(DragDropSlot slot)
    {
        return slot == DragDropSlot.None || slot == DragDropSlot.Ground;
    }

    private static bool SameList(List<Pickup> a, List<Pickup> b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }

    private static void Clear(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
