using System;
using System.Linq;
using GameServer;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Movement, plane and ring sync in a running match (G3, G4, V4, P2, G6, G7): the local player's updates
    // as the stand-in server records them, and the remote player "Bob" driven by the server's admin commands.
    public class NetworkSyncTests : TestGame
    {
        private static ServerPlayer OnServer(int index)
        {
            return Game.Server.ActiveRoom.Find(index);
        }

        private static Player Bob
        {
            get { return Object.FindObjectsOfType<Player>().Single(p => p != Player.localPlayer); }
        }

        private static Vector3 HipOf(Player player)
        {
            return player.GetComponentInChildren<Hip>().transform.position;
        }

        private static float Flat(Vector3 a, Vector3 b)
        {
            return Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));
        }

        // How many of the next 60 frames (one second) changed what the server holds, with W held.
        private static int ServerChangesWhileWalking(Func<Vector3> onServer)
        {
            Vector3 last = onServer();
            int changes = 0;
            Do("down W");
            for (int i = 0; i < 60; i++)
            {
                Do("step 1");
                changes += onServer() != last ? 1 : 0;
                last = onServer();
            }
            Do("up W");
            return changes;
        }

        // Bob joins and enters the local player's chunk, which gives him a body.
        private static void ToMatchWithBob()
        {
            ToMatch();
            Do("server addplayer Bob", "step 5", "server chunk enter 1", "step 5");
            Assert.NotNull(Bob);
        }

        [Fact]
        public void G3_OwnMovementReachesTheServerTwentyTimesASecond()
        {
            ToMatch();
            ServerPlayer me = OnServer(0);
            Assert.InRange(ServerChangesWhileWalking(() => me.Position), 19, 21);
            Assert.Equal(1, me.MoveFlags & 1);
            Assert.True(Vector3.Distance(me.Position, HipOf(Player.localPlayer)) < 0.5f);
        }

        // The local player drives a car: CarUpdate and PlayerInSeatUpdate at the same rate. Player and car
        // start on the match's hill (above the sea line, below which seats eject their occupants).
        [Fact]
        public void G3_ADriversCarAndLookGoOutTwentyTimesASecond()
        {
            Do("server spawn 100 112 0", "server car 0 2 100.2 111 3 -90");
            ToMatch();
            Do("server chunk enter 0", "step 30", "mouse 0 -2 5", "key F", "step 5");
            Assert.True(Player.localPlayer.m_sitting.isSeated);
            ServerCar car = Game.Server.ActiveRoom.Cars[0];
            Assert.InRange(ServerChangesWhileWalking(() => car.Position), 19, 21);
            Assert.True(Vector3.Distance(car.Position, Object.FindObjectOfType<Car>().mainRig.position) < 1f);
            Do("mouse 3 0 30", "step 5");
            Transform look = Player.localPlayer.GetComponentInChildren<TABG.RotateByMouseInput>().transform;
            // The coasting car may turn a little after the last update went out.
            string sent = System.Text.RegularExpressions.Regex.Match(Run("server players").Single(), @"(?m)^0 .* look \([-\d.]+, ([-\d.]+)\)").Groups[1].Value;
            Assert.InRange(float.Parse(sent, System.Globalization.CultureInfo.InvariantCulture), look.rotation.eulerAngles.y - 0.5f, look.rotation.eulerAngles.y + 0.5f);
        }

        // G4: an added player's place follows his join, so his body stands where the server holds him.
        [Fact]
        public void G4_AnAddedPlayerStandsWhereTheServerHoldsHim()
        {
            ToMatchWithBob();
            float[] at = Triple(Other("Bob"), "");
            Assert.True(Vector3.Distance(new Vector3(at[0], at[1], at[2]), new Vector3(2f, 112f, 0f)) < 0.5f, Other("Bob"));
        }

        [Fact]
        public void G4_AnotherPlayersUpdateMovesItsRagdoll()
        {
            ToMatchWithBob();
            Do("server move 1 6 112 4", "step 30");
            Assert.True(Flat(HipOf(Bob), new Vector3(6f, 0f, 4f)) < 0.5f);
        }

        // The car comes with the local player's chunk (CHUNK_DOOR_ENTRY); Bob takes its driver's seat.
        [Fact]
        public void G4_ARemoteDriversCarMoves()
        {
            Do("server car 0 2 100 111 5");
            ToMatchWithBob();
            Do("server chunk enter 0", "step 5", "server seat 1 0 0", "step 5", "server drive 1 104 111 11 30", "step 60");
            Assert.True(Bob.m_sitting.isSeated);
            Car car = Object.FindObjectOfType<Car>();
            Assert.True(Vector3.Distance(car.mainRig.position, new Vector3(104f, 111f, 11f)) < 1f);
            Assert.InRange(car.mainRig.rotation.eulerAngles.y, 25f, 31f);
        }

        // V4: Bob drives from the hill's far end at the local player standing on it, full throttle; hit faster
        // than 8 m/s, the player is hurt (the driver named as the damage's owner).
        [Fact]
        public void V4_ACarDrivenAtThePlayerRunsHimOver()
        {
            Do("server spawn 100 112 0", "server car 0 2 100 111 -18");
            ToMatchWithBob();
            Do("server chunk enter 0", "server seat 1 0 0", "server state started", "step 5", "server drive 1 100 111 -18 0 1", "step 120");
            Assert.Contains(Debug.Lines, l => l.StartsWith("Damaging PLayer Index: 0") && l.EndsWith("Specific Owner: 1"));
            Assert.Matches(@"^state: .* health [1-9]\d?\b", Run("state").First());
        }

        // Five updates waiting at once are thrown away (ClientUpdateQueueHandler's threshold).
        [Fact]
        public void G4_ABacklogOfFiveUpdatesIsDropped()
        {
            ToMatchWithBob();
            Vector3 before = HipOf(Bob);
            Do("server move 1 10 112 0", "server move 1 11 112 0", "server move 1 12 112 0", "server move 1 13 112 0", "server move 1 14 112 0", "step 30");
            Assert.Contains(Debug.Lines, l => l.Contains("UpdateQueue is: 5 BEHIND!"));
            Assert.True(Flat(HipOf(Bob), before) < 1f);
        }

        [Fact]
        public void P2_NetworkInputDrivesTheRemotePlayer()
        {
            ToMatchWithBob();
            Player bob = Bob;
            InputHandler input = bob.GetComponent<InputHandler>();
            Do("server input 1 fwd,sprint,gangsta 0 0 1", "step 5");
            Assert.True(input.isWalkingForward && input.isSpringting && !input.isCrouching);
            Assert.True(bob.GetComponent<Holding>().isGMode);
            Assert.Equal(Vector3.forward, input.inputMovementDirection);

            Do("server input 1 jump", "step 5");
            Assert.True(bob.GetComponent<MovementDataHandler>().sinceJump < 0.2f);
            Assert.False(input.isWalkingForward);

            Do("server weapon 1 1 1 -1 -1", "step 5");
            Gun gun = bob.GetComponent<WeaponHandler>().rightWeapon.GetComponent<Gun>();
            Assert.Equal(1, gun.GetComponent<Pickup>().m_itemIndex);
            int bullets = gun.bullets;
            Do("server fire 1 semi", "step 5");
            Assert.Equal(bullets - 1, gun.bullets);
        }

        [Fact]
        public void G6_JumpFromThePlaneSkydiveAndLand()
        {
            ToMatchWithBob();
            Do("server state flying 12", "step 5", "server plane 0.5", "step 2");
            Assert.True(Flat(Dropper.Instance.transform.position, Vector3.zero) < 2f);
            Skydiving sky = Player.localPlayer.GetComponent<Skydiving>();
            Do("key Space 2", "step 5");
            Assert.True(OnServer(0).Dropped);
            Assert.False(Dropper.Instance.hasNotDropped);
            Assert.True(sky.enabled && sky.hasStarted);
            Assert.True(HipOf(Player.localPlayer).y > 8f);

            Do("server drop 1", "step 5");
            Skydiving bobSky = Bob.GetComponent<Skydiving>();
            Assert.True(bobSky.enabled && bobSky.hasStarted);
            Assert.True(HipOf(Bob).y > 8f);
            Do("server land 1 3 110 3", "step 2");
            Assert.False(bobSky.enabled);
            Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => Vector3.Distance(p.transform.position, new Vector3(3f, 110f, 3f)) < 0.01f);

            for (int i = 0; i < 900 && sky.enabled; i++)
            {
                Do("step 1");
            }
            Assert.False(sky.enabled);
            Do("step 2");
            Assert.False(OnServer(0).Skydiving);
            Assert.True(HipOf(Player.localPlayer).y < 112f);
        }

        // The plane's end drops everyone who has not jumped, the local player included.
        [Fact]
        public void G6_ThePlanesEndDropsEveryoneLeft()
        {
            ToMatchWithBob();
            Do("server state flying 12", "step 5", "server dropend", "step 5");
            Assert.False(Dropper.Instance.hasNotDropped);
            Assert.True(Player.localPlayer.GetComponent<Skydiving>().hasStarted);
            Assert.True(Bob.GetComponent<Skydiving>().enabled);
            Assert.True(HipOf(Bob).y > 8f);
        }

        // Joining a match already in flight: the plane from the world state and one ring, and the join goes on to its end.
        [Fact]
        public void G7_JoiningAMatchInFlightKeepsOneRing()
        {
            ToMatch();
            Do("server addplayer Bob", "server state flying 12", "step 10", "server leave 0", "step 300", "key Escape", "step 120");
            Debug.Lines.Clear();
            Do("click StartButton", "step 2", "click BattleRoyale", "step 300");
            Assert.Equal(2, Game.Server.ActiveRoom.Players.Count);
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
            Assert.Single(Object.FindObjectsOfType<TheRing>());
        }

        [Fact]
        public void G7_TheRingFollowsTheServer()
        {
            ToMatch();
            TheRing ring = TheRing.Instance;
            Assert.Equal(Game.Server.ActiveRoom.RingSizes, ring.ringSizes);
            Assert.Equal(Game.Server.ActiveRoom.RingBaseTime, ring.RingBaseTime);

            Do("server ring set 1 100 0 50 300", "step 2");
            Assert.Equal(new Vector3(100f, 0f, 50f), ring.white.position);
            Assert.Equal(300f, ring.white.localScale.x);
            Assert.Equal(1, ring.currentRingID);

            Do("server ring move", "step 2");
            Assert.True(ring.isMoving);
            Do("server ring time 2", "step 1");
            Assert.InRange(ring.timeTravelled, 2f, 2.1f);
            Do("wait 4");
            Assert.False(ring.isMoving);
            Assert.True(Vector3.Distance(ring.blue.position, ring.white.position) < 1f);
            Assert.Equal(300f, ring.blue.localScale.x, 0);
        }
    }
}
