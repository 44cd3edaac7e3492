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
    // Server events in a running match (G35, G33, G19, G2, G34, G27, G32, G21, G22), driven with the
    // stand-in server's admin commands and read from the visible texts, the log and the game's classes.
    public class NetworkJobTests : TestGame
    {
        private static void Do(params string[] lines)
        {
            Assert.DoesNotContain(Run(lines), l => l.StartsWith("error:"));
        }

        private static bool Logged(string text)
        {
            return Debug.Lines.Any(l => l.Contains(text));
        }

        private static PhotonServerHandler Handler
        {
            get { return Object.FindObjectOfType<PhotonServerHandler>(); }
        }

        private static void ToMatchWithBob()
        {
            ToMatch();
            Do("server addplayer Bob", "step 5");
            Assert.True(Shows("2 ALIVE"));
        }

        [Fact]
        public void G35_APingObjectLogsThePingInMilliseconds()
        {
            ToMatch();
            string sent = Run("server ping").Single();
            Assert.StartsWith("server: ping ", sent);
            PingHandler.AddPingMessage(int.Parse(sent.Substring("server: ping ".Length)));
            Do("wait 0.1");
            Assert.Contains(Debug.Lines, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"Ping: \d+(\.\d+)? ms"));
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
            Do("server chunk enter 1", "step 5", "server message 1 hello there", "step 5");
            Assert.True(Shows("hello there"));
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
    }
}
