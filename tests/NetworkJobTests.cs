using System;
using System.Linq;
using Host;
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Server events in a running match (G35, G33, G19, G2, G34, G27, G32, G21, G22), damage, effects, healing,
    // revives, own death and gear (G15-G18, G23, G28), a refused login and a kick, driven with typed commands and
    // the stand-in server's admin commands and read from the visible texts, the log and the game's classes.
    public class NetworkJobTests : TestGame
    {
        private static void ToMatchWithBob()
        {
            ToMatch();
            Do("server addplayer Bob", "step 5");
            Assert.True(Shows("2 ALIVE"));
        }

        // O sends a ping message to the game server (its PING_OBJECT answer logs the time); P logs Photon's round trip.
        [Fact]
        public void G35_OPingsTheGameServerAndPLogsTheRoundTrip()
        {
            ToMatch();
            Do("key O", "step 5", "key P");
            Assert.Contains(Debug.Lines, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^Ping: \d+(\.\d+)? ms$"));
            Assert.Contains(Debug.Lines, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^Ping: \d+$"));
        }

        [Fact]
        public void G33_AKickShowsTheKickBox()
        {
            ToMatch();
            Do("server kick 0 Kick_Ban", "step 120");
            Assert.True(Shows(ErrorMessages.KICK_BAN));
        }

        [Fact]
        public void G19_AKillShowsTheKillTextsAndTheCounter()
        {
            ToMatchWithBob();
            Do("server kill 1 0", "step 5");
            Assert.True(Shows("1 ALIVE"));
            Assert.True(Shows("YOU KILLED"));
            Assert.False(Shows("TOTAL KILLS: 0"));
        }

        [Fact]
        public void G2_ALeavingPlayerIsRemovedFromTheCount()
        {
            ToMatchWithBob();
            Do("server leave 1", "step 5");
            Assert.True(Shows("1 ALIVE"));
            Assert.DoesNotContain(Handler.Players, p => p.PlayerName == "Bob");
        }

        [Fact]
        public void G34_TheAntiCheatKeyIsAnsweredWithTheCacheState()
        {
            ToMatch();
            Assert.Equal(0UL, Game.Server.ActiveRoom.Players[0].CacheState);
            Do("server anticheat", "step 5");
            Assert.NotEqual(0UL, Game.Server.ActiveRoom.Players[0].CacheState);
        }

        [Fact]
        public void G27_AChatMessageShowsOverTheSender()
        {
            ToMatchWithBob();
            // Bob steps in front of the camera, so the bubble over his head is on the screen.
            Do("server move 1 0 111 5", "step 10", "server chunk enter 1", "step 5", "server message 1 hello there", "step 5");
            Assert.True(Shows("hello there"));
            // The player's own message, in letters of more than one byte, goes through the server and shows over his head.
            Do("key Return", "step 2", "type ChatInput 日本語", "key Return", "step 5", "mouse 0 80 1", "step 2");
            Assert.True(Shows("日本語"));
        }

        [Fact]
        public void G32_AShutdownGoesBackToTheMenuWithTheDisconnectedBox()
        {
            ToMatch();
            Do("server shutdown", "step 120");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Shows(ErrorMessages.DISCONNECTED_BY_SERVER));
        }

        [Fact]
        public void G21_ForcedSpectateFollowsTheTarget()
        {
            ToMatchWithBob();
            Do("server spectate 1", "step 5");
            Assert.Equal(Handler.Players.Single(p => p.PlayerName == "Bob").PlayerObject.GetComponent<Player>(), Player.spectatingPlayer);
        }

        [Fact]
        public void G22_ARespawnBringsADeadPlayerBack()
        {
            ToMatchWithBob();
            Do("server kill 1 0", "step 5");
            Assert.True(Shows("1 ALIVE"));
            Do("server respawn 1", "step 5");
            Assert.True(Shows("2 ALIVE"));
        }

        private static Player Body(string name)
        {
            return Handler.Players.Single(p => p.PlayerName == name).PlayerObject.GetComponent<Player>();
        }

        private static GameServer.ServerPlayer ServerSide(int index)
        {
            return Game.Server.ActiveRoom.Find(index);
        }

        // Looks down so the interaction probe rests on the ground 0.9 m ahead, has the server drop each item there
        // and picks it up, then looks up again.
        private static void PickUpFromServer(params int[] items)
        {
            Do("mouse 0 -5 12", "step 30");
            foreach (int item in items)
            {
                Do("server loot " + item + " 1 0 110.5 0.9", "step 10", "key F", "step 10");
            }
            Do("mouse 0 5 12", "step 30");
        }

        [Fact]
        public void G15_AHitFromAnotherPlayerHurtsPushesAndDownsWithABanner()
        {
            ToMatch();
            Do("server addplayer Bob 0", "server addplayer Eve", "step 5", "server damage 0 30 2", "step 2");
            Assert.Contains("health 70", Run("state").Single());
            Assert.True(Me.GetComponent<Standing>().forceCapTime > 0.5f);
            Assert.True(Me.m_hip.GetComponent<Rigidbody>().velocity.x < -1f, "pushed away from Eve at +x");
            Do("server damage 0 80 2", "step 5");
            Assert.True(Me.m_playerDeath.isDown);
            Assert.True(Shows("YOU WERE DOWNED BY Eve"));
        }

        [Fact]
        public void G15_AShotAtAnotherPlayerIsReportedAndTheServersHealthComesBack()
        {
            ToMatchWithBob();
            PickUpFromServer(ItemPrefabs.Pistol, ItemPrefabs.PistolAmmo);
            Do("key R", "step 60", "server state started", "server move 1 0 111 6", "step 5", "mousebutton 0", "step 20");
            float health = ServerSide(1).Health;
            Assert.True(health < 100f, "server health " + health + ", magazine " + Me.m_inventory.weapon01Ammo);
            Assert.True(Logged("Damaging PLayer Index: 1 Local index: 0"));
            Assert.Equal(health, Handler.Players.Single(p => p.PlayerName == "Bob").Health);
        }

        [Fact]
        public void G16_ATaserDartTasesThroughTheServerAndASkydiveLaunchesAnotherPlayer()
        {
            ToMatchWithBob();
            PickUpFromServer(ItemPrefabs.Taser, ItemPrefabs.PistolAmmo);
            Do("key R", "step 60", "server state started", "server move 1 0 111 6", "step 5", "mousebutton 0", "step 20");
            Assert.True(Logged("Adding PLayer Effect: Tase To PLayer: 1"));
            Assert.True(Body("Bob").GetComponent<PhysicsEffects>().taserEffect > 0f);
            Do("server effect 1 skydiving", "server effect 0 skydiving", "step 1");
            Assert.True(Body("Bob").GetComponent<Skydiving>().enabled);
            // The local player skydives by its own input only.
            Assert.False(Me.GetComponent<Skydiving>().enabled);
        }

        [Fact]
        public void G17_ABandageHealsWithTheServersHealth()
        {
            ToMatch();
            PickUpFromServer(ItemPrefabs.Bandage);
            Do("server damage 0 60", "step 2", "key Tab", "step 2");
            Run("rightclick Item BANDAGE");
            Do("wait 3.5");
            Assert.True(Logged("Requesting healing..."));
            Assert.Contains("health 90", Run("state").Single());
            Assert.Equal(90f, ServerSide(0).Health);
            Assert.Equal(0, Me.m_inventory.HowManyExistsInInventoryOfType(ItemPrefabs.Bandage));
            Assert.False(Me.m_healing.isHealing);
        }

        [Fact]
        public void G17_RegenerationRisesToAHundredAndADamageStopsIt()
        {
            ToMatch();
            Do("server damage 0 10", "server reg 0", "wait 1");
            Assert.InRange(Me.m_playerDeath.health, 92f, 93f);
            Do("server damage 0 10", "wait 1");
            Assert.Equal(90f, Me.m_playerDeath.health);
            Do("server reg 0", "wait 4.5");
            Assert.Equal(100f, Me.m_playerDeath.health);
            Assert.Equal(100f, Handler.LocalPlayer.Health, 1);
        }

        [Fact]
        public void G18_TheLocalPlayerRevivesADownedTeammate()
        {
            ToMatch();
            // Bob stands where the interaction probe looks (2 m ahead of the camera, tilted down to his chest), then goes down.
            Do("server addplayer Bob 0", "server state started", "mouse 0 -1 16", "step 30", "server move 1 0 111 1.9", "step 5", "server damage 1 150", "step 30");
            Player bob = Body("Bob");
            Assert.True(bob.m_playerDeath.isDown);
            Do("key F", "step 5");
            Assert.True(Shows("HELPING FRIEND UP"));
            // Health rises 10 a second from 0; Bob's position keeps coming from the server meanwhile.
            for (int i = 0; i < 11; i++)
            {
                Do("server move 1 0 111 1.9", "wait 1");
            }
            Assert.False(bob.m_playerDeath.isDown, "health " + bob.m_playerDeath.health);
            Assert.Equal(15f, bob.m_playerDeath.health, 0);
            Assert.False(ServerSide(1).Down);
        }

        [Fact]
        public void G18_ATeammateRevivesTheLocalPlayerAndCanStop()
        {
            ToMatch();
            Do("server addplayer Bob 0", "step 5", "server damage 0 150", "step 5");
            Assert.True(Me.m_playerDeath.isDown);
            Do("server revive 1 0 start", "wait 1");
            Assert.True(Me.m_playerDeath.isBeingHelpedUp);
            Assert.InRange(Me.m_playerDeath.health, 8f, 12f);
            Do("server revive 1 0 stop", "step 1");
            Assert.False(Me.m_playerDeath.isBeingHelpedUp);
            Do("server revive 1 0 start", "server revive 1 0 finished", "step 2");
            Assert.False(Me.m_playerDeath.isDown);
            Assert.Equal(15f, Me.m_playerDeath.health);
        }

        [Fact]
        public void G23_AnOwnDeathIsReportedAndTheServersKillComesBack()
        {
            ToMatchWithBob();
            // The anti-tunnelling guard's call when the body keeps passing through the ground.
            Me.GetComponent<Landfall.Network.NetworkPlayer>().DieLocal();
            Do("step 5");
            Assert.True(ServerSide(0).Dead);
            Assert.True(Me.m_playerDeath.dead);
            Assert.True(Shows("YOU COMITTED SUICIDE"));
            Assert.True(Shows("1 ALIVE"));
        }

        [Fact]
        public void G28_AVestIsSentAsGearAndAnotherPlayersGearIsWorn()
        {
            ToMatchWithBob();
            PickUpFromServer(ItemPrefabs.Vest);
            int[] gear = Me.m_characterGearHandler.GetAllGearIndices();
            Assert.Equal(4, gear[2 * (int)Gear.GearType.ARMOR]);
            Assert.Matches("(?m)^0 .* gear " + string.Join(",", gear) + " ", Run("server players").Single());
            Do("server move 1 0 111 3", "step 5", "server gear 1 0 2 1 3 -1 -1 -1 -1 -1 -1 -1 -1", "step 2");
            Assert.Equal(new[] { 0, 2, 1, 3, -1, -1, -1, -1, -1, -1, -1, -1 }, Body("Bob").m_characterGearHandler.GetAllGearIndices());
        }

        [Fact]
        public void ARefusedLoginRetriesAndJoinsTheNextMatch()
        {
            Do("server refuse squad");
            ToMatch();
            Assert.True(Logged("Not accepted by server! SquadDontFit"));
            Do("wait 3");
            Assert.True(Logged("Trying to join match attempt: 1"));
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("connection Joined", Run("state").Single());
        }

        [Fact]
        public void AKickDisconnectsBackToTheMenuWithTheKickBox()
        {
            ToMatch();
            Do("server kick 0 Kick_Timeout1", "wait 2");
            Assert.True(Shows(ErrorMessages.KICK_TIMEOUT_1));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("connection JoinedLobby", Run("state").Single());
            Assert.Empty(Game.Server.Players);
        }
    }
}
