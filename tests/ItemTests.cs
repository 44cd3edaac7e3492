using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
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

        private static float Alpha(string look)
        {
            return float.Parse(look.Substring(look.IndexOf(" alpha ") + 7), System.Globalization.CultureInfo.InvariantCulture);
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
        public void I4_DroppingALoadedGunReturnsItsMagazineAsAmmo()
        {
            ArmPistol();
            Assert.Equal(12, Bag.weapon01Ammo);
            // I9: the weapon slot shows the 3 rounds outside the gun, as the ammo's own row in the list does.
            Assert.Equal(2, Run("key Tab", "step 2", "texts").Count(t => t == "text: 3"));
            Run("drag Weapon01Slot InventoryScreen");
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
        public void I14_TabOpensTheInventoryScreenAndAnItemDraggedOutOfItLiesOnTheGround()
        {
            ToGuns();
            Take("PISTOLAMMO");
            Assert.StartsWith("error:", Run("look InventoryScreen").Single());
            Do("key Tab", "step 2");
            Assert.Contains("cursor shown", State());
            Assert.Contains("text: PISTOLAMMO", Run("texts"));
            Assert.StartsWith("error:", Run("look PistolAmmo(Clone)").Single());
            Do("drag Item PISTOLAMMO InventoryScreen", "step 5");
            Assert.Contains("look: PistolAmmo(Clone) active", Run("look PistolAmmo(Clone)").Single());
            Do("key Tab");
            Assert.StartsWith("error:", Run("look InventoryScreen").Single());
            Assert.Contains("cursor hidden", State());
        }

        [Fact]
        public void I2_ArmourAndHelmetDraggedIntoTheirSlotsCutTheirDamage()
        {
            ToFirstRow();
            Assert.Contains("armour 1.00 helmet 1.00", State());
            Do("key Tab", "step 5", "drag Item VEST ArmorSlot", "step 5");
            Assert.Contains("armour 0.60 helmet 1.00", State());
            Do("down W", "step 60", "up W", "step 20", "drag Item HELMET HelmetSlot", "step 5");
            Assert.Contains("armour 0.60 helmet 0.50", State());
        }

        [Fact]
        public void I3_NearbyItemsAreListedAndTakenByRightClickOrDrag()
        {
            ToFirstRow();
            Do("key Tab", "step 5");
            Assert.Contains("text: BAT", Run("texts"));
            Do("rightclick Item BAT", "step 5");
            Assert.Contains("holding Bat", State());
            Do("drag Item BANDAGE InventoryArea", "step 5");
            Assert.StartsWith("error:", Run("look Bandage").Single());
            Assert.Contains("text: BANDAGE", Run("texts"));
        }

        [Fact]
        public void I7_DraggingOneWeaponSlotOntoAnotherSwapsTheWeapons()
        {
            ToGuns();
            Take("PISTOL", "ASSAULTRIFLE");
            Do("key 1");
            Assert.Contains("holding Pistol", State());
            Do("key Tab", "step 2", "drag Weapon01Slot Weapon02Slot", "key Tab", "key 1");
            Assert.Contains("holding AssaultRifle", State());
            Do("key 2");
            Assert.Contains("holding Pistol", State());
        }

        [Fact]
        public void I7_DraggingAWeaponOntoAnEmptySlotMovesIt()
        {
            ToGuns();
            Take("PISTOL");
            Do("key Tab", "step 2", "drag Weapon01Slot Weapon02Slot", "key Tab", "key 1");
            Assert.Contains("holding nothing", State());
            Do("key 2");
            Assert.Contains("holding Pistol", State());
        }

        [Fact]
        public void I8_TheRedDotGoesOnAndOffByRightClickAndByDrag()
        {
            ToGuns();
            Take("ASSAULTRIFLE", "REDDOT");
            Do("key Tab", "step 2", "rightclick Item REDDOT", "step 2");
            Assert.DoesNotContain("text: REDDOT", Run("texts"));
            Do("rightclick ScopeSlot", "step 2");
            Assert.Contains("text: REDDOT", Run("texts"));
            Do("drag Item REDDOT ScopeSlot", "step 2");
            Assert.DoesNotContain("text: REDDOT", Run("texts"));
            Do("drag ScopeSlot InventoryArea", "step 2");
            Assert.Contains("text: REDDOT", Run("texts"));
        }

        [Fact]
        public void I9_TheDualWieldButtonTakesUpBothRevolvers()
        {
            ToGuns();
            Take("REVOLVER", "REVOLVER");
            Do("key Tab", "step 20");
            Assert.InRange(Alpha(Run("look DualWieldBG").Single()), 0.2f, 0.4f);
            Do("click DualWield", "step 20");
            Assert.InRange(Alpha(Run("look DualWieldBG").Single()), 0.9f, 1f);
            // With the revolvers in slots 3 and 2, the bat (slots 1 to 3, preferring 3) goes into the free first slot.
            Do("key Tab");
            PickUp("Bat");
            Assert.Equal(ItemPrefabs.Bat, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).m_itemIndex);
        }

        [Fact]
        public void I11_ABandageUsedByRightClickHealsAfterItsProgressBar()
        {
            ToFirstRow();
            Take("GRENADE", "BANDAGE");
            // The grenade thrown 45 degrees down bursts a few metres ahead.
            Do("key 4", "mouse 0 -45 1", "step 5", "mousebutton 0", "step 240");
            float hurt = Health(State());
            Assert.InRange(hurt, 30f, 90f);
            Do("key Tab", "step 2", "rightclick Item BANDAGE", "step 10");
            Assert.Contains("text: HEALING", Run("texts"));
            // The bar fills in about three seconds; its "Done!" shows as the health comes, then fades.
            Do("step 180");
            Assert.Equal(hurt + 25f, Health(State()), 0);
            Assert.Contains("text: Done!", Run("texts"));
        }

        [Fact]
        public void I12_RightClickingTheOrbTranscends()
        {
            ToFirstRow();
            Take("ORB");
            Assert.StartsWith("error:", Run("look TranscentionEye").Single());
            Do("key Tab", "step 2", "rightclick Item ORB", "step 2");
            Assert.DoesNotContain("text: ORB", Run("texts"));
            Assert.StartsWith("look: TranscentionEye active", Run("look TranscentionEye").Single());
        }

        [Fact]
        public void H1_AGrenadeAtTheFeetDownsAndKillsOffline()
        {
            ToFirstRow();
            Take("GRENADE");
            Do("key 4", "mouse 0 -80 1", "step 5", "mousebutton 0", "step 240");
            Assert.Contains("health 0 holding nothing armour 1.00 helmet 1.00 dead", State());
            Assert.DoesNotContain("text: YOU ARE DOWNED", Run("texts"));
        }

        [Fact]
        public void W4_AimingWithTheRightButtonNarrowsTheViewToTheRedDots()
        {
            ToGuns();
            Take("ASSAULTRIFLE", "REDDOT");
            Do("key Tab", "step 2", "rightclick Item REDDOT", "key Tab", "step 20");
            Assert.Contains("fov 80", State());
            Do("down Mouse1", "step 30");
            Assert.Contains("fov 40", State());
            Do("up Mouse1", "step 30");
            Assert.Contains("fov 80", State());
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
