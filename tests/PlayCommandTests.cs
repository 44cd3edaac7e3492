using System.Linq;
using Xunit;

namespace Tests
{
    // Network jobs of a running match (G4, G14, G17, G18 with H2, the revive of a downed teammate) played with typed commands and read from what the
    // program prints; the remote player Bob is the stand-in server's fake, driven by its admin commands.
    public class PlayCommandTests : TestGame
    {
        // Bob joins and enters the local player's chunk; a move is followed by his standing still, as his client sends.
        private static void ToMatchWithBobAt(string group, string x, string y, string z)
        {
            ToMatch();
            Do("server addplayer Bob " + group, "server chunk enter 1", "step 5", "server move 1 " + x + " " + y + " " + z, "server input 1 none 0 0 0", "step 30");
        }

        [Fact]
        public void G4_ARemotePlayersMoveIsSeenOnItsOther()
        {
            ToMatchWithBobAt("", "6", "111", "4");
            float[] bob = Triple(Other("Bob"), "");
            Assert.InRange(bob[0], 5.5f, 6.5f);
            Assert.InRange(bob[2], 3.5f, 4.5f);
        }

        // The fake's shot is replayed from the sent place toward the local player; its client's report of the hit
        // (PLAYER_DAMAGE from the server, as G15) takes the health down.
        [Fact]
        public void G14_ARemotePlayersReplayedShotHitsTheLocalPlayer()
        {
            ToMatchWithBobAt("", "0", "111", "3");
            Do("server weapon 1 2 -1 1 -1", "step 5", "server fire 1 semi 0 111.4 2 0 0 -1", "step 1");
            Assert.StartsWith("look: Bullet(Clone) active position (0.00, 111.40, 2.", Run("look Bullet(Clone)").Single());
            Assert.Contains("rotation (-0.00, 180.00, 0.00)", Run("look Bullet(Clone)").Single());
            Assert.StartsWith("error: no active object", Run("step 1", "look Bullet(Clone)").Single());
            Do("server damage 0 25 1", "step 2");
            Assert.Contains("health 75", Run("state").First());
        }

        [Fact]
        public void G17_ABandageUsedByRightClickHealsThroughTheServer()
        {
            ToMatch();
            Do("mouse 0 -5 12", "step 30", "server loot 4 1 0 110.5 0.9", "step 10", "key F", "step 10", "mouse 0 5 12", "step 30");
            Do("server damage 0 60", "step 2", "key Tab", "step 2");
            Assert.Contains("text: BANDAGE", Run("texts"));
            Do("rightclick Item Bandage", "wait 1");
            Assert.Contains("text: HEALING", Run("texts"));
            Do("wait 2.5");
            Assert.Contains("health 90", Run("state").First());
            Assert.DoesNotContain("text: HEALING", Run("texts"));
            Assert.Contains(Run("server players").Single().Split('\n'), l => l.StartsWith("0 'Player'") && l.Contains(" health 90 "));
        }

        [Fact]
        public void G18_FByADownedTeammateRevivesHimThroughTheServer()
        {
            ToMatch();
            Do("server addplayer Bob 0", "server state started", "mouse 0 -1 16", "step 30", "server move 1 0 111 1.9", "server input 1 none 0 0 0",
                "step 5", "server damage 1 150", "step 30");
            Assert.EndsWith(" down", Other("Bob"));
            Do("key F", "step 5");
            Assert.Contains("text: HELPING FRIEND UP", Run("texts"));
            Do("wait 11");
            Assert.EndsWith("health 15", Other("Bob"));
            Assert.Contains(Run("server players").Single().Split('\n'), l => l.StartsWith("1 'Bob'") && l.Contains(" health 15 fake"));
        }
    }
}
