// Host item prefabs and data assets: the loot, car, gear and brawl-scene databases the game loads from Resources.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    // Loot Database keys (contiguous): 0 AssaultRifle (full auto), 1 Pistol (semi), 2 Bat (melee),
    // 3 Grenade (throwable), 4 Bandage (healing), 5 Vest (armour), 6 Helmet, 7 RifleAmmo,
    // 8 PistolAmmo, 9 RedDot (scope), 10 Revolver (sidearm: third slot, dual wields), 11 Laser (side
    // barrel; the rifle has its mount), 12 Orb (transcends), 13 Dumbbell (weights: swings count as lifts),
    // 14 StunGrenade (flash), 15 VolleyGrenade (arrow rain), 16 Taser, 17 StickyGun (darts stick), 18 NetGun. CarDatabase key 0: Jeep (driver and passenger seats, four
    // wheels). Gear Database: 0-3 head/torso/legs/feet outfits, 4 armour, 5 helmet; 6 colours.
    // BrawlSceneDatabase: BrawlScene.Name.
    public static class ItemPrefabs
    {
        public const int AssaultRifle = 0, Pistol = 1, Bat = 2, Grenade = 3, Bandage = 4, Vest = 5, Helmet = 6, RifleAmmo = 7, PistolAmmo = 8, RedDot = 9, Revolver = 10, Laser = 11, Orb = 12, Dumbbell = 13, StunGrenade = 14, VolleyGrenade = 15, Taser = 16, StickyGun = 17, NetGun = 18;
        public static readonly string[] Names = { "AssaultRifle", "Pistol", "Bat", "Grenade", "Bandage", "Vest", "Helmet", "RifleAmmo", "PistolAmmo", "RedDot", "Revolver", "Laser", "Orb", "Dumbbell", "StunGrenade", "VolleyGrenade", "Taser", "StickyGun", "NetGun" };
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
            GameObject hitEffect = SceneKit.Effect("HitEffect", assets);
            GameObject[] prefabs = new GameObject[Names.Length];
            prefabs[AssaultRifle] = GunPrefab(assets, AssaultRifle, rifleAmmo, projectile, true, 30, 0.1f);
            prefabs[Pistol] = GunPrefab(assets, Pistol, pistolAmmo, projectile, false, 12, 0.2f);
            prefabs[Bat] = BatPrefab(assets, hitEffect);
            prefabs[Grenade] = GrenadePrefab(assets, Grenade, 6f, 80f, 60f);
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
            prefabs[RedDot].AddComponent<AttachmentStats>().recoilMultiplier = 0.5f;
            RedDotSight(prefabs[RedDot]);
            prefabs[Revolver] = GunPrefab(assets, Revolver, pistolAmmo, projectile, false, 6, 0.3f);
            prefabs[Revolver].GetComponent<Pickup>().equipSlots = Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.WeaponSlot03;
            prefabs[Revolver].GetComponent<Pickup>().prefredSlot = Pickup.EquipSlots.WeaponSlot03;
            prefabs[Laser] = LaserPrefab(assets);
            Mount(prefabs[AssaultRifle], TABGWeapon.AttatchSlot.LaserSight, "LaserMount", new Vector3(0.05f, 0f, 0.3f));
            prefabs[Orb] = Item(assets, Orb, Pickup.WeaponType.OtherConsumable, Pickup.EquipSlots.None, 1);
            prefabs[Orb].AddComponent<TranscentionOrb>();
            prefabs[Dumbbell] = DumbbellPrefab(assets, hitEffect);
            prefabs[StunGrenade] = GrenadePrefab(assets, StunGrenade, 20f, 0f, 0f);
            prefabs[StunGrenade].GetComponent<Explosion>().knockDownMultiplier = 0f;
            prefabs[StunGrenade].AddComponent<StunGrenade>();
            prefabs[VolleyGrenade] = Throwable(assets, VolleyGrenade);
            SpawnObject spawn = prefabs[VolleyGrenade].AddComponent<SpawnObject>();
            spawn.objectToSpawn = VolleyRain(assets);
            spawn.destroyThisObject = true;
            OnFuse(prefabs[VolleyGrenade], spawn, "Spawn");
            prefabs[Taser] = GunPrefab(assets, Taser, pistolAmmo, Dart(assets, "TaserDart", 5f), false, 1, 0.5f);
            prefabs[Taser].GetComponent<Gun>().projectile.AddComponent<Taser>();
            prefabs[StickyGun] = GunPrefab(assets, StickyGun, pistolAmmo, Dart(assets, "StickyDart", 10f), false, 6, 0.3f);
            prefabs[StickyGun].GetComponent<Gun>().projectile.AddComponent<ProjectileHitSticky>();
            prefabs[NetGun] = GunPrefab(assets, NetGun, pistolAmmo, NetShot(assets), false, 1, 0.5f);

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
            // The hands' grip turns with the wrist, so the item keeps its own aim in the hand.
            holdable.swingAngles = new Vector2(60f, 60f);
            holdable.twistAngles = new Vector2(-60f, 60f);
            // PID gains that settle within a physics step's reach (it applies them as velocity changes each step;
            // larger damping flips the item's velocity every step and the aim shakes by degrees).
            PID pid = go.AddComponent<PID>();
            pid.maxForce = 100f;
            pid.proportionalGain = 20f;
            pid.differentialGain = 0.5f;
            pid.maxTorque = 50f;
            pid.proportionalGainTorque = 2f;
            pid.differentialGainTorque = 0.1f;
            go.AddComponent<DragHandler>();
            go.AddComponent<Weapon>();
            // Held in the right hand alone (the arms have no elbow to share a grip), within its reach.
            SceneKit.Child("RightHandPos", go.transform).AddComponent<RightHandPos>();
            // The inventory screen's weapon view: a camera the slot's copy renders into its texture.
            GameObject view = SceneKit.Child("EquipableCamera", go.transform, new Vector3(0f, 0f, -1f));
            view.AddComponent<Camera>().enabled = false;
            view.AddComponent<EquipableCamera>();
            return go;
        }

        private static GameObject GunPrefab(Transform assets, int index, GameObject ammo, GameObject projectile, bool fullAuto, int magazine, float rate)
        {
            Pickup.EquipSlots slot = Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02;
            GameObject go = Holdable(Item(assets, index, Pickup.WeaponType.Weapon, slot, 1), new Vector3(-0.1f, -0.44f, -0.06f));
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
            Mount(go, TABGWeapon.AttatchSlot.RedDotScope, "ScopeMount", new Vector3(0f, 0.12f, 0.1f));
            // The iron sight the camera moves to while aiming down sights; each shot kicks it back.
            ADS sight = SceneKit.Child("IronSight", go.transform, new Vector3(0f, 0.1f, -0.1f)).AddComponent<ADS>();
            sight.recoilMovement = new Vector3(0f, 0f, -20f);
            sight.curve = SceneKit.Curve(0f, 0f, 0.05f, 1f, 0.3f, 0f);
            Shake(go);
            return go;
        }

        // Each shot kicks the view up (Gun calls its AddScreenShake); SetWobblerIfHeld points the kick at the
        // holder's camera wobble while the gun is held.
        private static void Shake(GameObject gun)
        {
            AddScreenShake shake = gun.AddComponent<AddScreenShake>();
            shake.shake = new Vector3(0f, 3f, 0f);
            shake.additionalRandom = new Vector3(1f, 1f, 0f);
            gun.AddComponent<SetWobblerIfHeld>();
        }

        // A mount on a weapon for one kind of attachment.
        private static void Mount(GameObject weapon, TABGWeapon.AttatchSlot slot, string name, Vector3 position)
        {
            TABGWeapon tabgWeapon = weapon.GetComponent<TABGWeapon>();
            Transform mount = SceneKit.Child(name, weapon.transform, position).transform;
            tabgWeapon.attatchments = tabgWeapon.attatchments.Concat(new[] { new WeaponAttatchmentData(slot, new[] { mount }) }).ToArray();
        }

        // The red dot's lens (shown while aiming), the dot on it, and the sight point the aiming camera takes.
        private static void RedDotSight(GameObject go)
        {
            RedDot redDot = go.AddComponent<RedDot>();
            redDot.lens = SceneKit.Child("Lens", go.transform, new Vector3(0f, 0.05f, 0f));
            redDot.dotTransform = SceneKit.Child("Dot", redDot.lens.transform).transform;
            redDot.maxPos = new Vector2(0.05f, 0.05f);
            redDot.minPos = new Vector2(-0.05f, -0.05f);
            redDot.FOV = 40f;
            SceneKit.Child("SightPoint", go.transform, new Vector3(0f, 0.05f, -0.1f)).AddComponent<ScopeADS>();
        }

        private static GameObject LaserPrefab(Transform assets)
        {
            GameObject go = Item(assets, Laser, Pickup.WeaponType.WeaponAttatchment, Pickup.EquipSlots.None, 1);
            go.GetComponent<Pickup>().attatchSlot = Pickup.AttatchSlot.SideBarrel;
            go.AddComponent<WeaponAttatchment>().m_attatchSlot = TABGWeapon.AttatchSlot.LaserSight;
            LaserPointer laser = go.AddComponent<LaserPointer>();
            laser.pivot = SceneKit.Child("Beam", go.transform).transform;
            laser.light = SceneKit.Child("Spot", go.transform).AddComponent<Light>();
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

        private static GameObject BatPrefab(Transform assets, GameObject hitEffect)
        {
            return Melee(assets, Bat, 0.5f, 1000f, 35f, 0.8f, hitEffect).gameObject;
        }

        // Weights: a light melee item whose every swing counts as a lift.
        private static GameObject DumbbellPrefab(Transform assets, GameObject hitEffect)
        {
            MeleeWeapon melee = Melee(assets, Dumbbell, 0.3f, 20f, 5f, 0.05f, hitEffect);
            melee.gainsBro = true;
            return melee.gameObject;
        }

        // A one-item melee weapon for any weapon slot (preferring the third), swung forward over swingEnd of its curve.
        private static MeleeWeapon Melee(Transform assets, int index, float swingEnd, float force, float damage, float cd, GameObject hitEffect)
        {
            GameObject go = Holdable(Item(assets, index, Pickup.WeaponType.Weapon, Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.WeaponSlot03, 1), new Vector3(0.1f, -0.51f, 0f));
            go.GetComponent<Pickup>().prefredSlot = Pickup.EquipSlots.WeaponSlot03;
            go.GetComponent<Pickup>().stackable = false;
            go.AddComponent<MeleeSFX>();
            MeleeWeapon melee = go.AddComponent<MeleeWeapon>();
            melee.animationCurve = SceneKit.Curve(0f, 1f, swingEnd, 0f);
            melee.force = force;
            melee.damageOnHit = damage;
            melee.cd = cd;
            melee.swingEvent = new UnityEvent();
            melee.playerHitEffect = hitEffect;
            return melee;
        }

        // A throwable: it flies a precomputed path (TrejectoryCalculator) and its fuse (CountEvent) starts as it leaves the hand.
        private static GameObject Throwable(Transform assets, int index)
        {
            GameObject go = Item(assets, index, Pickup.WeaponType.Grenade, Pickup.EquipSlots.ThrowableSlot, 1);
            go.AddComponent<Grenade>();
            TrejectoryCalculator trajectory = go.AddComponent<TrejectoryCalculator>();
            trajectory.forwardForce = 17f;
            trajectory.upForce = 3f;
            trajectory.mask = -1;
            trajectory.firstCollisionEvent = new UnityEvent();
            trajectory.enabled = false;
            CountEvent fuse = go.AddComponent<CountEvent>();
            fuse.secondsToCount = 3f;
            fuse.countEvent = new UnityEvent();
            fuse.enabled = false;
            return go;
        }

        private static GameObject GrenadePrefab(Transform assets, int index, float radius, float damage, float force)
        {
            GameObject go = Throwable(assets, index);
            Explosion explosion = go.AddComponent<Explosion>();
            explosion.radius = radius;
            explosion.damage = damage;
            explosion.force = force;
            OnFuse(go, explosion, "Explode");
            QuakeOnFuse(go);
            return go;
        }

        // The blast shakes the local player's view for half a second, less with distance.
        private static void QuakeOnFuse(GameObject grenade)
        {
            ShakeOverTime quake = grenade.AddComponent<ShakeOverTime>();
            quake.curve = SceneKit.Curve(0f, 1f, 0.5f, 0f);
            quake.shake = new Vector3(2f, 2f, 0f);
            quake.additionalRandom = new Vector3(1f, 1f, 0f);
            OnFuse(grenade, quake, "Play");
        }

        // The editor's persistent listener: the fuse's event calls target.method.
        private static void OnFuse(GameObject go, Component target, string method)
        {
            PrefabKit.Link(go.GetComponent<CountEvent>(), "countEvent", target, method);
        }

        // The volley grenade's arrow rain: Move rises and turns its forward up, ArrowHolder's nine
        // arrows (facing down, 0.2 m apart) spread out as the scaler grows and are shot down one by one.
        private static GameObject VolleyRain(Transform assets)
        {
            GameObject go = SceneKit.Child("VolleyRain", assets);
            go.AddComponent<RemoveAfterSeconds>().seconds = 8f;
            VolleyGrenade volley = go.AddComponent<VolleyGrenade>();
            volley.move = SceneKit.Child("Move", go.transform).transform;
            volley.moveUpSpring = 100f;
            // Its ceilings are the world's (the default, map and terrain layers): a player standing over it is none.
            volley.mask = PrefabKit.WorldMask;
            volley.arrowMoveCurve = SceneKit.Curve(0f, 0f, 0.3f, 1f);
            volley.scaler1 = SceneKit.Child("Scaler", volley.move).AddComponent<PhysicsScaler>();
            volley.scaler1.transform.localScale = Vector3.one * 26f;
            volley.scaler1.targetScale = 26f;
            // Springs out fast enough to spread the arrows (scale / 26 times their 1 m grid) in the 0.4 s they follow it.
            volley.scaler1.spring = 100f;
            volley.arrowHolder = SceneKit.Child("ArrowHolder", volley.move).transform;
            for (int i = 0; i < 9; i++)
            {
                GameObject arrow = Dart(assets, "Arrow", 20f);
                arrow.transform.SetParent(volley.arrowHolder, false);
                // 0.2 m apart: spread out to scale / 26 times that, they fall 2.3 m apart around the grenade.
                arrow.transform.localPosition = new Vector3(i % 3 - 1f, i / 3 - 1f, 0f) * 0.2f;
                arrow.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
                arrow.GetComponent<MoveTransform>().startForce = new Vector3(0f, 0f, 40f);
                arrow.GetComponent<MoveTransform>().enabled = false;
                arrow.GetComponent<RaycastTrail>().enabled = false;
                // Each client's arrows hurt its own player and the dummies.
                arrow.GetComponent<ProjectileHit>().damageSelfOnly = true;
                Object.DestroyImmediate(arrow.GetComponent<RemoveAfterSeconds>());
            }
            PrefabKit.Fill(go);
            return go;
        }

        private static GameObject Dart(Transform assets, string name, float damage)
        {
            GameObject go = Projectile(assets);
            go.name = name;
            go.GetComponent<MoveTransform>().startForce = new Vector3(0f, 0f, 100f);
            go.GetComponent<ProjectileHit>().damage = damage;
            return go;
        }

        // The net gun's shot: a net of four jointed weights (BulletNet) that lets go of the shot where
        // it hits (UnparentOnHit); each weight sticks to the first thing it touches that is not a player.
        private static GameObject NetShot(Transform assets)
        {
            GameObject go = Dart(assets, "NetShot", 5f);
            GameObject net = SceneKit.Child("Net", go.transform);
            net.AddComponent<UnparentOnHit>();
            net.AddComponent<RemoveAfterSeconds>().seconds = 10f;
            BulletNet bulletNet = net.AddComponent<BulletNet>();
            bulletNet.mLinearLimitSpringSpring = 50;
            bulletNet.mLinearLimitSpringDamper = 5;
            bulletNet.mBreakForce = 200;
            bulletNet.mBreakTorque = 200;
            Rigidbody last = null;
            for (int i = 0; i < 4; i++)
            {
                GameObject weight = SceneKit.Child("Weight" + i, net.transform, new Vector3(i % 2 * 0.6f - 0.3f, 0f, i / 2 * 0.6f - 0.3f));
                Rigidbody body = PrefabKit.Body(weight, 0.5f, 0.1f, 0.1f);
                PrefabKit.Sphere(weight, 0.05f);
                weight.AddComponent<StickOnCollision>().mStickyMul = 1.5f;
                if (last != null)
                {
                    ConfigurableJoint joint = weight.AddComponent<ConfigurableJoint>();
                    joint.connectedBody = last;
                    joint.xMotion = ConfigurableJointMotion.Limited;
                    joint.yMotion = ConfigurableJointMotion.Limited;
                    joint.zMotion = ConfigurableJointMotion.Limited;
                }
                last = body;
            }
            PrefabKit.Fill(go);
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
        // The listener's static bool argument, for a method that takes one.
        public bool withArgument;
        public bool argument;

        private void Awake()
        {
            if (source != null && SceneKit.Get(source, eventField) is UnityEvent unityEvent)
            {
                unityEvent.AddListener(Call);
            }
        }

        private void Call()
        {
            if (target != null && withArgument)
            {
                SceneKit.Invoke(target, method, argument);
            }
            else if (target != null)
            {
                SceneKit.Invoke(target, method);
            }
        }
    }
}
