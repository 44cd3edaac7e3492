// Host item prefabs and data assets: the loot, car, gear and brawl-scene databases the game loads from Resources.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    // Loot Database keys (contiguous): 0 AssaultRifle (full auto), 1 Pistol (semi), 2 Bat (melee),
    // 3 Grenade (throwable), 4 Bandage (healing), 5 Vest (armour), 6 Helmet, 7 RifleAmmo,
    // 8 PistolAmmo, 9 RedDot (scope). CarDatabase key 0: Jeep (driver and passenger seats, four
    // wheels). Gear Database: 0-3 head/torso/legs/feet outfits, 4 armour, 5 helmet; 6 colours.
    // BrawlSceneDatabase: BrawlScene.Name.
    public static class ItemPrefabs
    {
        public const int AssaultRifle = 0, Pistol = 1, Bat = 2, Grenade = 3, Bandage = 4, Vest = 5, Helmet = 6, RifleAmmo = 7, PistolAmmo = 8, RedDot = 9;
        public static readonly string[] Names = { "AssaultRifle", "Pistol", "Bat", "Grenade", "Bandage", "Vest", "Helmet", "RifleAmmo", "PistolAmmo", "RedDot" };
        public const int ColorCount = 6;

        public static LootDatabase Loot { get; private set; }
        public static CarDatabase Cars { get; private set; }
        public static GearDatabase GearData { get; private set; }
        public static BrawlSceneDatabase BrawlScenes { get; private set; }

        public static void RegisterResources()
        {
            Transform assets = PrefabKit.Assets;
            GearData = BuildGear(assets);
            Loot = BuildLoot(assets);
            Cars = ScriptableObject.CreateInstance<CarDatabase>();
            Cars.name = "CarDatabase";
            Dictionary<int, CarDataEntry> cars = new Dictionary<int, CarDataEntry>();
            cars.Add(0, new CarDataEntry(CarPrefab.Build(assets), 0));
            SceneKit.Set(Cars, "items", cars);
            BrawlScenes = ScriptableObject.CreateInstance<BrawlSceneDatabase>();
            BrawlScenes.name = "BrawlSceneDatabase";
            BrawlScenes.SetScenes(new List<string> { BrawlScene.Name });

            Resources.Register("Loot Database", Loot);
            Resources.Register("CarDatabase", Cars);
            Resources.Register("Gear Database", GearData);
            Resources.Register("BrawlSceneDatabase", BrawlScenes);
            for (int i = 1; i <= 3; i++)
            {
                RenderTexture texture = new RenderTexture(256, 256, 16);
                texture.name = "WeaponTexture0" + i;
                Resources.Register("WeaponTexture0" + i, texture);
            }
        }

        private static LootDatabase BuildLoot(Transform assets)
        {
            GameObject rifleAmmo = Item(assets, RifleAmmo, Pickup.WeaponType.Ammo, Pickup.EquipSlots.None, 30);
            GameObject pistolAmmo = Item(assets, PistolAmmo, Pickup.WeaponType.Ammo, Pickup.EquipSlots.None, 15);
            GameObject projectile = Projectile(assets);
            GameObject[] prefabs = new GameObject[Names.Length];
            prefabs[AssaultRifle] = GunPrefab(assets, AssaultRifle, rifleAmmo, projectile, true, 30, 0.1f);
            prefabs[Pistol] = GunPrefab(assets, Pistol, pistolAmmo, projectile, false, 12, 0.2f);
            prefabs[Bat] = BatPrefab(assets);
            prefabs[Grenade] = GrenadePrefab(assets);
            prefabs[Bandage] = Item(assets, Bandage, Pickup.WeaponType.Health, Pickup.EquipSlots.None, 1);
            HealingItem healing = prefabs[Bandage].AddComponent<HealingItem>();
            healing.healingAmount = 25f;
            healing.healingTime = 3f;
            prefabs[Vest] = ArmorPrefab(assets, Vest, Pickup.EquipSlots.ArmorSlot, Gear.GearType.ARMOR, 0.6f);
            prefabs[Helmet] = ArmorPrefab(assets, Helmet, Pickup.EquipSlots.HeadSlot, Gear.GearType.HELMET, 0.5f);
            prefabs[RifleAmmo] = rifleAmmo;
            prefabs[PistolAmmo] = pistolAmmo;
            prefabs[RedDot] = Item(assets, RedDot, Pickup.WeaponType.WeaponAttatchment, Pickup.EquipSlots.None, 1);
            prefabs[RedDot].GetComponent<Pickup>().attatchSlot = Pickup.AttatchSlot.Scope;
            prefabs[RedDot].AddComponent<WeaponAttatchment>().m_attatchSlot = TABGWeapon.AttatchSlot.RedDotScope;
            prefabs[RedDot].AddComponent<AttachmentStats>();

            LootDatabase loot = ScriptableObject.CreateInstance<LootDatabase>();
            loot.name = "Loot Database";
            Dictionary<int, ItemDataEntry> items = new Dictionary<int, ItemDataEntry>();
            for (int i = 0; i < prefabs.Length; i++)
            {
                PrefabKit.Fill(prefabs[i]);
                items.Add(i, new ItemDataEntry(prefabs[i], PrefabKit.Icon(Names[i] + " Icon"), PrefabKit.Icon(Names[i] + " Weapon Icon")));
            }
            SceneKit.Set(loot, "items", items);
            return loot;
        }

        // A world item: Pickup, rigidbody, collider and a placeholder mesh.
        private static GameObject Item(Transform assets, int index, Pickup.WeaponType type, Pickup.EquipSlots slot, int quantity)
        {
            GameObject go = SceneKit.Child(Names[index], assets);
            Pickup pickup = go.AddComponent<Pickup>();
            pickup.m_itemIndex = index;
            pickup.itemName = Names[index].ToUpperInvariant();
            pickup.weaponType = type;
            pickup.equipSlots = slot;
            pickup.prefredSlot = slot;
            pickup.m_quanitity = quantity;
            pickup.canExistInInventory = slot == Pickup.EquipSlots.None || slot == Pickup.EquipSlots.ThrowableSlot;
            pickup.stackable = type == Pickup.WeaponType.Ammo || type == Pickup.WeaponType.Health || type == Pickup.WeaponType.Grenade;
            pickup.mask = -1;
            PrefabKit.Body(go, 1f, 0.5f, 0.5f);
            PrefabKit.Box(go, new Vector3(0.3f, 0.2f, 0.3f));
            PrefabKit.Mesh(SceneKit.Child("Model", go.transform), Names[index]);
            return go;
        }

        private static GameObject Holdable(GameObject go, Vector3 holdingPosition)
        {
            HoldableObject holdable = go.AddComponent<HoldableObject>();
            holdable.holdingPosition = holdingPosition;
            holdable.holdingRotation = Vector3.forward;
            holdable.holdingUpRotation = Vector3.up;
            PID pid = go.AddComponent<PID>();
            pid.maxForce = 100f;
            pid.proportionalGain = 20f;
            pid.differentialGain = 1f;
            pid.maxTorque = 50f;
            pid.proportionalGainTorque = 10f;
            pid.differentialGainTorque = 0.5f;
            go.AddComponent<DragHandler>();
            go.AddComponent<Weapon>();
            SceneKit.Child("RightHandPos", go.transform, new Vector3(0f, -0.05f, 0f)).AddComponent<RightHandPos>();
            SceneKit.Child("LeftHandPos", go.transform, new Vector3(0f, -0.05f, 0.25f)).AddComponent<LeftHandPos>();
            // The inventory screen's weapon view: a camera the slot's copy renders into its texture.
            GameObject view = SceneKit.Child("EquipableCamera", go.transform, new Vector3(0f, 0f, -1f));
            view.AddComponent<Camera>().enabled = false;
            view.AddComponent<EquipableCamera>();
            return go;
        }

        private static GameObject GunPrefab(Transform assets, int index, GameObject ammo, GameObject projectile, bool fullAuto, int magazine, float rate)
        {
            Pickup.EquipSlots slot = Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02;
            GameObject go = Holdable(Item(assets, index, Pickup.WeaponType.Weapon, slot, 1), new Vector3(0.2f, -0.2f, 0.5f));
            go.GetComponent<Pickup>().prefredSlot = Pickup.EquipSlots.WeaponSlot01;
            go.GetComponent<Pickup>().stackable = false;
            go.AddComponent<GunSFX>();
            Recoil recoil = go.AddComponent<Recoil>();
            recoil.recoil = new Vector2(1f, 0.5f);
            recoil.recoilCurve = SceneKit.Curve(0f, 1f, 0.2f, 0f);
            Gun gun = go.AddComponent<Gun>();
            gun.hasSingleFire = true;
            gun.hasBurst = false;
            gun.hasFullAuto = fullAuto;
            gun.projectile = projectile;
            gun.rateOfFire = rate;
            gun.bulletsInMag = magazine;
            gun.reloadTime = 1f;
            gun.m_ammoType = ammo;
            gun.shootEvent = new UnityEvent();
            gun.outOfBulletsEvent = new UnityEvent();
            gun.reloadEvent = new UnityEvent();
            Transform barrel = SceneKit.Child("ShootPosition", go.transform, new Vector3(0f, 0.05f, 0.5f)).transform;
            barrel.gameObject.AddComponent<ShootPosition>();
            SceneKit.Child("Muzzle", barrel).AddComponent<ParticleSystem>();
            SceneKit.Child("ScopeMount", go.transform, new Vector3(0f, 0.12f, 0.1f));
            gun.attatchments = new[] { new WeaponAttatchmentData(TABGWeapon.AttatchSlot.RedDotScope, new[] { go.transform.Find("ScopeMount") }) };
            return go;
        }

        private static GameObject Projectile(Transform assets)
        {
            GameObject go = SceneKit.Child("Bullet", assets);
            MoveTransform move = go.AddComponent<MoveTransform>();
            move.startForce = new Vector3(0f, 0f, 300f);
            move.gravity = 9.81f;
            ProjectileHit hit = go.AddComponent<ProjectileHit>();
            hit.damage = 25f;
            hit.force = 10f;
            hit.hitEvent = new UnityEvent();
            hit.damageDropOffCurve = SceneKit.Curve(0f, 1f, 1000f, 0.5f);
            go.AddComponent<RaycastTrail>().mask = -1;
            go.AddComponent<RemoveAfterSeconds>().seconds = 3f;
            PrefabKit.Fill(go);
            return go;
        }

        private static GameObject BatPrefab(Transform assets)
        {
            GameObject go = Holdable(Item(assets, Bat, Pickup.WeaponType.Weapon, Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.WeaponSlot03, 1), new Vector3(0.3f, -0.2f, 0.4f));
            go.GetComponent<Pickup>().prefredSlot = Pickup.EquipSlots.WeaponSlot03;
            go.GetComponent<Pickup>().stackable = false;
            go.AddComponent<MeleeSFX>();
            MeleeWeapon melee = go.AddComponent<MeleeWeapon>();
            melee.animationCurve = SceneKit.Curve(0f, 1f, 0.5f, 0f);
            melee.force = 100f;
            melee.damageOnHit = 35f;
            melee.cd = 0.8f;
            melee.swingEvent = new UnityEvent();
            return go;
        }

        private static GameObject GrenadePrefab(Transform assets)
        {
            GameObject go = Item(assets, Grenade, Pickup.WeaponType.Grenade, Pickup.EquipSlots.ThrowableSlot, 1);
            go.AddComponent<Grenade>();
            TrejectoryCalculator trajectory = go.AddComponent<TrejectoryCalculator>();
            trajectory.forwardForce = 17f;
            trajectory.upForce = 3f;
            trajectory.mask = -1;
            trajectory.firstCollisionEvent = new UnityEvent();
            trajectory.enabled = false;
            Explosion explosion = go.AddComponent<Explosion>();
            explosion.radius = 6f;
            explosion.damage = 80f;
            explosion.force = 20f;
            CountEvent fuse = go.AddComponent<CountEvent>();
            fuse.secondsToCount = 3f;
            fuse.countEvent = new UnityEvent();
            fuse.enabled = false;
            // The editor's persistent listener: the fuse's event runs the explosion.
            EventLink link = go.AddComponent<EventLink>();
            link.source = fuse;
            link.eventField = "countEvent";
            link.target = explosion;
            link.method = "Explode";
            return go;
        }

        private static GameObject ArmorPrefab(Transform assets, int index, Pickup.EquipSlots slot, Gear.GearType type, float factor)
        {
            GameObject go = Item(assets, index, Pickup.WeaponType.Armor, slot, 1);
            go.GetComponent<Pickup>().stackable = false;
            go.AddComponent<EquipableGear>().damageFactor = factor;
            go.AddComponent<GearPickup>().gear = GearData.GetDataEntry(type == Gear.GearType.ARMOR ? 4 : 5).m_gear;
            return go;
        }

        private static GearDatabase BuildGear(Transform assets)
        {
            GearDatabase gear = ScriptableObject.CreateInstance<GearDatabase>();
            gear.name = "Gear Database";
            Gear.GearType[] types = { Gear.GearType.HEAD, Gear.GearType.TORSO, Gear.GearType.LEGS, Gear.GearType.FEET, Gear.GearType.ARMOR, Gear.GearType.HELMET };
            Dictionary<int, GearDataEntry> entries = new Dictionary<int, GearDataEntry>();
            for (int i = 0; i < types.Length; i++)
            {
                GameObject go = SceneKit.Child("Gear" + types[i], assets);
                PrefabKit.Mesh(go, "Gear" + types[i]);
                Gear piece = go.AddComponent<Gear>();
                SceneKit.Set(piece, "m_type", types[i]);
                SceneKit.Set(piece, "m_equip", Gear.EquipType.BONE);
                SceneKit.Set(piece, "m_hideIfHelmet", types[i] == Gear.GearType.HEAD);
                entries.Add(i, new GearDataEntry(go, i));
            }
            Material[] materials = new Material[ColorCount];
            for (int i = 0; i < ColorCount; i++)
            {
                materials[i] = SceneKit.Material("Gear Colour " + i);
            }
            SceneKit.Set(gear, "m_items", entries);
            SceneKit.Set(gear, "m_materials", materials);
            SceneKit.Set(gear, "m_databaseVersion", 1);
            return gear;
        }
    }

    // An editor-set persistent listener on any UnityEvent field: on Awake the named event of source
    // gets a call of target.method. Both are serialized references, so clones call their own copies.
    public class EventLink : MonoBehaviour
    {
        public Component source;
        public string eventField;
        public Component target;
        public string method;

        private void Awake()
        {
            if (source != null && SceneKit.Get(source, eventField) is UnityEvent unityEvent)
            {
                unityEvent.AddListener(Call);
            }
        }

        private void Call()
        {
            if (target != null)
            {
                SceneKit.Invoke(target, method);
            }
        }
    }
}
