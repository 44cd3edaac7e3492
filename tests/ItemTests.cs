using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
    // Items, weapons and health in the offline Armory scene, entered from the menu's PLAY OFFLINE.
    public class ItemTests : ArmoryGame
    {
        private readonly ITestOutputHelper m_out;

        public ItemTests(ITestOutputHelper output)
        {
            m_out = output;
        }

        private static GameObject Find(string name)
        {
            return Commands.FindActive(name);
        }

        private static PointerEventData Pointer(PointerEventData.InputButton button)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = button;
            return data;
        }

        // Presses the left button on one screen element and lets go over another (null: outside every slot).
        private static void Drag(string from, string to)
        {
            foreach (IPointerDownHandler h in Find(from).GetComponents<MonoBehaviour>().OfType<IPointerDownHandler>())
            {
                h.OnPointerDown(Pointer(PointerEventData.InputButton.Left));
            }
            if (to != null)
            {
                foreach (IPointerEnterHandler h in Find(to).GetComponents<MonoBehaviour>().OfType<IPointerEnterHandler>())
                {
                    h.OnPointerEnter(Pointer(PointerEventData.InputButton.Left));
                }
            }
            Run("mousebutton 0");
        }

        private static Player Teammate
        {
            get { return GameObject.Find("Teammate").GetComponent<Player>(); }
        }

        // Stands the teammate dummy at a spot in front of the player.
        private static Player StandTeammate(float z)
        {
            Player mate = Teammate;
            mate.transform.position = new Vector3(0f, 0f, z);
            Run("step 2");
            return mate;
        }

        private static void ArmPistol()
        {
            PickUp("Pistol");
            PickUp("PistolAmmo");
            Run("key R", "step 60");
        }

        [Fact]
        public void I1_PickUpPutsTheItemInItsSlotAndDestroysTheGroundCopy()
        {
            Pickup ground = Lay("Pistol");
            Run("key F");
            Assert.Equal(ItemPrefabs.Pistol, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).m_itemIndex);
            Assert.Equal(Pickup.EquipSlots.WeaponSlot01, Me.m_weaponHandler.CurrentWeapon);
            Assert.True(ground == null);
            Assert.Contains("holding Pistol", Game.StateLine());
        }

        [Fact]
        public void I14_InventoryScreenOpensWithTabListsItemsAndDropsWhatIsDraggedOut()
        {
            PickUp("PistolAmmo");
            Assert.Throws<InvalidOperationException>(() => Find("InventoryScreen"));
            Run("key Tab");
            Assert.True(Me.m_inUI);
            Assert.Equal("15", Find("Item PISTOLAMMO").transform.Find("ItemCount").GetComponent<TMPro.TMP_Text>().text);
            Drag("Item PISTOLAMMO", null);
            Assert.Equal(0, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.PistolAmmo));
            Assert.Contains(Object.FindObjectsOfType<Pickup>(), p => p.m_itemIndex == ItemPrefabs.PistolAmmo && p.m_quanitity == 15 && p.canInteract);
            Run("key Tab");
            Assert.False(Me.m_inUI);
            Assert.Throws<InvalidOperationException>(() => Find("InventoryScreen"));
        }

        [Fact]
        public void I4_DroppingALoadedGunReturnsItsMagazineAsAmmo()
        {
            ArmPistol();
            Assert.Equal(12, Bag.weapon01Ammo);
            Run("key Tab");
            Drag("Weapon01Slot", null);
            Assert.Null(Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01));
            Assert.Equal(15, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.PistolAmmo));
            Assert.Contains(Object.FindObjectsOfType<Pickup>(), p => p.m_itemIndex == ItemPrefabs.Pistol && p.canInteract);
        }

        [Fact]
        public void I5_NumberKeysSwitchSlotsAndXHolsters()
        {
            PickUp("Pistol");
            PickUp("Bat");
            Assert.Equal(Pickup.EquipSlots.WeaponSlot03, Me.m_weaponHandler.CurrentWeapon);
            Run("key 1");
            Assert.Contains("holding Pistol", Game.StateLine());
            Run("key X");
            Assert.Equal(Pickup.EquipSlots.HolsterSlot, Me.m_weaponHandler.CurrentWeapon);
            Assert.Contains("holding nothing", Game.StateLine());
            Run("key 3");
            Assert.Contains("holding Bat", Game.StateLine());
        }

        [Fact]
        public void I6_TheHeldGunStaysInTheRightHand()
        {
            PickUp("Pistol");
            Run("step 120");
            Transform gun = Me.m_holding.heldObject.transform;
            Assert.True(Vector3.Distance(gun.position, Me.m_rightHand.transform.position) < 0.8f, gun.position + " vs " + Me.m_rightHand.transform.position);
            Assert.True(gun.position.y > 1f && gun.position.z > 0.25f, gun.position.ToString());
        }

        [Fact]
        public void W1_AShotFliesAndHurtsThePlayerItHits()
        {
            Player mate = StandTeammate(6f);
            ArmPistol();
            Run("mousebutton 0");
            Assert.Equal(11, Bag.weapon01Ammo);
            Run("step 20");
            Assert.True(mate.m_playerDeath.health < 100f, "health " + mate.m_playerDeath.health);
        }

        [Fact]
        public void W3_ReloadFillsTheMagazineFromTheAmmoStack()
        {
            ArmPistol();
            Assert.Equal(12, Bag.weapon01Ammo);
            Assert.Equal(3, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.PistolAmmo));
            Run("mousebutton 0", "step 20", "mousebutton 0", "step 20", "key R", "step 60");
            Assert.Equal(12, Bag.weapon01Ammo);
            Assert.Equal(1, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.PistolAmmo));
        }

        [Fact]
        public void W2_FireModeKeyCyclesTheRiflesModes()
        {
            PickUp("AssaultRifle");
            Gun gun = Me.m_weaponHandler.rightWeapon.gun;
            int first = gun.currentFireMode;
            Run("key V");
            Assert.NotEqual(first, gun.currentFireMode);
            Assert.Equal(gun.currentFireMode, Bag.weapon01FireMode);
            Run("key V");
            Assert.Equal(first, gun.currentFireMode);
        }

        [Fact]
        public void H1_DamageDownsThenKillsOffline()
        {
            Damagable torso = Me.bodyDamagable;
            torso.TakeDamage(Vector3.forward * 40f, torso.transform.position);
            Assert.Equal(66f, Me.m_playerDeath.health, 2);
            Assert.False(Me.m_playerDeath.isDown);
            torso.TakeDamage(Vector3.forward * 80f, torso.transform.position);
            Assert.True(Me.m_playerDeath.isDown);
            Run("step 2");
            Assert.True(Me.m_playerDeath.dead);
            Assert.True(UILockedOutScreen.IS_ACTIVE);
        }

        [Fact]
        public void I2_AVestCutsBodyDamage()
        {
            PickUp("Vest");
            Assert.Equal(ItemPrefabs.Vest, Bag.GetEquipmentInSlot(Pickup.EquipSlots.ArmorSlot).m_itemIndex);
            Me.bodyDamagable.TakeDamage(Vector3.forward * 40f, Me.bodyDamagable.transform.position);
            Assert.Equal(100f - 40f * 0.6f * 0.85f, Me.m_playerDeath.health, 2);
        }

        [Fact]
        public void I11_BandageHealsAfterItsTime()
        {
            Me.m_playerDeath.health = 50f;
            PickUp("Bandage");
            Run("key Tab");
            RightClick("Item BANDAGE");
            Assert.True(Me.m_healing.isHealing);
            Run("wait 3.5");
            Assert.Equal(75f, Me.m_playerDeath.health, 2);
            Assert.Equal(0, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.Bandage));
        }

        [Fact]
        public void I11_MovingCancelsHealing()
        {
            Me.m_playerDeath.health = 50f;
            PickUp("Bandage");
            Run("key Tab");
            RightClick("Item BANDAGE");
            Run("step 30", "down W", "step 60", "up W", "wait 3");
            Assert.False(Me.m_healing.isHealing);
            Assert.Equal(50f, Me.m_playerDeath.health, 2);
            Assert.Equal(1, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.Bandage));
        }

        [Fact]
        public void I3_ItemsAtThePlayersFeetAreListedNearbyAndPickedUpFromTheList()
        {
            Object.FindObjectsOfType<Pickup>().First(p => p.name == "Bandage").transform.position = new Vector3(0.8f, 0.1f, 0.5f);
            Run("key Tab", "step 2");
            Transform nearby = Find("NearbyList").transform;
            Assert.Equal(1, nearby.childCount);
            Assert.Equal("Item BANDAGE", nearby.GetChild(0).name);
            RightClick("Item BANDAGE");
            Run("step 2");
            Assert.Equal(1, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.Bandage));
            Assert.Equal(0, nearby.childCount);
        }

        [Fact]
        public void I7_DraggingAWeaponSlotOntoAnotherSwapsTheGunsWithTheirMagazines()
        {
            ArmPistol();
            PickUp("AssaultRifle");
            Run("key Tab");
            Drag("Weapon01Slot", "Weapon02Slot");
            Assert.Equal(ItemPrefabs.AssaultRifle, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).m_itemIndex);
            Assert.Equal(ItemPrefabs.Pistol, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02).m_itemIndex);
            Assert.Equal(0, Bag.weapon01Ammo);
            Assert.Equal(12, Bag.weapon02Ammo);
        }

        [Fact]
        public void I7_AWeaponIsNotSwappedIntoASlotItCannotTake()
        {
            PickUp("Pistol");
            PickUp("Bat");
            Run("key Tab");
            Drag("Weapon03Slot", "Weapon01Slot");
            Drag("Weapon01Slot", "Weapon03Slot");
            Assert.Equal(ItemPrefabs.Pistol, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).m_itemIndex);
            Assert.Equal(ItemPrefabs.Bat, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03).m_itemIndex);
        }

        [Fact]
        public void I8_RightClickAttachesTheRedDotToTheHeldGunAndTheScopeSlotTakesItOff()
        {
            PickUp("AssaultRifle");
            PickUp("RedDot");
            Run("key Tab");
            RightClick("Item REDDOT");
            Assert.Equal(ItemPrefabs.RedDot, Bag.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Scope).m_itemIndex);
            Run("step 2");
            Gun gun = Me.m_weaponHandler.rightWeapon.gun;
            Assert.NotNull(gun.GetComponentInChildren<RedDot>());
            Assert.Equal(0.5f, gun.GetComponent<Recoil>().multiplier);
            RightClick("ScopeSlot");
            Assert.Null(Bag.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Scope));
            Assert.Equal(1, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.RedDot));
            Run("step 2");
            Assert.Null(Me.m_weaponHandler.rightWeapon.GetComponentInChildren<WeaponAttatchment>());
        }

        [Fact]
        public void I8_AnAttachmentGoesOnlyOnAWeaponWithItsMount()
        {
            PickUp("Pistol");
            PickUp("AssaultRifle");
            PickUp("Laser");
            Run("key 1", "key Tab");
            RightClick("Item LASER");
            Assert.Equal(1, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.Laser));
            Run("key Tab", "key 2", "key Tab");
            RightClick("Item LASER");
            Assert.Equal(ItemPrefabs.Laser, Bag.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.SideBarrel).m_itemIndex);
        }

        [Fact]
        public void I9_TwoSidearmsAreWieldedTogether()
        {
            PickUp("Revolver");
            PickUp("Revolver");
            Assert.Equal(ItemPrefabs.Revolver, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03).m_itemIndex);
            Assert.Equal(ItemPrefabs.Revolver, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02).m_itemIndex);
            Run("key 0");
            Assert.True(Me.m_weaponHandler.isDualWeilding);
            Assert.NotNull(Me.m_weaponHandler.leftWeapon);
            Assert.NotNull(Me.m_holding.heldObjectOffHand);
        }

        [Fact]
        public void I9_DualWieldNeedsASidearmInBothSlots()
        {
            PickUp("Revolver");
            PickUp("Pistol");
            PickUp("AssaultRifle");
            Run("key 3", "key 0");
            Assert.False(Bag.dualWielding);
            Assert.Null(Me.m_weaponHandler.leftWeapon);
        }

        [Fact]
        public void I10_LootFartherThanTenMetresIsHiddenAndShownAgainWhenNear()
        {
            Pickup bat = Lay("Bat");
            bat.transform.position = new Vector3(0f, 0.1f, 30f);
            Run("wait 0.5");
            Assert.False(bat.gameObject.activeSelf);
            bat.transform.position = new Vector3(1f, 0.1f, 1f);
            Run("wait 0.5");
            Assert.True(bat.gameObject.activeSelf);
        }

        [Fact]
        public void I12_UsingTheOrbTranscends()
        {
            PickUp("Orb");
            Run("key Tab");
            RightClick("Item ORB");
            Assert.True(Me.m_interactionHandler.hasTranscended);
            Assert.Equal(0, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.Orb));
            Assert.True(Me.GetComponentInChildren<TranscentionEye>().gameObject.activeInHierarchy);
        }

        [Fact]
        public void W4_AimingDownSightsTakesTheRedDotsViewAndLens()
        {
            PickUp("AssaultRifle");
            PickUp("RedDot");
            Run("key Tab");
            RightClick("Item REDDOT");
            Run("key Tab");
            Camera camera = Me.m_playerCamera.GetComponent<Camera>();
            RedDot sight = Me.m_weaponHandler.rightWeapon.GetComponentInChildren<RedDot>();
            Input.SetMouseButton(1, true);
            Run("step 30");
            Assert.Equal(40f, camera.fieldOfView, 0);
            Assert.True(sight.lens.activeSelf);
            Assert.True(Vector3.Distance(camera.transform.position, Me.m_weaponHandler.gunADS.position) < 0.05f);
            Input.SetMouseButton(1, false);
            Run("step 30");
            Assert.False(sight.lens.activeSelf);
            Assert.Equal(80f, camera.fieldOfView, 0);
        }

        [Fact]
        public void W4_TheLaserBeamEndsOnThePlayerItPointsAt()
        {
            StandTeammate(5f);
            PickUp("AssaultRifle");
            PickUp("Laser");
            Run("key Tab");
            RightClick("Item LASER");
            Run("key Tab", "step 30");
            LaserPointer laser = Me.m_weaponHandler.rightWeapon.GetComponentInChildren<LaserPointer>();
            Assert.True(laser.light.enabled);
            Assert.InRange(laser.pivot.localScale.z, 3f, 6f);
        }

        [Fact]
        public void W13_TheFiftyFirstLiftWithTheDumbbellGetsThePlayerRipped()
        {
            PickUp("Dumbbell");
            Run("step 5");
            Gains gains = Me.GetComponent<Gains>();
            for (int i = 0; i < 50; i++)
            {
                Run("mousebutton 0", "step 2");
            }
            Assert.False(gains.hasGains);
            Run("mousebutton 0");
            Assert.True(gains.hasGains);
            Assert.True(gains.newBody.activeSelf);
            Assert.False(gains.defaultBody.activeSelf);
            Assert.Equal(150f, Me.m_rightHand.GetComponent<MeleeWeapon>().damageOnHit);
        }

        [Fact]
        public void W14_AHitReddensTheViewShutsTheEyesAndSoundsTheHurt()
        {
            FMODUnity.RuntimeManager.OneShots.Clear();
            Me.bodyDamagable.TakeDamage(Vector3.forward * 30f, Me.bodyDamagable.transform.position);
            Assert.Contains(FMODUnity.RuntimeManager.OneShots, s => s.Key.Contains("takeDamage"));
            EyeObjects eyes = Me.GetComponentInChildren<EyeObjects>();
            Assert.True(eyes.blinkObjects[0].activeSelf);
            Run("step 3");
            UnityEngine.PostProcessing.PostProcessingProfile post = Me.GetComponent<DamageEffects>().post;
            Assert.True(post.vignette.settings.color.g < 0.8f, post.vignette.settings.color.ToString());
            Assert.True(post.chromaticAberration.settings.intensity > 0f);
            Run("step 20");
            Assert.True(eyes.disableOnDeath[0].activeSelf);
        }

        [Fact]
        public void H2_InteractingWithADownedTeammateHelpsHimUp()
        {
            Player mate = StandTeammate(2f);
            mate.m_playerDeath.GetDowned();
            mate.m_playerDeath.health = 90f;
            Run("key F", "step 10");
            Assert.True(Me.m_resurection.isRessing);
            Assert.True(Shows("HELPING FRIEND UP"));
            Run("wait 2");
            Assert.False(mate.m_playerDeath.isDown);
            Assert.Equal(15f, mate.m_playerDeath.health);
        }

        [Fact]
        public void H2_TheReviveStopsWhenTheTeammateIsOutOfReach()
        {
            Player mate = StandTeammate(2f);
            mate.m_playerDeath.GetDowned();
            mate.m_playerDeath.health = 50f;
            Run("key F", "step 10");
            mate.transform.position = new Vector3(0f, 0f, 8f);
            Run("wait 1");
            Assert.False(Me.m_resurection.isRessing);
            Assert.False(mate.m_playerDeath.isBeingHelpedUp);
            Assert.True(mate.m_playerDeath.isDown);
        }

        [Fact]
        public void H3_DowningTheTargetDummyCountsAKillAndBringsANewOne()
        {
            Run("step 2");
            Player dummy = Object.FindObjectsOfType<Player>().Single(p => p.name.StartsWith("TargetDummy"));
            dummy.bodyDamagable.TakeDamage(Vector3.forward * 200f, dummy.bodyDamagable.transform.position);
            Run("step 1");
            Assert.Equal(1, PlayerDummySpawner.CurrentKills);
            Assert.True(Shows("YOU KILLED A TARGET DUMMY"));
            Run("wait 3.5");
            Assert.True(dummy == null);
            Assert.False(Object.FindObjectsOfType<Player>().Single(p => p.name.StartsWith("TargetDummy")).m_playerDeath.isDown);
        }

        [Fact]
        public void H3_TheTimeTrialStopsWhenEveryTargetIsOutAndKeepsTheBestTime()
        {
            Run("wait 1");
            foreach (Damagable target in Find("Targets").GetComponentsInChildren<Damagable>())
            {
                target.TakeDamage(Vector3.forward * 40f, target.transform.position);
            }
            Assert.Equal(3, ShowKill.TotalKills);
            Run("wait 1");
            float best = PlayerPrefs.GetFloat("Best", 999f);
            Assert.InRange(best, 1f, 2f);
            Assert.Equal(best.ToString("f2"), Find("TrailTime").GetComponent<TMPro.TMP_Text>().text);
            Assert.True(Shows("BEST: " + best));
            Run("key P");
            Assert.True(Shows("BEST: 999"));
        }
    }
}
