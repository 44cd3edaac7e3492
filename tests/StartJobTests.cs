using System;
using System.Linq;
using Host;
using Landfall.Network;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // The start, the menu's own boxes and the way from the menu into a running match (M8, M10, M11,
    // N1, N6, N7, N8, G1, G5), driven with the typed commands a player uses.
    public class StartJobTests : TestGame
    {
        private static UIMessageBox Box
        {
            get { return GlobalCanvasSingleton.Instance.UIMessageBox; }
        }

        // Runs typed commands and fails on any command the program could not carry out.
        [Fact]
        public void M8_ReloadLoadsSceneZeroAgainWithTheMenuReset()
        {
            Do("key Escape", "step 120", "click EscapeMenuButton");
            Assert.Equal(MenuState.TABGMenuState.Escape, MenuState.CurrentMenuState);
            GameObject oldMenu = Commands.FindActive("Menu");
            Do("click ReloadButton", "step 2");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(oldMenu == null);
            Assert.NotNull(Commands.FindActive("Menu"));
            Assert.Equal(MenuState.TABGMenuState.Main, MenuState.CurrentMenuState);
        }

        [Fact]
        public void M10_QuitAsksTheApplicationToQuit()
        {
            Do("key Escape", "step 120");
            Assert.False(Application.QuitRequested);
            Do("click QuitButton");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void M11_MessagesShowOneAtATimeAndOkRunsTheCallback()
        {
            Do("key Escape", "step 120");
            int oks = 0;
            Box.QueueMessage("FIRST", () => oks++);
            Box.QueueMessage("SECOND");
            Assert.True(Shows("FIRST") && !Shows("SECOND"));
            Do("click MessageOKButton");
            Assert.Equal(1, oks);
            Assert.True(Shows("SECOND") && !Shows("FIRST"));
            Do("click MessageOKButton");
            Assert.False(Shows("SECOND"));

            Box.AddError();
            int shown = 0;
            for (; shown < 30 && Shows(shown == 0 ? ErrorMessages.AC_LAUNCH_FAILURE : string.Empty) && Box.GetComponent<CanvasGroup>().alpha > 0f; shown++)
            {
                Do("click MessageOKButton");
            }
            Assert.Equal(19, shown);
        }

        [Fact]
        public void N1_TheRegionConnectsAndIsSavedAndAnUnreachableOneShowsTheCannotConnectBox()
        {
            Do("key Escape", "step 120");
            Assert.True(Shows("CONNECTED TO REGION"));
            Assert.Equal(ExitGames.Client.Photon.LoadBalancing.ClientState.JoinedLobby, PhotonServerConnector.Client.State);
            Assert.Equal(Region.EU.ToString(), PlayerPrefs.GetString(TABGKeys.REGION_KEY));

            // The stand-in server stays at 127.0.0.1; the client's region now points elsewhere.
            Environment.SetEnvironmentVariable("REGION_HOST", "127.0.0.9");
            try
            {
                Do("click EscapeMenuButton", "click ReloadButton", "step 300");
            }
            finally
            {
                Environment.SetEnvironmentVariable("REGION_HOST", "127.0.0.1");
            }
            Assert.True(Shows("CONNECTING TO REGION") && Shows("Cannot Connect To"));
            Assert.Equal(ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected, PhotonServerConnector.Client.State);
            Do("click MessageOKButton", "click StartButton");
            Assert.True(Shows(ErrorMessages.STILL_CONNECTING_TO_MASTER));
        }

        [Fact]
        public void N6_ReadyAndBattleRoyaleSetTheReadyKeyAndStartTheSearch()
        {
            Do("key Escape", "step 120", "click StartButton", "step 2");
            Commands.Click("BattleRoyale");
            SteamStandIn.Lobby lobby = SteamStandIn.Lobbies.Values.Single(l => l.Members.Contains(SteamStandIn.LocalUser));
            Assert.Equal("1", lobby.MemberData[SteamStandIn.LocalUser.m_SteamID]["ReadyKey"]);
            Assert.False(Logged("Searching for match"));
            Do("step 5");
            Assert.True(Logged("Searching for match"));
            Assert.Single(Game.Server.Rooms);
            Assert.Equal((byte)GameMode.BattleRoyale, Game.Server.Rooms[0].GameMode);
        }

        [Fact]
        public void N7_RefusedLoginsRetryThenFailAndAFoundMatchLoadsSceneOne()
        {
            Do("key Escape", "step 120", "server refuse error", "click StartButton", "step 2", "click BattleRoyale", "step 5");
            Assert.True(Logged("Not accepted by server"));
            for (int i = 0; i < 40 && !Shows(ErrorMessages.MATCHMAKING_FAILED); i++)
            {
                Do("server refuse error", "wait 0.5");
            }
            Assert.True(Logged("Trying to join match attempt: 9"));
            Assert.True(Shows(ErrorMessages.MATCHMAKING_FAILED));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

            Do("click MessageOKButton", "step 120", "click StartButton", "step 2", "click BattleRoyale", "step 60");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains(Game.Server.Players, p => p.UserId == PhotonServerConnector.Client.UserId && p.Index == PhotonServerConnector.PlayerIndex);
        }

        [Fact]
        public void N8_WithoutSteamTheSteamBoxShowsAndItsOkQuits()
        {
            Game.Stop();
            Environment.SetEnvironmentVariable("STEAM_NOT_RUNNING", "1");
            try
            {
                Game.Start();
                Do("step 30");
            }
            finally
            {
                Environment.SetEnvironmentVariable("STEAM_NOT_RUNNING", null);
            }
            Assert.True(Shows(ErrorMessages.STEAM_UNINITIALIZED));
            Assert.False(Application.QuitRequested);
            Do("click MessageOKButton");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void G1_TheWorldStateSpawnsTheLocalPlayerHeldWhileStreamingWithRemotePlayersAndLoot()
        {
            Do("key Escape", "step 120", "click StartButton", "step 2", "click BattleRoyale", "step 10");
            Player local = Player.localPlayer;
            Rigidbody torso = local.GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.True(torso.isKinematic && !local.GetComponent<Gravity>().enabled);
            Assert.Equal(local.GetComponentInChildren<Hip>().transform, Object.FindObjectOfType<Streamer>().player);

            Do("step 290", "server addplayer Bob", "step 5");
            Assert.False(torso.isKinematic || !local.GetComponent<Gravity>().enabled);
            Assert.True(Shows("WAITING FOR PLAYERS") && Shows("2 ALIVE"));
            PhotonServerHandler handler = Object.FindObjectOfType<PhotonServerHandler>();
            Assert.Equal(local, handler.LocalPlayer.PlayerObject.GetComponent<Player>());
            Assert.Contains(handler.Players, p => p.PlayerName == "Bob");
            // The start loot lies on the ground around the spawn: a ground item each.
            Assert.Equal(Game.Server.ActiveRoom.Loot.Count, SceneManager.GetActiveScene().GetRootGameObjects().Count(g => g.GetComponent<Pickup>() != null));
            Assert.Equal(HudKit.DownedHidden, Commands.FindActive("DownedText").transform.localPosition);
        }

        [Fact]
        public void G5_CountdownPlaneStartAndEndFollowTheServer()
        {
            ToMatch();
            Do("server state countdown 10", "step 5");
            Assert.True(Shows("GAME STARTS IN 9"));
            Do("wait 3");
            Assert.True(Shows("GAME STARTS IN 6"));

            Do("server state flying", "step 5");
            Assert.False(Shows("GAME STARTS IN"));
            Assert.NotNull(Dropper.Instance);
            Do("server plane 0.5", "step 2");
            Assert.True(Vector3.Distance(Camera.main.transform.position, Dropper.Instance.PlayerSeat.position) < 2f);
            Assert.Equal(GameState.Started, ClientGameHandler.CurrentGameState);

            Do("server state ended 0", "step 5");
            Assert.Equal(GameState.Ended, ClientGameHandler.CurrentGameState);
            Assert.True(Shows("# 1"));
            Do("wait 9");
            Assert.True(Shows("YOU") && Shows("WON"));
            Do("wait 6");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.False(UILockedOutScreen.IS_ACTIVE);
        }
    }
}
