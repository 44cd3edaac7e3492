/*
 * Keeps a serialized table from integer ids to item entries, each holding a prefab, its Pickup and
 * two sprites, and reaches that table through a Resources asset loaded on first use. It also sorts
 * pickups into kinds by which component they carry. GetAllLoot walks a folder tree depth first and
 * gathers every Pickup prefab in it.
 */
using System.Collections.Generic;
using System.IO;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu]
public class LootDatabase : SerializedScriptableObject
{
    [SerializeField] private Dictionary<int, ItemDataEntry> items;

    public PhysicMaterial batchedMaterial;

    private static LootDatabase instance;
    private const string lootPath = "Assets/1 Prefabs/Loot/";

    public static LootDatabase Instance
    {
        get
        {
            // Unity's overloaded null test also catches a destroyed asset. If Resources holds no
            // asset named "Loot Database", the property returns null and tries the load again on
            // the next access.
            if (!instance)
                instance = (LootDatabase) Resources.Load("Loot Database");
            return instance;
        }
    }

    public int ItemCount => items.Count;

    public List<Pickup> Load()
    {
        return null;
    }

    /// <summary>
    /// The checks run in order and the first match wins, so an object with both HealingItem and
    /// Grenade counts as Health. Anything that matches none of them falls through to Ammo.
    /// </summary>
    public Pickup.WeaponType AssignPickup(Pickup p)
    {
        if (p.GetComponent<HealingItem>())
            return Pickup.WeaponType.Health;
        if (p.GetComponent<Grenade>())
            return Pickup.WeaponType.Grenade;
        if (p.TABGWeapon)
            return Pickup.WeaponType.Weapon;

        if (p.GetComponent<WeaponAttatchment>())
            return Pickup.WeaponType.WeaponAttatchment;
        if (p.GetComponent<TranscentionOrb>())
            return Pickup.WeaponType.OtherConsumable;
        if (p.GetComponent<GearPickup>())
            return Pickup.WeaponType.Armor;

        return Pickup.WeaponType.Ammo;
    }

    public List<Pickup> GetAllLoot(string dir)
    {
        List<Pickup> ps = PrefabLoader.LoadAllPrefabsOfType<Pickup>(dir);

        // System.IO resolves these paths against the process working directory, and each
        // subfolder's results are appended after the parent folder's own prefabs.
        foreach (var subdir in Directory.GetDirectories(dir))
        {
            var r = GetAllLoot(subdir);

            foreach (var pickup in r)
            {
                ps.Add(pickup);
            }
        }

        return ps;
    }

    public List<Pickup> GetAllLoot()
    {
        return GetAllLoot(lootPath);
    }

    public bool HasDataEntry(int index) => items.ContainsKey(index);

    public ItemDataEntry GetDataEntry(int index) => items[index];
}

[System.Serializable]
public struct ItemDataEntry
{
    [InlineEditor] public GameObject prefab;
    public Pickup pickup;
    public Sprite icon;
    public Sprite weaponIcon;

    public ItemDataEntry(GameObject prefab, Sprite icon, Sprite weaponIcon)
    {
        this.prefab = prefab;

        pickup = prefab.GetComponent<Pickup>();
        this.icon = icon;
        this.weaponIcon = weaponIcon;
    }
}
