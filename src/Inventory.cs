/*
 * Tracks one player's inventory as one Item record per loot-database entry, each holding a count
 * of copies plus two parallel per-copy lists that say where every copy sits: loose in the bag,
 * equipped in a slot such as a weapon, armor, head or throw slot, or attached to the weapon in a
 * slot. Initialize must run first, because every other method reads the items array it builds.
 * Equip, attach, throw-slot and swap methods only rewrite those per-copy entries. Ammo, fire mode
 * and prefab for the three weapon slots live in separate fields, which ChangeEquipSlot swaps along
 * with the equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Copy state rule used throughout: equipedSlots None with attatchSlots None means a loose copy;
/// equipedSlots set with attatchSlots None means gear equipped in that slot; both set means an
/// attachment on the weapon equipped in that slot.
/// </summary>
[System.Serializable]
public class Inventory
{
    /// <summary>
    /// Static, so every Inventory shares one database reference; it is filled on the first
    /// Initialize that finds it testing false.
    /// </summary>
    public static LootDatabase database;
    /// <summary>
    /// Indexed by database entry, so items[i].m_index equals i after Initialize.
    /// </summary>
    public Item[] items;
	public WeaponHandler weaponHandler;
    public Player player;

    //AMMO IN MAGS
    public int weapon01Ammo;
    public int weapon02Ammo;
    public int weapon03Ammo;

    //PREFABS IN INVENTORY SLOTS
    public GameObject weapon01;
    public GameObject weapon02;
    public GameObject weapon03;

    //FIREMODE
    public int weapon01FireMode;
    public int weapon02FireMode;
    public int weapon03FireMode;

    //THROW SLOT
    public Pickup.EquipSlots throwableWeapon;
    public bool dualWielding;

    /// <summary>
    /// Database indices whose prefab carries a Grenade component, collected once in Initialize so
    /// grenade lookups need not scan every entry.
    /// </summary>
    private List<int> m_allGrenades;

    public Inventory() {}

    /// <summary>
    /// Must run before any other method: it sets weaponHandler and player and allocates items with
    /// one empty Item per database entry, all with quantity 0.
    /// </summary>
    public void Initialize(Player player)
    {
        weaponHandler = player.GetComponent<WeaponHandler>();
        this.player = player;
        //Populate the available Items
        if(!database) database = LootDatabase.Instance;
        m_allGrenades = new List<int>();
        // Array length follows the database item count, so every later index into items is a
        // database index.
        items = new Item[database.ItemCount];
        for(int i = 0; i < items.Length; i++) {
            items[i] = new Item(i);
            // Grenade detection reads the prefab's components, so a type counts as a grenade only
            // when its prefab has a Grenade component.
            Grenade grenade = database.GetDataEntry(i).prefab.GetComponent<Grenade>();
            if(grenade) {
                m_allGrenades.Add(i);
            }
        }
    }

    /// <summary>
    /// Looks up the database entry's pickup for a type index; the index is not range checked here.
    /// </summary>
    public Pickup GetPickupFromIndex(int index) {
        return database.GetDataEntry(index).pickup;
    }

    //---------------------------
    #region EQUIPMENT
    //---------------------------
    /// <summary>
    /// Set the ammo count of specific weapon slot
    /// </summary>
    public void SetWeaponAmmo(Pickup.EquipSlots weapon, int ammo) {
        switch(weapon) {
            case Pickup.EquipSlots.WeaponSlot01:
                weapon01Ammo = ammo;
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                weapon02Ammo = ammo;
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                weapon03Ammo = ammo;
                break;
        }
    }

    /// <summary>
    /// Includes a grenade type whenever any copy exists, whether loose, in the throw slot or
    /// elsewhere, because it tests only m_quanitity.
    /// </summary>
    public int[] GetAllGrenadeTypesInInventory() {
        List<int> allGrenades = new List<int>();
        for(int i = 0; i < m_allGrenades.Count; i++) {
            if(items[m_allGrenades[i]].m_quanitity > 0)
                allGrenades.Add(m_allGrenades[i]);
        }
        return allGrenades.ToArray();
    }

    /// <summary>
    /// Drops gear in order: the three weapon slots, armor, head and throw slot, then the loose
    /// items. Each equipped slot drops one copy, the throw slot drops its whole stack, and each
    /// loose entry drops that type's full quantity.
    /// </summary>
    public void DropAllItems()
    {
        Pickup weapon01 = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01);
        if(weapon01) 
            this.player.m_interactionHandler.Drop((weapon01).m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot01);

        Pickup weapon02 = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
        if (weapon02)
            this.player.m_interactionHandler.Drop((weapon02).m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot02);

        Pickup weapon03 = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);
        if (weapon03)
            this.player.m_interactionHandler.Drop((weapon03).m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot03);

        Pickup armor = GetEquipmentInSlot(Pickup.EquipSlots.ArmorSlot);
        if (armor)
            this.player.m_interactionHandler.Drop((armor).m_itemIndex, 1, true, Pickup.EquipSlots.ArmorSlot);

        Pickup helmet = GetEquipmentInSlot(Pickup.EquipSlots.HeadSlot);
        if (helmet)
            this.player.m_interactionHandler.Drop((helmet).m_itemIndex, 1, true, Pickup.EquipSlots.HeadSlot);

        // The throw slot may hold several copies of one type, so its drop count comes from
        // GetCountInThrowSlot rather than a fixed 1.
        Pickup grenade = GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);
        if (grenade)
            this.player.m_interactionHandler.Drop((grenade).m_itemIndex, GetCountInThrowSlot(grenade.m_itemIndex), true, Pickup.EquipSlots.ThrowableSlot);

        // ItemCount is read only after the equipped drops above, and with its default argument it
        // lists loose copies only.
        Item[] all = ItemCount();
        for(int i = 0; i < all.Length; i++) {
            this.player.m_interactionHandler.Drop(all[i].m_index, all[i].m_quanitity, true);
        }
    }

    public Pickup GetFirstGrenade() {
        int quanitity = 0;
        return GetFirstGrenade(out quanitity);
    }

    /// <summary>
    /// Scans loose entries from ItemCount in database order and returns the first whose pickup
    /// object has a Grenade component, giving its full quantity through the out value; null and 0
    /// when none match.
    /// </summary>
    public Pickup GetFirstGrenade(out int quanitity) {
        Item[] all = this.ItemCount();
        for(int i = 0; i < all.Length; i++) {
            if(this.GetPickupFromIndex(all[i].m_index).gameObject.GetComponent<Grenade>()) {
                quanitity = all[i].m_quanitity;
                return this.GetPickupFromIndex(all[i].m_index);
            }
        }
        quanitity = 0;
        return null;
    }

    /// <summary>
    /// Moves the weapon in the given slot into the throw slot. It refuses (false) when the throw
    /// slot already holds a TABGWeapon, clears any throwables there first, and expects the given
    /// weapon slot to be occupied.
    /// </summary>
    public bool PutWeaponInThrowslot(Pickup.EquipSlots weapon)
    {
        Pickup item = GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);
        // A throw slot holding a weapon blocks the move, while one holding throwables does not:
        // those are unmarked below and become loose copies again.
        if(item && item.TABGWeapon)
            return false;
        if(item) {
            int grenadeType = GetTypeInThrowSlot();
            RemoveObjectsInThrowSlot(grenadeType, GetCountInThrowSlot(grenadeType));
        }
        int typeToPutInSlot = this.GetEquipmentInSlot(weapon).m_itemIndex;
        for (int i = 0; i < items[typeToPutInSlot].equipedSlots.Count; i++)
        {
            if (items[typeToPutInSlot].equipedSlots[i] == weapon)
            {
                // Attachments are detached before the weapon leaves its slot, since they are keyed
                // by that weapon slot and would otherwise stay marked as attached to it.
                RemoveAllAttatchmentsFromSlot(weapon);
                // Only the first copy of that type found in the weapon slot is re-marked; the copy
                // count and lists stay unchanged.
                items[typeToPutInSlot].equipedSlots[i] = Pickup.EquipSlots.ThrowableSlot;
                return true;
            }
        }
        Debug.LogError("Could not equip weapon in throw slot! -- Did not find weapon");
        return false;
    }

    /// <summary>
    /// Reads and detaches through Player.localPlayer.m_inventory, not through this instance. Every
    /// attachment keyed to the slot is set back to loose.
    /// </summary>
    public void RemoveAllAttatchmentsFromSlot(Pickup.EquipSlots slot) {
        Pickup.AttatchSlot[] attatchments = Player.localPlayer.m_inventory.GetAllAttatchedSlots(slot);
        for(int i = 0; i < attatchments.Length; i++) {
            Player.localPlayer.m_inventory.Detatch(slot, attatchments[i]);
        }
    }

    /// <summary>
    /// Same re-marking as the throw-slot move, but targets the head slot and does not touch
    /// attachments or any existing head-slot item.
    /// </summary>
    public void PutWeaponInHelmetSlot(Pickup.EquipSlots weapon)
    {
        int typeToPutInSlot = this.GetEquipmentInSlot(weapon).m_itemIndex;
        for (int i = 0; i < items[typeToPutInSlot].equipedSlots.Count; i++)
        {
            if (items[typeToPutInSlot].equipedSlots[i] == weapon)
            {
                items[typeToPutInSlot].equipedSlots[i] = Pickup.EquipSlots.HeadSlot;
                return;
            }
        }
        Debug.LogError("Could not equip weapon in helmet slot! -- Did not find weapon");
    }

    /// <summary>
    /// Moves the first throw-slot copy of the throw slot's type into the given slot. It expects the
    /// throw slot to be occupied.
    /// </summary>
    public void PutThrowableInWeaponSlot(Pickup.EquipSlots slot)
    {
        
        int typeToPutInSlot = this.GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot).m_itemIndex;
        for (int i = 0; i < items[typeToPutInSlot].equipedSlots.Count; i++)
        {
            if (items[typeToPutInSlot].equipedSlots[i] == Pickup.EquipSlots.ThrowableSlot)
            {
                // Weapon slot 03 accepts the item only when its preferred slot is weapon slot 03;
                // otherwise the method returns with nothing changed and nothing logged.
                if(slot == Pickup.EquipSlots.WeaponSlot03 && this.GetPickupFromIndex(typeToPutInSlot).prefredSlot != Pickup.EquipSlots.WeaponSlot03) {
                    return;
                }
                items[typeToPutInSlot].equipedSlots[i] = slot;
                return;
            }
        }
        Debug.LogError("Could not equip weapon in helmet slot! -- Did not find weapon");
    }

    /// <summary>
    /// Returns 0 for any slot that is not one of the three weapon slots.
    /// </summary>
    public int GetWeaponAmmo(Pickup.EquipSlots weapon) {
        int returnAmmo = 0;
        switch (weapon) {
            case Pickup.EquipSlots.WeaponSlot01:
                returnAmmo = weapon01Ammo;
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                returnAmmo = weapon02Ammo;
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                returnAmmo = weapon03Ammo;
                break;
        }
        return returnAmmo;
    }

    public void SetWeaponFireMode(Pickup.EquipSlots weapon, int mode) {
        switch (weapon) {
            case Pickup.EquipSlots.WeaponSlot01:
                weapon01FireMode = mode;
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                weapon02FireMode = mode;
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                weapon03FireMode = mode;
                break;
        }
    }

    /// <summary>
    /// Non-weapon slots give fire mode 0, the same value as a stored mode 0.
    /// </summary>
    public int GetWeaponFireMode(Pickup.EquipSlots weapon) {
        int fireMode = 0;
        switch (weapon) {
            case Pickup.EquipSlots.WeaponSlot01:
                fireMode = weapon01FireMode;
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                fireMode = weapon02FireMode;
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                fireMode = weapon03FireMode;
                break;
        }
        return fireMode;
    }

    /// <summary>
    /// Only weapon slots store a prefab; other slot values are ignored.
    /// </summary>
    public void SetEquipmentPickup(Pickup.EquipSlots slot, GameObject weapon) {
        switch(slot) {
            case Pickup.EquipSlots.WeaponSlot01:
                weapon01 = weapon;
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                weapon02 = weapon;
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                weapon03 = weapon;
                break;
        }
    }

    /// <summary>
    /// Returns null for non-weapon slots as well as for empty weapon slots.
    /// </summary>
    public GameObject GetEquipmentPickup(Pickup.EquipSlots slot) {
        GameObject pickup = null;
        switch(slot) {
            case Pickup.EquipSlots.WeaponSlot01:
                pickup = weapon01;
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                pickup = weapon02;
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                pickup = weapon03;
                break;
        }
        return pickup;
    }
    //---------------------------
    #endregion

    //---------------------------
    #region ITEMS IN INVENTORY
    //---------------------------

    //Add a specific number of an item to the inventory
    //index: index of the item, amount: how much
    public void AddItem(int index, int amount)
    {
		// A bad index is logged and swallowed here, but the loop below indexes items again with
		// the same value.
		try{
        	items[index].m_quanitity += amount;
		}catch{
			Debug.Log("NOT WORKING!!! INDEX: " + index);
		}
        // Adds one None/None entry per new copy, so both per-copy lists keep a length equal to
        // m_quanitity, which the loops bounded by m_quanitity rely on.
        for (int j = 0; j < amount; j++)
        {
            items[index].attatchSlots.Add(Pickup.AttatchSlot.None);
            items[index].equipedSlots.Add(Pickup.EquipSlots.None);
        }
    }

    //Remove a specific amount of item
    public int RemoveItem(int index, int amount, Pickup.EquipSlots equipSlot = Pickup.EquipSlots.None)
    {
        // With no slot given, copies are removed from the end of the lists; with a slot, each
        // removal takes the copy equipped in that slot via RemoveEquipable.
        if (equipSlot == Pickup.EquipSlots.None)
        {
            int j = items[index].m_quanitity;
            // Walks backwards from the last copy. For example, with 4 copies whose attatchSlots
            // are [None, None, None, Scope] and amount 1, i starts at 3, steps past the attached
            // copy to 2 and removes entry 2.
            for (int i = j - 1, removed = 0; removed < amount; i--, removed++)
            {
                try
                {
                    // Up to three attached entries in a row are stepped over. Only attatchSlots is
                    // checked, so a copy equipped but not attached can still be removed.
                    if (items[index].attatchSlots[i] != Pickup.AttatchSlot.None)
                        i--;
                    if (items[index].attatchSlots[i] != Pickup.AttatchSlot.None)
                        i--;
                    if (items[index].attatchSlots[i] != Pickup.AttatchSlot.None)
                        i--;

                    items[index].attatchSlots.RemoveAt(i);
                    items[index].equipedSlots.RemoveAt(i);
                    // The lists and the count shrink together, keeping the per-copy invariant.
                    items[index].m_quanitity--;
                }catch {
                    // Any exception, such as i falling below 0 when not enough copies exist, ends
                    // the removal and returns j, the quantity held when the call began.
                    Debug.LogWarning("Something went wrong removing items. You could be reloading two guns at the same time. If unsure why you get this, please contact your local Robin!" + System.Environment.NewLine + "Successfuly removed: " + j);
                    return j;
                }
            }
        }else {
            for(int i = 0; i < amount; i++) {
                RemoveEquipable(equipSlot);
            }
        }
        // Returns the requested amount, not a count of what was actually removed.
        return amount;
    }

    /// <summary>
    /// Removes one copy of whatever gear GetEquipmentInSlot reports for the slot, deleting its
    /// entries in both lists and decrementing the count. It does nothing when the slot is empty.
    /// </summary>
    public void RemoveEquipable(Pickup.EquipSlots slot) {
        Pickup equipable = GetEquipmentInSlot(slot);
        int indexOfType = 0;
        if (equipable)
        {
            indexOfType = equipable.m_itemIndex;
        }
        else {
            return;
        }
        // Only the first matching entry of that type is removed, so one call removes exactly one
        // copy.
        for(int j = 0; j < items[indexOfType].equipedSlots.Count; j++)
        {
            if(items[indexOfType].equipedSlots[j] == slot)
            {
                items[indexOfType].equipedSlots.RemoveAt(j);
                items[indexOfType].attatchSlots.RemoveAt(j);
                items[indexOfType].m_quanitity--;
                return;
            }
        }
    }

    //Equip a specific item in a selected slot
    public void Equip(int index, Pickup.EquipSlots slot)
    {
        for (int i = 0; i < items[index].m_quanitity; i++)
        {
            if (items[index].equipedSlots[i] == Pickup.EquipSlots.None)
            {
                items[index].equipedSlots[i] = slot;
                // Armor and head slots also push the gear's EquipableGear damageFactor into the
                // matching damagable's armorFactor; the component is read without a null check.
                if (slot == Pickup.EquipSlots.ArmorSlot) {
                    player.bodyDamagable.armorFactor = this.GetPickupFromIndex(index).GetComponent<EquipableGear>().damageFactor;
                }else if(slot == Pickup.EquipSlots.HeadSlot) {
                    player.headDamagable.armorFactor = this.GetPickupFromIndex(index).GetComponent<EquipableGear>().damageFactor;
                }
                return;
            }
        }
    }

    //Attatch an attatchment/accessory to an item (Equiped in selected weapon slot)
    public void Attatch(int type, Pickup.EquipSlots equipSlot, Pickup.EquipSlots fromSlot = Pickup.EquipSlots.None)
    {
        Pickup equipment = this.GetEquipmentInSlot(equipSlot);
        if (equipment == null)
            return;
        Pickup acc = this.GetPickupFromIndex(type);
        TABGWeapon weapon = equipment.TABGWeapon;
        if (!weapon) {
            return;
        }

        Pickup.AttatchSlot[] attatchSlots = weapon.GetAllAvailableSlots();
        bool availableSlot = false;
        for(int i = 0; i < attatchSlots.Length; i++) {
            if(attatchSlots[i] == acc.attatchSlot)
                availableSlot = true;
        }
        if(!availableSlot) {
            return;
        }

        // Whatever already sits in the same attachment point is detached first, so each weapon
        // holds at most one attachment per point.
        Pickup.AttatchSlot[] allAttatchments = GetAllAttatchedSlots(equipSlot);
        for (int i = 0; i < allAttatchments.Length; i++)
        {
            if (allAttatchments[i] == acc.attatchSlot)
            {
                Detatch(equipSlot, acc.attatchSlot);
            }
        }

        // The copy is placed only when fromSlot is None; any other fromSlot value leaves the
        // accessory detached-only.
        if (fromSlot == Pickup.EquipSlots.None)
        {
            for (int i = 0; i < items[type].equipedSlots.Count; i++)
            {
                if (items[type].equipedSlots[i] == Pickup.EquipSlots.None)
                {
                    // Both lists are written for the same copy, turning a loose copy into an
                    // attachment keyed by the weapon slot.
                    items[type].attatchSlots[i] = acc.attatchSlot;
                    items[type].equipedSlots[i] = equipSlot;
                    // Assigning the property to itself runs its setter again after the attachment
                    // change.
                    weaponHandler.CurrentWeapon = weaponHandler.CurrentWeapon;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Clears the first copy, across all types, attached at that point on that weapon slot, making
    /// it loose again, and returns its pickup; null when nothing matched.
    /// </summary>
    public Pickup Detatch(Pickup.EquipSlots equipSlot, Pickup.AttatchSlot attatchSlot)
    {
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].m_quanitity; j++)
            {
                if (items[i].equipedSlots[j] == equipSlot && items[i].attatchSlots[j] == attatchSlot)
                {
                    items[i].equipedSlots[j] = Pickup.EquipSlots.None;
                    items[i].attatchSlots[j] = Pickup.AttatchSlot.None;
                    return GetPickupFromIndex(items[i].m_index);
                }
            }
        }
        return null;
    }

    //Returns all the slots currently filled in the current loadout
    public Pickup.AttatchSlot[] GetAllAttatchedSlots(Pickup.EquipSlots slot, out int[] itemIndexies) {
        List<int> itemIndex = new List<int>();
        List<Pickup.AttatchSlot> attatchments = new List<Pickup.AttatchSlot>();
        for(int i = 0; i < items.Length; i++) {
            // Bounded by m_quanitity, relying on the per-copy lists being at least that long.
            for(int j = 0; j < items[i].m_quanitity; j++) {
                if(items[i].equipedSlots[j] == slot && items[i].attatchSlots[j] != Pickup.AttatchSlot.None) {
                    attatchments.Add(items[i].attatchSlots[j]);
                    itemIndex.Add(i);
                }
            }
        }
        itemIndexies = itemIndex.ToArray();
        return attatchments.ToArray();
    }

    public Pickup.AttatchSlot[] GetAllAttatchedSlots(Pickup.EquipSlots slot) {
        int[] i;
        return this.GetAllAttatchedSlots(slot, out i);
    }

    /// <summary>
    /// Maps an attachment point on a weapon slot to the pickup of the item filling it, using the
    /// parallel arrays from GetAllAttatchedSlots; null when the point is empty.
    /// </summary>
    public Pickup GetAttatchmentInSlot(Pickup.EquipSlots equipSlot, Pickup.AttatchSlot slot) {
        int[] itemIndexies;
        Pickup.AttatchSlot[] attaches = this.GetAllAttatchedSlots(equipSlot, out itemIndexies);
        for(int i = 0; i < attaches.Length; i++) {
            if(slot == attaches[i]) {
                return this.GetPickupFromIndex(itemIndexies[i]);
            }
        }
        return null;
    }

    //Get the amount of an item currently existing in the inventory
    public int GetCountOfItemInInventory(int index)
    {
        int FilledSlots = 0;
        for (int i = 0; i < items[index].m_quanitity; i++)
        {
            if (items[index].equipedSlots[i] == Pickup.EquipSlots.None)
            {
                FilledSlots++;
            }
        }
        return FilledSlots;
    }

    /// <summary>
    /// Marks up to amount loose copies of index as sitting in the throw slot. A different type
    /// already there is cleared first, so the slot holds one type at a time.
    /// </summary>
    public void PutObjectsInThrowSlot(int index, int amount) {
        int currentGrenadesEquiped = this.GetTypeInThrowSlot();
        // The same type already in the slot is kept, so calling again adds amount more copies to
        // the slot.
        if (currentGrenadesEquiped != -1 && currentGrenadesEquiped != index) {
            RemoveObjectsInThrowSlot(currentGrenadesEquiped, GetCountInThrowSlot(currentGrenadesEquiped));
        }
        int putInSlot = 0;
        for (int i = 0; i < items[index].equipedSlots.Count; i++)
        {
            // Checked before each entry, so the loop stops as soon as amount copies are marked, or
            // earlier when loose copies run out. For example, with 3 loose copies and amount 5,
            // only 3 are marked.
            if (putInSlot >= amount)
            {
                return;
            }
            if (items[index].equipedSlots[i] == Pickup.EquipSlots.None)
            {
                items[index].equipedSlots[i] = Pickup.EquipSlots.ThrowableSlot;
                putInSlot++;
            }
        }
    }

    /// <summary>
    /// Returns up to amount throw-slot copies of index to the loose state, scanning from the first
    /// entry; copies themselves are not removed.
    /// </summary>
    public void RemoveObjectsInThrowSlot(int index, int amount) {
        int currentRemoved = 0;
        for (int i = 0; i < items[index].equipedSlots.Count; i++)
        {
            if (currentRemoved >= amount)
            {
                return;
            }
            if (items[index].equipedSlots[i] == Pickup.EquipSlots.ThrowableSlot)
            {
                items[index].equipedSlots[i] = Pickup.EquipSlots.None;
                currentRemoved++;
            }
        }
    }

    /// <summary>
    /// Returns the lowest database index with any copy in the throw slot, or -1 when the slot is
    /// empty.
    /// </summary>
    public int GetTypeInThrowSlot() {
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                if (items[i].equipedSlots[j] == Pickup.EquipSlots.ThrowableSlot)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public bool ThrowSlotEmpty() {
        if (this.GetTypeInThrowSlot() == -1)
            return true;
        return false;
    }

    /// <summary>
    /// Counts every copy of index marked for the throw slot; 0 when none.
    /// </summary>
    public int GetCountInThrowSlot(int index) {
        int currentRemoved = 0;
        for (int i = 0; i < items[index].equipedSlots.Count; i++)
        {
            if (items[index].equipedSlots[i] == Pickup.EquipSlots.ThrowableSlot)
            {
                currentRemoved++;
            }
        }
        return currentRemoved;
    }
    //---------------------------
    #endregion

    //---------------------------
    #region CHANGE GEAR AND SWAP
    //---------------------------
    public bool SwapAttatchments(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02, Pickup.AttatchSlot attatchSlot) {
        Pickup slot01Gear = this.GetEquipmentInSlot(slot01);
        Pickup slot02Gear = this.GetEquipmentInSlot(slot02);
        if (!slot01Gear || !slot02Gear)
            return false;

        Pickup attatchmentSlot01 = GetAttatchmentInSlot(slot01, attatchSlot);
        Pickup attatchment02 = GetAttatchmentInSlot(slot02, attatchSlot);

        // Both sides are detached before either is attached, so Attatch does not find the other
        // item's attachment still in place and detach it.
        if (attatchmentSlot01)
            Detatch(slot01, attatchSlot);
        if (attatchment02)
            Detatch(slot02, attatchSlot);

        // Attatch picks any loose copy of the type, and if the receiving weapon has no such
        // attachment point it returns early, leaving the detached item loose.
        if(attatchmentSlot01)
            this.Attatch(attatchmentSlot01.m_itemIndex, slot02);
        if(attatchment02)
            this.Attatch(attatchment02.m_itemIndex, slot01);
        return true;
    }

    /// <summary>
    /// Chooses a slot for a pickup: a forced slot if the pickup allows it, else its preferred slot
    /// if free, else any free allowed slot, else the current weapon's slot if allowed, and finally
    /// the preferred slot even though it is taken.
    /// </summary>
    public Pickup.EquipSlots GetSlotToEquip(Pickup pickup, Pickup.EquipSlots forceSlot = Pickup.EquipSlots.None) {
        Pickup.EquipSlots slotToEquip = forceSlot;
        if(slotToEquip != Pickup.EquipSlots.None)
            slotToEquip = CanSwap(forceSlot, pickup.equipSlots);
        
        if(slotToEquip == Pickup.EquipSlots.None) {
            Pickup.EquipSlots allEquipedSlots = GetAllEquipedSlots();

            slotToEquip = GetEquipSlot(pickup.prefredSlot, allEquipedSlots);

            if(slotToEquip == Pickup.EquipSlots.None) {
                slotToEquip = GetEquipSlot(pickup.equipSlots, allEquipedSlots);
                // A pick of weapon slot 01 is moved to slot 02 when slot 02 is free. For example,
                // with both empty and a pickup allowing either, the result is weapon slot 02.
                if(slotToEquip != Pickup.EquipSlots.None && slotToEquip == Pickup.EquipSlots.WeaponSlot01 && (allEquipedSlots & Pickup.EquipSlots.WeaponSlot02) == 0) {
                    slotToEquip = GetEquipSlot(Pickup.EquipSlots.WeaponSlot02, allEquipedSlots);
                }
            }
        
            if (slotToEquip == Pickup.EquipSlots.None) {
                // With no free slot, the item can take the slot of the weapon currently held, if
                // its mask allows that slot.
                slotToEquip = CanSwap(this.weaponHandler.CurrentWeapon, pickup.equipSlots);
                if (slotToEquip == Pickup.EquipSlots.None)
                {
                    slotToEquip = pickup.prefredSlot;
                }
            }
        }
        return slotToEquip;
    }

    /// <summary>
    /// Empties the slot before something else is equipped there, returning a gun's magazine bullets
    /// to this inventory first; true when something was removed.
    /// </summary>
    private bool Replace(Pickup.EquipSlots slotToEquip) {
        Pickup gearInEquipSlot = this.GetEquipmentInSlot(slotToEquip);
        if (gearInEquipSlot)
        {
            Gun gun = gearInEquipSlot.Gun;
            if (gun)
            {
                gun.ReturnBulletsInMag(weaponHandler.CurrentWeapon, this);
            }
            this.RemoveEquipable(slotToEquip);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first flag, in enum value order, that is in mask and not in equipedSlots. None
    /// never qualifies because masking with zero is zero.
    /// </summary>
    private Pickup.EquipSlots GetEquipSlot(Pickup.EquipSlots mask, Pickup.EquipSlots equipedSlots)
    {
        // Loop through all the flags in the enum
        foreach (Pickup.EquipSlots flag in System.Enum.GetValues(typeof(Pickup.EquipSlots)))
        {
            if((mask & flag) != 0 && (equipedSlots & flag) == 0) {
                return flag;
            }
        }
        return Pickup.EquipSlots.None;
    }

    /// <summary>
    /// Returns the first single flag present in both masks, or None. With a single-flag currentSlot
    /// this means the weapon may move to that slot.
    /// </summary>
    private Pickup.EquipSlots CanSwap(Pickup.EquipSlots currentSlot, Pickup.EquipSlots weaponSlots) {
        foreach(Pickup.EquipSlots slot in System.Enum.GetValues(typeof(Pickup.EquipSlots))) {
            if(((currentSlot & slot) != 0) && ((weaponSlots & slot) != 0)) {
                return slot;
            }
        }
        return Pickup.EquipSlots.None;
    }

    /// <summary>
    /// Combines every slot holding gear, not attachments, into one flag mask for the free-slot
    /// tests in GetSlotToEquip.
    /// </summary>
    public Pickup.EquipSlots GetAllEquipedSlots()
    {
        Pickup.EquipSlots retSlot = Pickup.EquipSlots.None;
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                if (items[i].equipedSlots[j] != Pickup.EquipSlots.None && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
                {
                    retSlot |= items[i].equipedSlots[j];
                }
            }
        }
        return retSlot;
    }

    //Swap Weapons in slots
    public void SwapWeapons(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
    {
        if(this.GetEquipmentInSlot(slot02) && CanSwap(slot01, this.GetEquipmentInSlot(slot02).equipSlots) == Pickup.EquipSlots.None) {
            return;
        }
        
        Pickup slot02Gun = this.GetEquipmentInSlot(slot01);
        if(slot02Gun && CanSwap(slot02, slot02Gun.equipSlots) == Pickup.EquipSlots.None) {
            return;
        }

        Debug.Log("Should Swap " + slot01 + " : " + slot02);
        ChangeEquipSlot(slot01, slot02);
        weaponHandler.CurrentWeapon = weaponHandler.CurrentWeapon;
        InventoryUI.RepaintInventory();
    }

    /// <summary>
    /// Both slots are searched before either is rewritten; writing first would let the second
    /// search find the gear just moved into slot02.
    /// </summary>
    private void ChangeEquipSlot(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
    {
        int weapon01Index = -1;
        int weapon01CountIndex = -1;
        //Change Weapon01
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                // The search keeps going after a match, so with more than one gear entry in a slot
                // the last one found is moved.
                if (items[i].equipedSlots[j] == slot01 && items[i].m_quanitity > 0 && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
                {
                    weapon01Index = i;
                    weapon01CountIndex = j;
                }
            }
        }
        int weapon02Index = -1;
        int weapon02CountIndex = -1;
        //Change Weapon02
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                if (items[i].equipedSlots[j] == slot02 && items[i].m_quanitity > 0 && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
                {
                    weapon02Index = i;
                    weapon02CountIndex = j;
                }
            }
        }
        Debug.Log(slot02 + " " + weapon02Index + " : " + weapon02CountIndex + ".");
        if (weapon01Index != -1){
            items[weapon01Index].equipedSlots[weapon01CountIndex] = slot02;
        }

        if (weapon02Index != -1){ 
            items[weapon02Index].equipedSlots[weapon02CountIndex] = slot01;
        }

        //SWAP AMMO -- SWAP WEAPONS
        int tempAmmo = 0;
        int fireMode = 0;
        GameObject fromSlot = null;
        switch (slot01)
        {
            case Pickup.EquipSlots.WeaponSlot01:
                tempAmmo = weapon01Ammo;
                fireMode = weapon01FireMode;
                fromSlot = weapon01;
                switch (slot02)
                {
                    case Pickup.EquipSlots.WeaponSlot01:
                        break;
                    case Pickup.EquipSlots.WeaponSlot02:
                        weapon01Ammo = weapon02Ammo;
                        weapon02Ammo = tempAmmo;
                        weapon01FireMode = weapon02FireMode;
                        weapon02FireMode = fireMode;
                        weapon01 = weapon02;
                        weapon02 = fromSlot;
                        break;
                    case Pickup.EquipSlots.WeaponSlot03:
                        weapon01Ammo = weapon03Ammo;
                        weapon03Ammo = tempAmmo;
                        weapon01FireMode = weapon03FireMode;
                        weapon03FireMode = fireMode;
                        weapon01 = weapon03;
                        weapon03 = fromSlot;
                        break;
                }
                break;
            case Pickup.EquipSlots.WeaponSlot02:
                tempAmmo = weapon02Ammo;
                fireMode = weapon02FireMode;
                fromSlot = weapon02;
                switch (slot02)
                {
                    case Pickup.EquipSlots.WeaponSlot01:
                        weapon02Ammo = weapon01Ammo;
                        weapon01Ammo = tempAmmo;
                        weapon02FireMode = weapon01FireMode;
                        weapon01FireMode = fireMode;
                        weapon02 = weapon01;
                        weapon01 = fromSlot;
                        break;
                    case Pickup.EquipSlots.WeaponSlot02:
                        break;
                    case Pickup.EquipSlots.WeaponSlot03:
                        weapon02Ammo = weapon03Ammo;
                        weapon03Ammo = tempAmmo;
                        weapon02FireMode = weapon03FireMode;
                        weapon03FireMode = fireMode;
                        weapon02 = weapon03;
                        weapon03 = fromSlot;
                        break;
                }
                break;
            case Pickup.EquipSlots.WeaponSlot03:
                tempAmmo = weapon03Ammo;
                fireMode = weapon03FireMode;
                fromSlot = weapon03;
                switch (slot02)
                {
                    case Pickup.EquipSlots.WeaponSlot01:
                        weapon03Ammo = weapon01Ammo;
                        weapon01Ammo = tempAmmo;
                        weapon03FireMode = weapon01FireMode;
                        weapon01FireMode = fireMode;
                        weapon03 = weapon01;
                        weapon01 = fromSlot;
                        break;
                    case Pickup.EquipSlots.WeaponSlot02:
                        weapon03Ammo = weapon02Ammo;
                        weapon02Ammo = tempAmmo;
                        weapon03FireMode = weapon02FireMode;
                        weapon02FireMode = fireMode;
                        weapon03 = weapon02;
                        weapon02 = fromSlot;
                        break;
                    case Pickup.EquipSlots.WeaponSlot03:
                        break;
                }
                break;
        }

		// Runs after the equipment rewrite; it only touches attached entries, which the loops
		// above skip, so the two passes do not interfere.
		SwapAttatchments(slot01, slot02);
    }

    /// <summary>
    /// Moves every attachment keyed to either slot over to the other, gathering both sets before
    /// writing so an entry moved from slot01 is not collected again as belonging to slot02.
    /// </summary>
    private void SwapAttatchments(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
    {
        List<int> itemIndex_s1 = new List<int>();
        List<int> itemCount_s1 = new List<int>();

        //Find Weapon01 attatchments
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                if (items[i].equipedSlots[j] == slot01 && items[i].attatchSlots[j] != Pickup.AttatchSlot.None)
                {
                    itemIndex_s1.Add(i);
                    itemCount_s1.Add(j);
                }
            }
        }

        List<int> itemIndex_s2 = new List<int>();
        List<int> itemCount_s2 = new List<int>();
        //Find Weapon02 attatchments
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                if (items[i].equipedSlots[j] == slot02 && items[i].attatchSlots[j] != Pickup.AttatchSlot.None)
                {
                    itemIndex_s2.Add(i);
                    itemCount_s2.Add(j);
                }
            }
        }

        //Swap W01 slots with W02 slots
        for (int i = 0; i < itemIndex_s1.Count; i++)
        {
            items[itemIndex_s1[i]].equipedSlots[itemCount_s1[i]] = slot02;
        }
        //Swap W02 slots with W01 slots
        for (int i = 0; i < itemIndex_s2.Count; i++)
        {
            items[itemIndex_s2[i]].equipedSlots[itemCount_s2[i]] = slot01;
        }
    }

    //---------------------------
    #endregion

    //---------------------------
    #region CHECK INVENTORY
    //---------------------------
    public Item[] ItemCount(bool includeEquiped = false)
    {
        List<Item> otp = new List<Item>();
        for (int i = 0; i < items.Length; i++)
        {
            if (includeEquiped)
            {
                if (items[i].m_quanitity > 0)
                {
                    otp.Add(items[i]);
                }
            }
            else
            {
                ItemDataEntry data = database.GetDataEntry(i);
                if (items[i].m_quanitity > 0 && data.pickup.canExistInInventory)
                {
                    if(data.pickup.stackable) {
                        if (OneExistsInInventoryOfType(data, i))
                        {
                            otp.Add(items[i]);
                        }
                    }else {
                        // Non-stackable types repeat the same Item object. For example, 2 loose
                        // copies give two entries that both refer to items[i].
                        for(int j = 0; j < HowManyExistsInInventoryOfType(i); j++) {
                            otp.Add(items[i]);
                        }
                    }
                }
            }
        }
        return otp.ToArray();
    }

    /// <summary>
    /// Builds the same entries as ItemCount, in the same order, but returns the List instead of
    /// copying it to an array.
    /// </summary>
    public List<Item> ItemCountList(bool includeEquiped = false)
    {
        List<Item> otp = new List<Item>();
        for (int i = 0; i < items.Length; i++)
        {
            if (includeEquiped)
            {
                if (items[i].m_quanitity > 0)
                {
                    otp.Add(items[i]);
                }
            }
            else
            {
                ItemDataEntry data = database.GetDataEntry(i);
                if (items[i].m_quanitity > 0 && data.pickup.canExistInInventory)
                {
                    if (data.pickup.stackable)
                    {
                        if (OneExistsInInventoryOfType(data, i))
                        {
                            otp.Add(items[i]);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < HowManyExistsInInventoryOfType(i); j++)
                        {
                            otp.Add(items[i]);
                        }
                    }
                }
            }
        }
        return otp;
    }

    //Get equipment in slot
    public Pickup GetEquipmentInSlot(Pickup.EquipSlots slot)
    {
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].equipedSlots.Count; j++)
            {
                if (items[i].equipedSlots[j] == slot && items[i].m_quanitity > 0 && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
                {
                    return database.GetDataEntry(i).pickup;
                }
            }
        }
        return null;
    }

    //Bool if one of type in inventory
    private bool OneExistsInInventoryOfType(ItemDataEntry data, int index)
    {
        for (int i = 0; i < items[index].attatchSlots.Count; i++)
        {
            if (items[index].attatchSlots[i] == Pickup.AttatchSlot.None && items[index].equipedSlots[i] == Pickup.EquipSlots.None)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts loose copies of the type; ItemCount uses this to repeat non-stackable entries.
    /// </summary>
    public int HowManyExistsInInventoryOfType(int index)
    {
        int rtn = 0;
        for (int i = 0; i < items[index].attatchSlots.Count; i++)
        {
            
            if (items[index].attatchSlots[i] == Pickup.AttatchSlot.None && items[index].equipedSlots[i] == Pickup.EquipSlots.None)
            {
                rtn++;
            }
        }
        return rtn;
    }
    //---------------------------
    #endregion
}

/// <summary>
/// Per-type record: m_index is the database index, m_quanitity the number of copies, and the two
/// lists hold one entry per copy at the same position, so entry k of each describes copy k.
/// </summary>
[System.Serializable]
public class Item
{
    public int m_index;
    public int m_quanitity;

    public List<Pickup.EquipSlots> equipedSlots;
    public List<Pickup.AttatchSlot> attatchSlots;

    public Item(int index)
    {
        m_index = index;
        equipedSlots = new List<Pickup.EquipSlots>();
        attatchSlots = new List<Pickup.AttatchSlot>();
    }
}
