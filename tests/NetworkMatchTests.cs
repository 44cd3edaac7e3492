using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Match jobs (G20 end of match, G24 cars, G25 markers, G26 map, G29 scoreboard, G30 HUD, G31 brawl),
    // driven with typed commands and the stand-in server's admin commands; results from the visible
    // texts, the HUD objects, the server's state and the game's classes.
    public class NetworkMatchTests : TestGame
    {
        private static void ToMatchWithBob(string group = "")
        {
            ToMatch();
            Do("server addplayer Bob " + group, "step 5");
        }

        private static bool Active(string path)
        {
            return Commands.FindActive("MatchHUD(Clone)").transform.Find(path).gameObject.activeInHierarchy;
        }

        private static MapHandler Map
        {
            get { return Object.FindObjectOfType<MapHandler>(); }
        }

        private static Marker[] Markers
        {
            get { return MarkerHandler.Instance.markers; }
        }

        [Fact]
        public void G20_TheWinnersMatchEndsWithThePlacementTheDoorsAndTheMenu()
        {
            ToMatchWithBob();
            Do("server kill 1 0", "server state ended 0", "step 5");
            Assert.True(Shows("# 1"));
            Do("wait 9");
            Assert.True(Shows("WON"));
            Do("wait 3");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        // G20: the own team out (TEAM_DEAD) closes the death doors and goes back to the menu.
        [Fact]
        public void G20_TheOwnTeamOutShowsTheDeathDoorsAndGoesBack()
        {
            ToMatchWithBob();
            Do("server kill 0 1", "step 5", "wait 9");
            Assert.True(Shows("DIED"));
            Do("wait 3");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        // G24 (on the hill above the sea line), read from `server cars`: the seat request comes back as SEAT_PLAYER;
        // the driver's CarUpdates move the server's car and, once out, CarTempUpdates keep it in step; damage to a
        // part (the car body's Damagable, named as the spawned car) comes back as CAR_DAMAGE, which wrecks it.
        [Fact]
        public void G24_ACarIsEnteredDrivenLeftAndDamagedThroughTheServer()
        {
            Do("server spawn 100 112 0", "server car 0 2 100.2 111 3 -90 Jeep(Clone)");
            ToMatch();
            Do("server chunk enter 0", "step 30", "mouse 0 -2 5", "key F", "step 5");
            Car client = Object.FindObjectOfType<Car>();
            Assert.True(Player.localPlayer.m_sitting.isSeated);
            Assert.Contains(" seats 0,- ", ServerCar);
            Do("key W 60");
            Assert.True(ServerVector("at").x < 97f);
            Do("key F", "step 5");
            Assert.False(Player.localPlayer.m_sitting.isSeated);
            Assert.Contains(" seats -,- ", ServerCar);
            Vector3 left = ServerVector("at");
            Do("step 60");
            Assert.True(Vector3.Distance(ServerVector("at"), left) > 1f && ServerVector("velocity").magnitude > 1f);
            Assert.True(Vector3.Distance(ServerVector("at"), client.mainRig.position) < 1f);
            Damagable body = client.GetComponent<Damagable>();
            body.TakeDamage(Vector3.forward * 600f, body.transform.position);
            Do("step 3");
            Assert.True(body.dead && body.CurrentHealth < 0f);
            Assert.EndsWith("parts 0 'Jeep(Clone)' " + body.CurrentHealth.ToString("F0", CultureInfo.InvariantCulture), ServerCar);
        }

        // The server's car 0 as `server cars` prints it, and one of its vectors there ("at", "velocity").
        private static string ServerCar
        {
            get { return Run("server cars").Single().Split('\n')[1]; }
        }

        private static Vector3 ServerVector(string label)
        {
            GroupCollection v = Regex.Match(ServerCar, label + @" \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)").Groups;
            return new Vector3(float.Parse(v[1].Value, CultureInfo.InvariantCulture), float.Parse(v[2].Value, CultureInfo.InvariantCulture),
                float.Parse(v[3].Value, CultureInfo.InvariantCulture));
        }

        // G25: E places the own marker where the camera looks (marker, map dot, compass pip); a
        // teammate's marker comes as ADD_MARKER, and goes again.
        [Fact]
        public void G25_MarkersShowInTheWorldOnTheMapAndOnTheCompass()
        {
            ToMatchWithBob("0");
            Do("mouse 0 -2 5", "key E", "step 2");
            Assert.True(Markers[0].active);
            Assert.True(Map.markerBalls[0].gameObject.activeSelf);
            Assert.True(Active("InGameHUD/Compass/MarkerPip0"));
            Do("server marker 1 40 0 20", "step 2");
            Assert.Equal(new Vector3(40f, 0f, 20f), Markers[1].position);
            Assert.True(Markers[1].markerObject.gameObject.activeSelf);
            Assert.Equal(new Vector3(10f, 5f, 0f), Map.markerBalls[1].localPosition);
            Assert.True(Active("InGameHUD/Compass/MarkerPip1"));
            Do("server marker 1 remove", "step 2");
            Assert.False(Markers[1].active);
            Assert.False(Map.markerBalls[1].gameObject.activeSelf);
        }

        // G25: E at the sky takes the own marker away; a right click on the open map places it on the ground.
        [Fact]
        public void G25_EAtTheSkyRemovesTheMarkerAndARightClickOnTheMapPlacesIt()
        {
            ToMatch();
            Do("mouse 0 -2 5", "key E", "mouse 0 30 10", "key E", "step 2");
            Assert.False(Markers[0].active);
            Input.SetMousePosition(new Vector3(100f, 50f, 0f));
            Do("key M", "mousebutton 1", "step 2");
            Assert.True(Markers[0].active);
            Assert.Equal(new Vector3(400f, 110f, 200f), Markers[0].position);
        }

        // G26: M opens the map; the wheel zooms, a left drag pans, the ring's circles follow the ring; M closes it.
        [Fact]
        public void G26_TheMapOpensZoomsPansShowsTheRingAndCloses()
        {
            ToMatch();
            Transform images = Map.transform.GetChild(0);
            Do("key M", "step 2");
            Assert.True(images.gameObject.activeSelf);
            Do("scroll 0.1", "step 30");
            Assert.InRange(images.localScale.x, 1.2f, 20f);
            Do("down Mouse0", "mouse 5 2 10", "up Mouse0", "step 20");
            Assert.True(images.GetChild(0).localPosition.x > 0f);
            Do("server ring set 1 100 0 50 300", "step 2");
            Assert.Equal(new Vector3(25f, 12.5f, 0f), Map.whiteTrans.localPosition);
            Assert.Equal(300f, Map.whiteTrans.localScale.x);
            Do("key M", "step 2");
            Assert.False(images.gameObject.activeSelf);
        }

        // G26 rule: at zoom 1 the map does not pan.
        [Fact]
        public void G26_TheMapDoesNotPanUnzoomed()
        {
            ToMatch();
            Do("key M", "down Mouse0", "mouse 5 2 10", "up Mouse0", "step 20");
            Assert.Equal(Vector3.zero, Map.transform.GetChild(0).GetChild(0).localPosition);
        }

        // G29: holding Q shows the standings: the goal, one cell a team, its players' kills and deaths.
        [Fact]
        public void G29_HoldingQShowsTheStandings()
        {
            ToMatchWithBob();
            Do("server kill 1 0", "step 5", "down Q", "step 2");
            Assert.True(Shows("GET 10 KILLS"));
            Assert.True(Shows("KILLS: 1               DEATHS: 0"));
            Do("up Q", "step 2");
            Assert.False(Shows("GET 10 KILLS"));
        }

        // G30: players alive, kills, spectator text and the connection-problem overlay.
        [Fact]
        public void G30_TheHudFollowsTheMatch()
        {
            ToMatchWithBob("0");
            Do("server addplayer Cid", "step 5");
            Assert.True(Shows("3 ALIVE"));
            Do("server kill 2 0", "step 5");
            Assert.True(Shows("2 ALIVE"));
            Assert.True(Shows("TOTAL KILLS: 1"));
            Do("server spectate 1", "step 5");
            Assert.True(Shows("SPECTATING PLAYER: BOB"));
            Do("server keepalive 100", "wait 1.5");
            Assert.True(Shows("CONNECTION PROBLEM"));
            Do("server keepalive 0.5", "wait 1");
            Assert.False(Shows("CONNECTION PROBLEM"));
        }

        // G30: the key prompt at a car and in its seat.
        [Fact]
        public void G30_TheKeyPromptNamesTheInteractKey()
        {
            Do("server spawn 100 112 0", "server car 0 2 100.2 111 3 -90");
            ToMatch();
            Do("server chunk enter 0", "step 30", "mouse 0 -2 5");
            Assert.True(Shows("PRESS [ F ] TO ENTER VEHICLE"));
            Do("key F", "step 5");
            Assert.True(Shows("PRESS [ F ] TO GET OUT"));
        }

        // G30: the held gun's magazine, spare ammo and fire mode.
        [Fact]
        public void G30_TheHudShowsTheHeldGunsAmmoAndFireMode()
        {
            ToMatch();
            Do("server loot 8 30 0 110.5 1", "server loot 1 1 0.3 110.5 1", "mouse 0 -5 12", "step 30", "key F", "step 5", "key F", "step 5");
            Assert.True(Shows("SINGLE"));
            Assert.True(Shows("30"));
            Assert.True(Shows("|"));
        }

        // G30: the progress bar shows while a bandage heals.
        [Fact]
        public void G30_TheProgressBarShowsWhileHealing()
        {
            ToMatch();
            Do("server loot 4 1 0 110.5 1", "mouse 0 -5 12", "step 30", "key F", "step 5", "server damage 0 60", "step 2", "key Tab", "step 2");
            Run("rightclick Item BANDAGE");
            Do("step 10");
            Assert.True(Shows("HEALING"));
        }

        private static void ToBrawl()
        {
            Do("key Escape", "step 120", "click StartButton", "step 2", "click Brawl", "step 300");
        }

        // G31: a brawl from the menu's brawl button: solo walls, lives and kills to win; the win shows the
        // scoreboard and the battle camera, then the podium with the winners, then the menu.
        [Fact]
        public void G31_ABrawlEndsOnThePodium()
        {
            ToBrawl();
            Assert.Equal(BrawlScene.Index, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Commands.FindActive("SoloWalls") != null);
            Assert.True(Shows("Lives Left: 3"));
            Do("server addplayer Bob", "step 5", "server kill 0 1", "step 5");
            Assert.True(Shows("Lives Left: 2"));
            Do("server respawn 0", "server kill 1 0", "step 5", "server state ended 0", "step 5");
            Do("wait 11");
            Assert.True(Shows("GET 20 KILLS"));
            Assert.True(Commands.FindActive("BattleCameraView") != null);
            Do("wait 5");
            // R12: the winner's name over Place1, seen through the battle camera (the podium copies' own cameras are off).
            Assert.True(Shows("PLAYER"));
            Assert.Equal(Commands.FindActive("PodiumView").transform.position, Commands.FindActive("BattleCameraView").transform.position);
            Do("wait 6");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
