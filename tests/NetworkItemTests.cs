using System.Linq;
using GameServer;
using Host;
using Landfall.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Items and weapons over the network in a battle-royale match (G8-G14): the player's own keys and the
    // stand-in server's admin commands; results from the inventory, the world's pickups, the server's state and the log.
    public class NetworkItemTests : TestGame
    {
        // The local player as the server holds it.
        private static ServerPlayer Served
        {
            get { return Game.Server.ActiveRoom.Players[0]; }
        }

        private static Pickup Ground(int netId)
        {
            return Object.FindObjectsOfType<Pickup>().FirstOrDefault(p => p.NetworkIndex == netId && p.canInteract);
        }

        private static int GroundCount
        {
            get { return Object.FindObjectsOfType<Pickup>().Count(p => p.canInteract); }
        }

        // The server lays the item 1 m before the player (it falls to the ground); returns its network index.
        private static int Loot(int item, int quantity)
        {
            string line = Run("server loot " + item + " " + quantity + " 0 110.5 1").Single();
            return int.Parse(line.Substring("server: loot ".Length));
        }

        // Looks down at the item before the feet, presses F, looks up again.
        private static void PickUp(int item, int quantity = 1)
        {
            Loot(item, quantity);
            Do("mouse 0 -5 12", "step 30", "key F", "step 5", "mouse 0 5 12");
        }

        private static TABGPlayerClient ToMatchWithBobInChunk()
        {
            ToMatch();
            Do("server addplayer Bob", "server chunk enter 1", "step 5");
            return Handler.Players.Single(p => p.PlayerName == "Bob");
        }

        [Fact]
        public void G9_PressingFAtServerLootPutsItInTheInventoryAndTakesItOffTheServer()
        {
            ToMatch();
            int id = Loot(ItemPrefabs.Pistol, 1);
            Do("mouse 0 -5 12", "step 30");
            Pickup ground = Ground(id);
            Assert.NotNull(ground);
            Do("key F", "step 5");
            Assert.Equal(ItemPrefabs.Pistol, Bag.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).m_itemIndex);
            Assert.True(ground == null);
            Assert.DoesNotContain(Game.Server.ActiveRoom.Loot, l => l.NetId == id);
            Assert.Contains("holding Pistol", Game.StateLine());
        }

        [Fact]
        public void G10_DraggingAStackOutOfTheInventoryLaysItWhereTheServerSays()
        {
            ToMatch();
            PickUp(ItemPrefabs.PistolAmmo, 30);
            Assert.Equal(30, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.PistolAmmo));
            Do("key Tab");
            GameObject stack = Commands.FindActive("Item PISTOLAMMO");
            PointerEventData press = new PointerEventData(EventSystem.current);
            press.button = PointerEventData.InputButton.Left;
            foreach (IPointerDownHandler h in stack.GetComponents<MonoBehaviour>().OfType<IPointerDownHandler>())
            {
                h.OnPointerDown(press);
            }
            Do("mousebutton 0", "step 5");
            Assert.Equal(0, Bag.HowManyExistsInInventoryOfType(ItemPrefabs.PistolAmmo));
            ServerLoot dropped = Game.Server.ActiveRoom.Loot.Last();
            Assert.Equal(ItemPrefabs.PistolAmmo, dropped.Type);
            Assert.Equal(30, dropped.Quantity);
            Pickup ground = Ground(dropped.NetId);
            Assert.Equal(30, ground.m_quanitity);
            Assert.True(Vector3.Distance(ground.transform.position, Player.localPlayer.m_torso.transform.position) < 1.5f);
        }

        [Fact]
        public void G11_ThrowingAGrenadeGoesThroughTheServerAndFliesAhead()
        {
            ToMatch();
            PickUp(ItemPrefabs.Grenade);
            Do("key 4", "mousebutton 0", "step 40");
            Assert.Equal(0, Bag.GetCountOfItemInInventory(ItemPrefabs.Grenade));
            ServerLoot thrown = Game.Server.ActiveRoom.Loot.Last();
            Assert.Equal(ItemPrefabs.Grenade, thrown.Type);
            Pickup grenade = Object.FindObjectsOfType<Pickup>().Single(p => p.NetworkIndex == thrown.NetId);
            Assert.True(grenade.transform.position.z > 3f, grenade.transform.position.ToString());
        }

        [Fact]
        public void G12_DeathLootLiesOnTheGroundAtTheSpot()
        {
            ToMatch();
            string ids = Run("server deathloot 3 110.5 3").Single().Substring("server: death loot ".Length);
            Do("step 60");
            Pickup[] loot = ids.Split(',').Select(id => Ground(int.Parse(id))).ToArray();
            Assert.Equal(new[] { ItemPrefabs.AssaultRifle, ItemPrefabs.Pistol, ItemPrefabs.Bat }, loot.Select(p => p.m_itemIndex));
            Assert.All(loot, p => Assert.InRange(p.transform.position.y, 110f, 110.5f));
            Assert.All(loot, p => Assert.True(Vector3.Distance(p.transform.position, new Vector3(3f, 110f, 3f)) < 1.5f));
        }

        [Fact]
        public void G8_AnotherPlayerEnteringTheChunkGetsABodyAndLosesItOnLeaving()
        {
            ToMatch();
            Do("server addplayer Bob", "step 5");
            TABGPlayerClient bob = Handler.Players.Single(p => p.PlayerName == "Bob");
            Assert.True(bob.PlayerObject == null);
            Do("server chunk enter 1", "step 5");
            Assert.True(bob.PlayerObject != null);
            Do("server chunk leave 1", "step 5");
            Assert.True(bob.PlayerObject == null);
        }

        [Fact]
        public void G8_LeavingTheChunkClearsItsLootAndPlayersAndEnteringBringsThemBack()
        {
            // The server's start loot lies around the spawn, and two items by the player.
            TABGPlayerClient bob = ToMatchWithBobInChunk();
            Loot(ItemPrefabs.Pistol, 1);
            Loot(ItemPrefabs.Bat, 1);
            Do("step 10");
            Assert.Equal(12, GroundCount);
            Do("server chunk leave 0", "step 5");
            Assert.Equal(0, GroundCount);
            Assert.True(bob.PlayerObject == null);
            Do("server chunk enter 0", "step 20");
            Assert.Equal(12, GroundCount);
            Assert.True(bob.PlayerObject != null);
        }

        [Fact]
        public void G8_LootAnotherPlayerTakesLeavesTheMapForHisHands()
        {
            TABGPlayerClient bob = ToMatchWithBobInChunk();
            int pistol = Loot(ItemPrefabs.Pistol, 1);
            Do("step 10");
            Assert.NotNull(Ground(pistol));
            Do("server pickup 1 " + pistol, "step 5");
            Assert.Null(Ground(pistol));
            Assert.Equal("Pistol(Clone)", bob.PlayerObject.GetComponent<Holding>().heldObject.name);
        }

        [Fact]
        public void G8_GetWeaponsOnlyLogsTheListAndClearsThePickupsAndWeaponSpawnIsIgnored()
        {
            ToMatch();
            Do("server weapons", "step 2");
            Assert.Contains(Debug.Lines, l => l.StartsWith("9 Loot: 9 : "));
            Assert.Equal(0, GroundCount);
            Do("server weaponspawn 1 0 0.5 2", "step 5");
            Assert.Equal(0, GroundCount);
        }

        [Fact]
        public void G13_TheOwnWeaponChangesReachTheServer()
        {
            ToMatch();
            PickUp(ItemPrefabs.Pistol);
            Assert.Equal(ItemPrefabs.Pistol, Served.Weapon);
            Do("key X");
            Assert.Equal(int.MaxValue, Served.Weapon);
            Assert.Equal((int)Pickup.EquipSlots.HolsterSlot, Served.Equip[3]);
        }

        [Fact]
        public void G13_ARemotePlayersWeaponChangeShowsInHisHandsWithItsAttachment()
        {
            TABGPlayerClient bob = ToMatchWithBobInChunk();
            Do("server weapon 1 1 0 1 -1 -1 9 -1 -1 -1 -1", "step 5");
            HoldableObject held = bob.PlayerObject.GetComponent<Holding>().heldObject;
            Assert.Equal("AssaultRifle(Clone)", held.name);
            Assert.NotNull(held.GetComponentInChildren<RedDot>());
            Do("server weapon 1 2 0 1 -1", "step 5");
            Assert.Equal("Pistol(Clone)", bob.PlayerObject.GetComponent<Holding>().heldObject.name);
        }

        [Fact]
        public void G14_ARemoteShotIsReplayedFromTheSentPositionAndDirection()
        {
            TABGPlayerClient bob = ToMatchWithBobInChunk();
            Do("server weapon 1 2 -1 1 -1", "step 5", "server fire 1 semi 2 111.5 0 0 0 1", "step 1");
            NetworkOwner shot = Object.FindObjectsOfType<NetworkOwner>().Single(o => o.OwnerID == 1);
            Assert.True(Vector3.Distance(shot.transform.position, new Vector3(2f, 111.5f, 0f)) < 1f, shot.transform.position.ToString());
        }

        [Fact]
        public void G14_ARemoteFullAutoKeepsFiringUntilTheStop()
        {
            TABGPlayerClient bob = ToMatchWithBobInChunk();
            Do("server weapon 1 1 0 -1 -1", "step 5", "server fire 1 fullautostart", "step 30");
            Gun gun = bob.PlayerObject.GetComponent<WeaponHandler>().rightWeapon.gun;
            Assert.True(gun.bullets < -3, "shots " + -gun.bullets);
            Do("server fire 1 fullautostop", "step 5");
            int shots = gun.bullets;
            Do("step 30");
            Assert.Equal(shots, gun.bullets);
        }

        [Fact]
        public void G14_TheOwnShotsReachTheServerSemiAsOneAndFullAutoAsStartAndStop()
        {
            ToMatch();
            PickUp(ItemPrefabs.AssaultRifle);
            PickUp(ItemPrefabs.RifleAmmo, 30);
            Do("key R", "step 90", "mousebutton 0", "step 5");
            Assert.Matches("(?m)^0 .* fired Semi$", Run("server players").Single());
            Do("key V", "mousebutton 0 20", "step 5");
            Assert.Matches("(?m)^0 .* fired Semi,FullAutoStart,FullAutoStop$", Run("server players").Single());
            // Holstered while full auto is held, the gun is gone when the fire is let go: the stop still goes out.
            Do("down Mouse0", "step 5", "key X", "step 2", "up Mouse0", "step 5");
            Assert.Matches("(?m)^0 .* fired Semi,FullAutoStart,FullAutoStop,FullAutoStart,Semi,FullAutoStop$", Run("server players").Single());
        }

        // V5: a car laid without part names gets its parts from its type on the server, so each shot at it goes
        // to the server as DamageCar and comes back as CAR_DAMAGE on its body; shot to pieces, the car is a burning wreck.
        [Fact]
        public void V5_ACarShotToPiecesThroughTheServerIsWrecked()
        {
            Do("server car 0 2 0 111 8 90");
            ToMatch();
            Do("server state started", "server chunk enter 0", "step 30");
            Do("server loot 0 1 0 110.5 1", "server loot 7 90 0.3 110.5 1", "mouse 0 -5 12", "step 30", "key F", "step 5", "key F", "step 5", "mouse 0 5 12");
            Assert.EndsWith("parts 0 'Jeep(Clone)' 500", Run("server cars").Single());
            // The car stands 8 m ahead, a metre below the eyes: aim a little down at its body.
            Do("key R", "step 90", "mouse 0 -1 4", "step 5", "mousebutton 0", "step 15");
            Assert.Matches(@"parts 0 'Jeep\(Clone\)' 4\d\d$", Run("server cars").Single());
            Assert.EndsWith("stopped", Run("look WreckFire").Single());
            for (int shot = 1; shot < 40 && Run("look WreckFire").Single().EndsWith("stopped"); shot++)
            {
                if (shot % 12 == 0)
                {
                    Do("key R", "step 90");
                }
                Do("mousebutton 0", "step 15");
            }
            Assert.EndsWith("playing", Run("look WreckFire").Single());
            Assert.True(int.Parse(Run("server cars").Single().Split(' ').Last()) <= 0);
            Assert.False(Logged("NullReferenceException"));
        }
    }
}
