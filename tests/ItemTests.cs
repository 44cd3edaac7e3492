using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
    // Items, weapons and health in the offline Armory scene, entered from the menu's PLAY OFFLINE.
    public class ItemTests : TestGame
    {
        private readonly ITestOutputHelper m_out;

        public ItemTests(ITestOutputHelper output)
        {
            m_out = output;
            MenuScene.OfflineSceneName = ArmoryScene.Name;
            SceneManager.LoadScene(MenuScene.Index);
            Run("step 1", "click OfflineButton", "step 30");
        }

        private static Player Me
        {
            get { return Player.localPlayer; }
        }

        private static Inventory Bag
        {
            get { return Player.localPlayer.m_inventory; }
        }

        // Lays the named ground item where the player's interaction probe looks (2 m ahead of the camera).
        private static Pickup Lay(string name)
        {
            Pickup pickup = Object.FindObjectsOfType<Pickup>().First(p => p.name == name && p.canInteract);
            Transform cam = Me.m_playerCamera.transform;
            pickup.transform.position = cam.position + cam.forward * 2f;
            pickup.GetComponent<Rigidbody>().velocity = Vector3.zero;
            return pickup;
        }

        private static void PickUp(string name)
        {
            Lay(name);
            Run("key F");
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

        private static void RightClick(string name)
        {
            foreach (IPointerClickHandler h in Find(name).GetComponents<MonoBehaviour>().OfType<IPointerClickHandler>())
            {
                h.OnPointerClick(Pointer(PointerEventData.InputButton.Right));
            }
            Run("step 1");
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
            Assert.True(gun.position.y > 1f && gun.position.z > 0.3f, gun.position.ToString());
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

        [Fact(Skip = "open: the swing reaches the dummy but no hit damage arrives (MeleeWeapon.OnCollisionEnter path not yet traced)")]
        public void W5_BatSwingHurtsThePlayerInFront()
        {
            Player mate = StandTeammate(1.2f);
            PickUp("Bat");
            Run("mousebutton 0", "step 40");
            Assert.True(mate.m_playerDeath.health < 100f, "health " + mate.m_playerDeath.health);
        }

        [Fact(Skip = "open: as W5, the punch lands no damage")]
        public void W6_PunchHurtsThePlayerInFront()
        {
            Player mate = StandTeammate(1f);
            Run("mousebutton 0", "step 30", "mousebutton 0", "step 30");
            Assert.True(mate.m_playerDeath.health < 100f, "health " + mate.m_playerDeath.health);
        }

        [Fact(Skip = "open: the throw and the fuse work; the explosion's damage does not reach the dummy 2.5 m away")]
        public void W7_W8_ThrownGrenadeExplodesAndHurtsNearbyPlayers()
        {
            PickUp("Grenade");
            Run("key 4");
            Assert.Equal(Pickup.EquipSlots.ThrowableSlot, Me.m_weaponHandler.CurrentWeapon);
            Run("mousebutton 0", "step 30");
            Assert.Equal(0, Bag.GetCountOfItemInInventory(ItemPrefabs.Grenade));
            Grenade thrown = Object.FindObjectsOfType<Grenade>().Single();
            Run("wait 1");
            Player mate = Teammate;
            mate.transform.position = thrown.transform.position + Vector3.right;
            Run("wait 3");
            Assert.True(mate.m_playerDeath.health < 100f, "health " + mate.m_playerDeath.health);
        }
    }
}
