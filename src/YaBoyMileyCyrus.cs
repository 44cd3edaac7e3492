using System.Collections.Generic;
using Landfall.Network;
using UnityEngine;

public static class YaBoyMileyCyrus
{
    public static int position;
    public static int ammoAmount = 60;

    public static void HandleCommand(string text)
    {
        if (string.IsNullOrEmpty(text) || text[0] != '/')
        {
            return;
        }
        string[] parts = text.Substring(1).Trim().ToLowerInvariant().Split(' ');
        switch (parts[0])
        {
            case "gun":
                int index;
                if (parts.Length > 1 && int.TryParse(parts[1], out index))
                {
                    position = index;
                }
                nextGun();
                break;
            case "ammo":
                ammo();
                break;
        }
    }

    public static void nextGun()
    {
        Player player = Player.localPlayer;
        List<int> guns = GetGunIndices();
        if (!CanGive(player) || guns.Count == 0)
        {
            return;
        }
        int itemIndex = guns[Mathf.Abs(position) % guns.Count];
        Pickup prefab = LootDatabase.Instance.GetDataEntry(itemIndex).pickup;
        Pickup gun = Object.Instantiate(prefab, player.m_torso.transform.position, Quaternion.identity);
        player.m_interactionHandler.PickUp(gun, false, Pickup.EquipSlots.None, -1);
        ammo();
    }

    public static void ammo()
    {
        Player player = Player.localPlayer;
        if (!CanGive(player))
        {
            return;
        }
        Pickup weapon = player.m_inventory.GetEquipmentInSlot(player.m_weaponHandler.CurrentWeapon);
        if (!weapon || !weapon.Gun || !weapon.Gun.m_ammoType)
        {
            return;
        }
        player.m_inventory.AddItem(weapon.Gun.m_ammoType.GetComponent<Pickup>().m_itemIndex, ammoAmount);
        InventoryUI.RepaintInventory();
    }

    private static bool CanGive(Player player)
    {
        return player && !PhotonServerConnector.IsNetworkMatch && LootDatabase.Instance;
    }

    private static List<int> GetGunIndices()
    {
        List<int> guns = new List<int>();
        LootDatabase database = LootDatabase.Instance;
        if (!database)
        {
            return guns;
        }
        for (int i = 0; i < database.ItemCount; i++)
        {
            if (database.HasDataEntry(i) && database.GetDataEntry(i).pickup && database.GetDataEntry(i).pickup.Gun)
            {
                guns.Add(i);
            }
        }
        return guns;
    }
}
