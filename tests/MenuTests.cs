using System;
using System.Linq;
using System.Reflection;
using Host;
using Landfall.Network;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The main menu (scene 0) driven with the typed commands a player uses.
    public abstract class MenuGame : TestGame
    {
        protected MenuGame()
        {
            MenuState.CurrentMenuState = MenuState.TABGMenuState.Main;
            MenuScene.OfflineSceneName = "Playground";
            ForgetStaleAssets();
            Run("step 1");
        }

        // A second start with the same prefs file, as the next run of the program.
        protected static void Restart()
        {
            Game.Stop();
            MenuClock.CurrentTime = 0f;
            MenuState.CurrentMenuState = MenuState.TABGMenuState.Main;
            ForgetStaleAssets();
            Game.Start();
        }

        // GearDatabase keeps its first-loaded instance in a static; each Game.Start registers a new
        // one, and an earlier test may have destroyed the old one's gear prefabs.
        protected static void ForgetStaleAssets()
        {
            typeof(GearDatabase).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        protected static GameObject Find(string name)
        {
            return Commands.FindActive(name);
        }

        protected static bool Active(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy);
        }

        protected static ClientSteamLobby Party
        {
            get { return (ClientSteamLobby)typeof(PhotonServerConnector).GetField("m_SteamLobby", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        protected static PhotonServerConnector Connector
        {
            get { return UnityEngine.Object.FindObjectOfType<PhotonServerConnector>(); }
        }

        protected static SteamStandIn.Lobby OwnLobby
        {
            get { return SteamStandIn.Lobbies[Party.CurrentLobby.m_SteamID]; }
        }

    }

    public class MenuTests : MenuGame
    {
        [Fact]
        public void M1_IntroRunsThenTheMenuFadesInAndBecomesClickable()
        {
            MenuCamSequence.firsTime = true;
            Restart();
            Run("step 60");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("error: 'StartButton' is not interactable", Run("click StartButton").Single());
            Run("wait 11.5");
            Assert.True(Time.timeScale > 0f);
            Assert.True(Find("StartButton").GetComponent<Button>().interactable);
            Assert.True(Find("Label").GetComponent<TextMeshProUGUI>().color.a > 0f);
            Assert.False(MenuCamSequence.firsTime);
        }

        [Fact]
        public void M1_EscapeSkipsTheIntro()
        {
            MenuCamSequence.firsTime = true;
            Restart();
            Run("step 10", "key Escape", "step 2");
            Assert.True(Find("Menu").GetComponent<MenuCamSequence>().introCounter >= 2f);
            Assert.True(Find("StartButton").GetComponent<Button>().interactable);
        }

        [Fact]
        public void M2_MenuScreensFollowTheMenuState()
        {
            PostProcessingProfile profile = Find("Main Camera").GetComponent<MenuPostProcessing>().profile;
            Run("key Escape", "click OptionsButton", "step 2");
            Assert.Equal(MenuState.TABGMenuState.Options, MenuState.CurrentMenuState);
            Assert.True(Active("OptionsPanel") && !Active("MainPanel"));
            Assert.Equal(0f, profile.depthOfField.settings.focusDistance);
            Run("click OptionsBackButton", "click InviteButton", "step 2");
            Assert.True(Active("InvitePanel") && !Active("OptionsPanel"));
            Run("click InviteBackButton", "click EscapeMenuButton", "step 2");
            Assert.True(Shows("QUIT GAME?"));
            Assert.True(Active("EscapePanel") && !Active("MainPanel"));
            Run("click EscapeBackButton", "step 2");
            Assert.True(Active("MainPanel") && !Active("EscapePanel"));
            Assert.Equal(3.3f, profile.depthOfField.settings.focusDistance);
        }

        [Fact]
        public void M2_ToggleStateTwiceReturnsToMain()
        {
            MenuTransitions transitions = Find("MenuCanvas").GetComponent<MenuTransitions>();
            transitions.ToggleState((int)MenuState.TABGMenuState.Escape);
            Assert.Equal(MenuState.TABGMenuState.Escape, MenuState.CurrentMenuState);
            transitions.ToggleState((int)MenuState.TABGMenuState.Escape);
            Assert.Equal(MenuState.TABGMenuState.Main, MenuState.CurrentMenuState);
        }

        [Fact]
        public void M3_CursorShownInTheMenuAndFreedAfterReload()
        {
            Run("step 2");
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            CursorManager.Instance.HideMainMenuMouseForSecounds(0.5f);
            Run("step 2");
            Assert.False(Cursor.visible);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Run("wait 0.6");
            Assert.True(Cursor.visible);
            Run("key Escape", "click EscapeMenuButton", "click ReloadButton", "step 3");
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            Run("wait 1.2");
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
        }

        [Fact]
        public void M3_CursorHiddenInPlayUnlessInUI()
        {
            SceneManager.RegisterScene(PlaygroundScene.Index, PlaygroundScene.Name, PlaygroundScene.Build);
            MenuScene.OfflineSceneName = PlaygroundScene.Name;
            Run("key Escape", "click OfflineButton", "step 3");
            Assert.NotNull(Player.localPlayer);
            Assert.False(Cursor.visible);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Player.localPlayer.m_inUI = true;
            Run("step 2");
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void M4_AnOptionIsSavedReadAndKeptForTheNextStart()
        {
            int changes = 0;
            Run("key Escape", "click OptionsButton", "step 2");
            Find(OptionsHolder.FOV_KEY).GetComponent<OptionsButton>().OnValueChangedE += v => changes++;
            Run("type FOVSlider 95", "type SensitivityXSlider 25", "step 2");
            Assert.Equal(95, PlayerPrefs.GetInt(OptionsHolder.FOV_KEY));
            Assert.Equal(95, OptionsHolder.FOV);
            Assert.Equal(2.5f, OptionsHolder.SensitivityX, 3);
            Assert.True(changes > 0);
            Assert.True(Shows("95"));
            Restart();
            Run("key Escape", "click OptionsButton", "step 2");
            Assert.Equal(95f, Find("FOVSlider").GetComponent<Slider>().value);
            Assert.Equal(95, OptionsHolder.FOV);
        }

        [Fact]
        public void M4_ArrowRowsWrapAndEverySaveRereadsPDSOptions()
        {
            Run("key Escape", "click OptionsButton", "type SprayForceSlider 33", "click FullscreenRight", "step 2");
            Assert.Equal(0, PlayerPrefs.GetInt("Fullscreen"));
            Assert.True(Shows("WINDOWED"));
            Assert.Equal(33f, PDSOptions.sprayForce);
        }

        [Fact]
        public void M4_AStoredValueOutOfRangeIsClampedAndAMissingOneTakesTheDefault()
        {
            PlayerPrefs.SetInt("Fullscreen", 7);
            PlayerPrefs.DeleteKey(OptionsHolder.RENDER_DISTANCE_KEY);
            PlayerPrefs.DeleteKey(OptionsHolder.FOV_KEY);
            Restart();
            Assert.Equal(1, PlayerPrefs.GetInt("Fullscreen"));
            Assert.Equal(1000, PlayerPrefs.GetInt(OptionsHolder.RENDER_DISTANCE_KEY));
            Assert.Equal(80, OptionsHolder.FOV);
        }

        [Fact]
        public void M5_ApplySetsTheChosenResolutionAndScreenMode()
        {
            Screen.SetResolutionCalls.Clear();
            Run("key Escape", "click OptionsButton", "click ResolutionLeft", "click FullscreenLeft", "step 2", "click ApplyButton");
            Assert.Equal("1600x900 windowed @60", Screen.SetResolutionCalls.Last());
            Assert.False(Screen.fullScreen);
            Assert.Equal(1600, Screen.width);
            Assert.Equal(0, PlayerPrefs.GetInt("UnitySelectMonitor", -1));
        }

        [Fact]
        public void M6_TheOutfitIsSavedLoadedAtTheNextStartAndSentToTheParty()
        {
            Assert.Empty(Run("key Escape", "click HeadClothButton", "click NextStyleButton", "click Color2", "click FeetClothButton", "click PreviousStyleButton", "step 2"));
            Assert.Equal("0,2,-1,-1,-1,-1,3,-1,-1,-1,-1,-1,1", PlayerPrefs.GetString("PLAYER_GEAR"));
            Assert.Equal("0,2,-1,-1,-1,-1,3,-1,-1,-1,-1,-1", OwnLobby.MemberData[SteamStandIn.LocalUser.m_SteamID]["GearKey"]);
            Restart();
            Run("step 2");
            CharacterGearHandler gear = Find("MenuCharacter").GetComponent<CharacterGearHandler>();
            Assert.Equal(new[] { 0, 2, -1, -1, -1, -1, 3, -1, -1, -1, -1, -1 }, gear.GetAllGearIndices());
            Assert.NotNull(Find("Head").GetComponentInChildren<Gear>());
        }

        [Fact]
        public void M6_RandomizeDressesEveryPartAndClearUndressesAll()
        {
            Run("key Escape", "click RandomizeButton");
            int[] gear = Find("MenuCharacter").GetComponent<CharacterGearHandler>().GetAllGearIndices();
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { gear[0], gear[2], gear[4], gear[6] });
            Run("click TorsoClothButton", "click DefaultColorButton", "click ClearGearButton");
            Assert.Equal(string.Join(",", Enumerable.Repeat(-1, 12)) + ",1", PlayerPrefs.GetString("PLAYER_GEAR"));
        }

        [Fact]
        public void M6_StylesWrapAndTheSameClothButtonClosesTheMenu()
        {
            Run("key Escape", "click LegsClothButton", "click NextStyleButton", "click NextStyleButton");
            Assert.Equal(-1, Find("MenuCharacter").GetComponent<CharacterGearHandler>().GetGearIndex(Gear.GearType.LEGS));
            ColorMenu menu = Find("ColorMenu").GetComponent<ColorMenu>();
            Assert.True(menu.enabled);
            Run("click LegsClothButton");
            Assert.False(menu.enabled);
            Assert.Null(menu.target);
        }

        [Fact]
        public void M6_AnOutfitSavedByAnotherDatabaseVersionIsDropped()
        {
            PlayerPrefs.SetString("PLAYER_GEAR", "0,2,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,0");
            Restart();
            Run("step 2");
            Assert.Equal(-1, Find("MenuCharacter").GetComponent<CharacterGearHandler>().GetGearIndex(Gear.GearType.HEAD));
            Assert.False(PlayerPrefs.HasKey("PLAYER_GEAR"));
        }

        [Fact]
        public void M7_DeathDoorsShowOnReturnAndOpenAfterTwoSeconds()
        {
            Run("key Escape", "click EscapeMenuButton");
            LockedOutScreen.m_startMenuWithClosedDeathDoors = true;
            Run("click ReloadButton", "step 3");
            Assert.True(Shows("YOU DIED"));
            Assert.False(LockedOutScreen.m_startMenuWithClosedDeathDoors);
            Assert.False(Cursor.visible);
            Assert.True(Find("Menu").GetComponent<MenuCamSequence>().introCounter >= 2f);
            PhysicsLerpToLocalScale lerp = Find("LeftDoor").GetComponent<PhysicsLerpToLocalScale>();
            Run("wait 1.5");
            Assert.False(lerp.enabled);
            Run("wait 1");
            Assert.True(lerp.enabled);
            Run("wait 2");
            Assert.True(SceneKit.Rect(lerp.gameObject).sizeDelta.x < 960f);
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void M7_EscapeOpensTheWinDoorsAtOnce()
        {
            Run("key Escape", "click EscapeMenuButton");
            LockedOutScreen.m_startMenuWithClosedWinDoors = true;
            Run("click ReloadButton", "step 3");
            Assert.True(Shows("WINNER WINNER"));
            Run("key Escape");
            Assert.True(Find("LeftDoor").GetComponent<PhysicsLerpToLocalScale>().enabled);
        }

        [Fact]
        public void M9_OfflineLeavesThePartyAndLoadsTheOfflineScene()
        {
            string loaded = null;
            MenuScene.OfflineSceneName = "OfflineTestScene";
            SceneManager.RegisterScene(9, "OfflineTestScene", () => loaded = SceneManager.GetActiveScene().name);
            CSteamID lobby = Party.CurrentLobby;
            Run("key Escape", "click OfflineButton", "step 2");
            MenuScene.OfflineSceneName = "Playground";
            Assert.False(PhotonServerConnector.IsNetworkMatch);
            Assert.False(SteamStandIn.Lobbies.ContainsKey(lobby.m_SteamID) && SteamStandIn.Lobbies[lobby.m_SteamID].Members.Contains(SteamStandIn.LocalUser));
            Assert.Equal("OfflineTestScene", SceneManager.GetActiveScene().name);
            Assert.NotNull(loaded);
        }
    
        [Fact]
        public void N2_FirstRunPicksTheRegionWithTheLowestPing()
        {
            string host = Environment.GetEnvironmentVariable("REGION_HOST");
            int[] ms = { 80, 60, 20, 90, 70 };
            try
            {
                Environment.SetEnvironmentVariable("REGION_HOST", null);
                for (int i = 0; i < ms.Length; i++)
                {
                    UnityEngine.Ping.RegisterAddress("203.0.113." + (i + 1), ms[i]);
                }
                Run("key Escape", "click EscapeMenuButton");
                PlayerPrefs.DeleteKey(TABGKeys.AUTO_REGION_KEY);
                PlayerPrefs.DeleteKey(TABGKeys.REGION_KEY);
                Run("click ReloadButton", "step 2");
                Environment.SetEnvironmentVariable("REGION_HOST", host);
                Assert.Equal(1, PlayerPrefs.GetInt(TABGKeys.AUTO_REGION_KEY));
                Run("wait 0.5");
                Assert.Equal((int)Region.ASIA, Find("RegionDropdown").GetComponent<TMP_Dropdown>().value);
            }
            finally
            {
                Environment.SetEnvironmentVariable("REGION_HOST", host);
                for (int i = 0; i < ms.Length; i++)
                {
                    UnityEngine.Ping.RegisterAddress("203.0.113." + (i + 1), -1);
                }
            }
        }

        [Fact]
        public void N3_TheMatchModeIsSavedAndSharedWithTheParty()
        {
            Run("key Escape", "choose MatchModeDropdown SQUAD");
            Assert.Equal("SQUAD", PlayerPrefs.GetString(TABGKeys.MATCHMODE_KEY));
            Assert.Equal(MatchMode.SQUAD, Connector.CurrentMatchMode);
            Assert.Equal("SQUAD", OwnLobby.Data["MatchModeKey"]);
        }

        [Fact]
        public void N3_SoloIsDroppedOnceThePartyHasTwoMembers()
        {
            Run("key Escape", "choose MatchModeDropdown SOLO");
            CSteamID friend = SteamStandIn.AddFriend("Soloist", 823130);
            SteamStandIn.RemoteJoin(Party.CurrentLobby, friend);
            Run("step 2");
            TMP_Dropdown modes = Find("MatchModeDropdown").GetComponent<TMP_Dropdown>();
            Assert.Equal(new[] { "SQUAD" }, modes.options.Select(o => o.text).ToArray());
            Assert.Equal("SQUAD", PlayerPrefs.GetString(TABGKeys.MATCHMODE_KEY));
        }

        [Fact]
        public void N4_APartyMemberIsListedAndShownInTheirGear()
        {
            CSteamID alice = SteamStandIn.AddFriend("Alice", 823130);
            CSteamID lobby = Party.CurrentLobby;
            SteamStandIn.RemoteJoin(lobby, alice);
            SteamStandIn.RemoteSetMemberData(lobby, alice, "PhotonKey", "alice-key");
            SteamStandIn.RemoteSetMemberData(lobby, alice, "GearKey", "-1,-1,1,0,-1,-1,-1,-1,-1,-1,-1,-1");
            Run("key Escape", "step 2");
            Assert.Contains("Alice Key: alice-key", Find("LobbyMembersText").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Alice", Find("MemberName1").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(1, Find("PartyMember1").GetComponent<CharacterGearHandler>().GetGearIndex(Gear.GearType.TORSO));
            Assert.True(Active("LeaveGroupButton"));
            SteamStandIn.RemoteLeave(lobby, alice);
            Run("step 2");
            Assert.Equal(string.Empty, Find("MemberName1").GetComponent<TextMeshProUGUI>().text);
            Assert.False(Active("LeaveGroupButton"));
        }

        [Fact]
        public void N4_JoiningAPartyFollowsTheLeadersRegionAndLeavingMakesANewOne()
        {
            Run("key Escape", "step 3");
            CSteamID bob = SteamStandIn.AddFriend("Bob", 823130);
            CSteamID lobby = SteamStandIn.RemoteCreateLobby(bob);
            SteamStandIn.Lobbies[lobby.m_SteamID].Data["RegionKey"] = "ASIA";
            SteamStandIn.RemoteJoinRequest(bob, lobby);
            Run("step 3");
            Assert.Equal(lobby, Party.CurrentLobby);
            Assert.False(Party.IsMaster);
            Assert.Equal(Region.ASIA, Connector.CurrentRegion);
            Assert.Equal((int)Region.ASIA, Find("RegionDropdown").GetComponent<TMP_Dropdown>().value);
            Run("click LeaveGroupButton", "step 3");
            Assert.NotEqual(lobby, Party.CurrentLobby);
            Assert.True(Party.IsMaster);
            Assert.DoesNotContain(SteamStandIn.LocalUser, SteamStandIn.Lobbies[lobby.m_SteamID].Members);
        }

        [Fact]
        public void N5_AFriendPlayingTheGameCanBeInvited()
        {
            CSteamID carol = SteamStandIn.AddFriend("Carol", 823130);
            SteamStandIn.AddFriend("Dave");
            Run("key Escape", "click InviteButton", "step 2");
            Assert.True(Active("Invite CAROL"));
            Assert.False(Active("Invite DAVE"));
            Run("click Invite CAROL");
            Assert.Contains(new System.Collections.Generic.KeyValuePair<CSteamID, CSteamID>(Party.CurrentLobby, carol), SteamStandIn.Invites);
        }
    }
}
