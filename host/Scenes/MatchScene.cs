// Host match scenes (battle royale, brawl), built in code with the game's own components, wired as the editor wires them.
using Landfall.Network;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Roots, in activation order: Managed (the managed update handlers), HaxInput, EventSystem,
    // World (ground with its top at 110 above the sea line, light, day cycle, stream tweaker, particle
    // player, pickup manager, loot spawn markers), Markers (MarkerHandler), Network (PhotonServerHandler). Templates: "Player" (whose
    // m_inventoryPrefab is "MatchHUD", the in-match UI the local player spawns), "TheRing", "Plane".
    // HUD object names the host's commands can use: MatchHUD, InventoryScreen, ItemList,
    // NearbyList, CountdownText, PlayersAliveText, SpectatorText, KillFeedText, KillBanner,
    // EndGame/PlacementText, ChatInput, ProgressBar, DownedText, Map, ConnectionProblem, AmmoText,
    // KeyPromptText, Compass, Scoreboard.
    public static class MatchScene
    {
        public const int Index = 1;
        public const string Name = "BattleRoyale";

        public const float GroundTop = 110f;

        // Where the stand-in server spawns the players on this ground (the host sets it as the server starts).
        public static readonly Vector3 SpawnPoint = new Vector3(0f, GroundTop + 2f, 0f);

        // The downed banner's place below the screen's bottom edge (the HUD is 1080 high).

        public static void Build()
        {
            BuildCommon(false);
        }

        public static void BuildCommon(bool brawl)
        {
            SceneKit.Begin();
            SceneKit.PlayRoots();
            BuildWorld(brawl);
            BuildStreaming();
            BuildMarkers();

            GameObject player = PlayerPrefab.Build();
            SceneKit.Set(player.GetComponent<Player>(), "m_inventoryPrefab", BuildHUD());
            GameObject network = SceneKit.Root("Network");
            PhotonServerHandler handler = network.AddComponent<PhotonServerHandler>();
            SceneKit.Set(handler, "m_PlayerObject", player);
            SceneKit.Set(handler, "m_TheRing", RingTemplate());
            SceneKit.Set(handler, "m_Plane", PlaneTemplate());
            SceneKit.Set(handler, "m_enemyMaterial", SceneKit.Material("Enemy"));
            if (brawl)
            {
                BrawlScene.BuildExtras();
            }
            SceneKit.ActivateRoots();
        }

        private static void BuildWorld(bool brawl)
        {
            GameObject world = SceneKit.Root("World");
            // The ground's top (y 110) lies above the sea line (y 109), as the game's maps do: below it the camera is
            // under water and seats eject their occupants.
            GameObject ground = SceneKit.Child("Ground", world.transform, new Vector3(0f, GroundTop - 0.5f, 0f));
            ground.layer = PrefabKit.Layer("Terrain", 12);
            PrefabKit.Box(ground, new Vector3(4000f, 1f, 4000f));
            PrefabKit.Mesh(SceneKit.Child("GroundModel", ground.transform), "Ground");
            // The sea floor (top at y 0), where what the stand-in server lays at its own heights (its start loot lies at
            // y 0.5) comes to rest instead of falling forever.
            GameObject seabed = SceneKit.Child("Seabed", world.transform, new Vector3(0f, -0.5f, 0f));
            seabed.layer = ground.layer;
            PrefabKit.Box(seabed, new Vector3(4000f, 1f, 4000f));

            GameObject sun = SceneKit.Child("Sun", world.transform, new Vector3(0f, 100f, 0f));
            Light light = sun.AddComponent<Light>();
            DayAndNightCycle cycle = world.AddComponent<DayAndNightCycle>();
            cycle.light = light;
            cycle.sunX = sun.transform;
            cycle.sunY = sun.transform;
            cycle.lightCurve = SceneKit.Curve(0f, 0f, 0.5f, 1f, 1f, 0f);
            cycle.exposureCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            cycle.saturationCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            cycle.sunXCurve = SceneKit.Curve(0f, 0f, 1f, 360f);
            cycle.sunYCurve = SceneKit.Curve(0f, 0f, 1f, 360f);
            cycle.defaultUI = ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();
            cycle.ignoreRandom = true;
            cycle.core = world.AddComponent<DeepSky.Haze.DS_HazeCore>();
            world.AddComponent<SkydivingStreamTweaker>();
            SceneKit.PickupsAndEffects(world);

            GameObject loot = SceneKit.Child("LootSpawns", world.transform);
            for (int i = 0; i < 4; i++)
            {
                SceneKit.Child("LootSpawn" + i, loot.transform, new Vector3(5f * i - 7.5f, GroundTop + 0.5f, 10f)).AddComponent<SpawnPointTAG>();
            }
            PrefabKit.Fill(world);
        }

        // World Streamer: the world's chunk scenes stream in around the local player, who is held
        // (Player.LockPlayer: torso kinematic, no gravity) until the loading screen's onDone
        // (an editor-set listener) calls LoadingScreenDisabler, which lets the body fall again.
        private static void BuildStreaming()
        {
            GameObject root = SceneKit.Root("Streaming");
            SceneCollection collection = root.AddComponent<SceneCollection>();
            collection.names = new System.Collections.Generic.List<string> { "Chunk_0_0_0.unity", "Chunk_1_0_0.unity", "Chunk_0_0_1.unity", "Chunk_1_0_1.unity" };
            Streamer streamer = SceneKit.Child("Streamer", root.transform).AddComponent<Streamer>();
            streamer.sceneCollection = collection;
            streamer.sceneLoadWaitFrames = 10;
            root.AddComponent<AssignAllStreamers>().m_streamers = new System.Collections.Generic.List<Streamer> { streamer };
            GameObject loading = SceneKit.Child("LoadingScreen", root.transform);
            UILoadingStreamer screen = loading.AddComponent<UILoadingStreamer>();
            screen.streamers = new[] { streamer };
            screen.onDone.AddListener(loading.AddComponent<LoadingScreenDisabler>().DisableLoadingScreen);
            PrefabKit.Fill(root);
        }

        // Team markers (E places one where the camera looks, MarkerRaycaster): one per teammate, each a
        // marker object whose first child is the model (renderer and MarkerVisuals). They start active, as MarkerHandler.Awake reads their renderers; the
        // handler's SyncObjects hides the unused ones.
        private static void BuildMarkers()
        {
            GameObject root = SceneKit.Root("Markers");
            MarkerHandler handler = root.AddComponent<MarkerHandler>();
            root.AddComponent<MarkerRaycaster>().mask = PrefabKit.WorldMask;
            handler.markers = new Marker[4];
            for (int i = 0; i < handler.markers.Length; i++)
            {
                GameObject marker = SceneKit.Child("Marker" + i, root.transform);
                GameObject model = SceneKit.Child("MarkerModel", marker.transform);
                PrefabKit.Mesh(model, "Marker" + i);
                model.AddComponent<MarkerVisuals>();
                handler.markers[i] = new Marker();
                handler.markers[i].markerObject = marker.transform;
            }
        }

        // The ring: white (next circle) and blue (current circle) transforms, the pillar walls
        // (RingEffect clones its pillarBase child) and the hot-spot holder.
        private static GameObject RingTemplate()
        {
            GameObject ring = new GameObject("TheRing");
            ring.transform.SetParent(SceneKit.Templates, false);
            GameObject white = SceneKit.Child("White", ring.transform);
            GameObject blue = SceneKit.Child("Blue", ring.transform);
            PrefabKit.Mesh(white, "White Ring");
            PrefabKit.Mesh(blue, "Blue Ring");
            // The pillars stand on the blue circle's edge (half its size out), facing its centre; each follows its edge
            // point while the circle closes, then stays where the ring stopped (freed to the ring's root).
            GameObject effects = SceneKit.Child("RingEffect", blue.transform);
            GameObject pillarBase = SceneKit.Child("RingPillar", effects.transform);
            RingPillar pillar = pillarBase.AddComponent<RingPillar>();
            GameObject edge = SceneKit.Child("Edge", pillarBase.transform, new Vector3(0f, 0f, 0.5f));
            GameObject column = SceneKit.Child("Pillar", pillarBase.transform, new Vector3(0f, 0f, 0.5f));
            column.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            column.AddComponent<FollowTransform>().target = edge.transform;
            PrefabKit.Mesh(column, "Pillar");
            column.AddComponent<Raycast>();
            SceneKit.Child("Ground", column.transform).AddComponent<GroundMover>();
            pillar.pillar = column.transform;
            pillar.pillarParent = ring.transform;
            pillar.anims = SceneKit.Child("Anims", column.transform);
            GameObject lava = SceneKit.Inactive(SceneKit.Child("Lava", ring.transform));
            RingEffect ringEffect = effects.AddComponent<RingEffect>();
            ringEffect.pillarBase = pillarBase;
            ringEffect.lava = lava;
            TheRing theRing = ring.AddComponent<TheRing>();
            theRing.white = white.transform;
            theRing.blue = blue.transform;
            theRing.ringSizes = new float[0];
            theRing.ringSpeeds = new float[0];
            // Seconds between rings, per ring (sizes and speeds come from the server's world state).
            theRing.ringTimes = new float[] { 60f, 45f, 40f, 35f, 30f, 20f };
            theRing.ringCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            theRing.ringHotSpots = SceneKit.Child("HotSpots", ring.transform).transform;
            PrefabKit.Fill(ring);
            return ring;
        }

        // The plane: Dropper with the seat the players ride in before they jump.
        private static GameObject PlaneTemplate()
        {
            GameObject plane = new GameObject("Plane");
            plane.transform.SetParent(SceneKit.Templates, false);
            PrefabKit.Mesh(SceneKit.Child("Model", plane.transform), "Plane");
            plane.AddComponent<DropperBaseTag>();
            Dropper dropper = plane.AddComponent<Dropper>();
            dropper.PlayerSeat = SceneKit.Child("PlayerSeat", plane.transform, new Vector3(0f, -1f, 0f)).transform;
            PrefabKit.Fill(plane);
            return plane;
        }

        // The in-match UI the local player instantiates (Player.m_inventoryPrefab).
        private static GameObject BuildHUD()
        {
            GameObject hud = SceneKit.Template("MatchHUD");
            hud.AddComponent<Canvas>();
            hud.AddComponent<CanvasScaler>();
            hud.AddComponent<InterfaceSoundHandler>();
            Transform t = hud.transform;

            GameObject inGame = SceneKit.UI("InGameHUD", t);
            TextMeshProUGUI countdown = SceneKit.Label("CountdownText", inGame.transform, "WAITING FOR PLAYERS");
            TextMeshProUGUI alive = SceneKit.Label("PlayersAliveText", inGame.transform, string.Empty);
            TextMeshProUGUI spectator = SceneKit.Label("SpectatorText", inGame.transform, string.Empty);
            TextMeshProUGUI ringText = SceneKit.Label("RingProgressText", inGame.transform, string.Empty);
            ringText.gameObject.AddComponent<RingCounter>().text = ringText;
            TextMeshProUGUI kills = SceneKit.Label("KillsText", inGame.transform, "TOTAL KILLS: 0");
            TextMeshProUGUI prompt = SceneKit.Label("PromptText", inGame.transform, string.Empty);
            TextMeshProUGUI lives = SceneKit.Label("LivesLeftText", inGame.transform, string.Empty);
            TextMeshProUGUI teamKills = SceneKit.Label("TeamKillsText", inGame.transform, string.Empty);
            GameObject brawlUI = SceneKit.UI("BrawlUI", inGame.transform);
            GameObject dot = SceneKit.Image("Dot", inGame.transform, new Vector2(4f, 4f)).gameObject;
            GameObject connection = SceneKit.Inactive(SceneKit.Label("ConnectionProblem", inGame.transform, "CONNECTION PROBLEM").gameObject);
            TextMeshProUGUI feed = SceneKit.Label("KillFeedText", inGame.transform, string.Empty);
            feed.gameObject.AddComponent<KillFeedUI>();

            GameObject killBanner = HudKit.KillBanner(inGame.transform);

            GameObject endGame = SceneKit.Inactive(SceneKit.UI("EndGame", inGame.transform));
            SceneKit.Label("PlacementText", endGame.transform, string.Empty);

            GameObject weapons = SceneKit.UI("Weapons", inGame.transform);
            GameObject uiWeapon = SceneKit.Template("UIWeapon");
            SceneKit.Image("WeaponIcon", uiWeapon.transform, new Vector2(64f, 32f));
            uiWeapon.AddComponent<UIWeapon>();

            GameObject ammo = SceneKit.UI("Ammo", inGame.transform);
            TextMeshProUGUI[] ammoTexts = new TextMeshProUGUI[13];
            string[] ammoNames = { "AmmoText", "AmmoSeparator", "MoreAmmoText", "FireModeText", "Weapon01AmmoText", "Weapon01AmmoSeparator", "Weapon01MoreAmmoText", "Weapon02AmmoText", "Weapon02AmmoSeparator", "Weapon02MoreAmmoText" };
            for (int i = 0; i < ammoNames.Length; i++)
            {
                ammoTexts[i] = SceneKit.Label(ammoNames[i], ammo.transform, string.Empty);
            }

            GameUIHandler ui = hud.AddComponent<GameUIHandler>();
            SceneKit.Set(ui, "m_CountdownObject", countdown.gameObject);
            SceneKit.Set(ui, "m_PlayersAliveObject", alive.gameObject);
            SceneKit.Set(ui, "m_EndGameObject", endGame);
            SceneKit.Set(ui, "m_KillObject", killBanner);
            SceneKit.Set(ui, "m_Dot", dot);
            SceneKit.Set(ui, "m_Weapons", weapons);
            SceneKit.Set(ui, "m_UIWeapon", uiWeapon);
            SceneKit.Set(ui, "m_ConnectionProblemObject", connection);
            SceneKit.Set(ui, "m_SpectatorTextObject", spectator.gameObject);
            SceneKit.Set(ui, "m_RingProgressTextObject", ringText.gameObject);
            SceneKit.Set(ui, "m_BrawlUIObject", brawlUI);
            SceneKit.Set(ui, "m_InGameHUD", inGame);
            SceneKit.Set(ui, "m_KillsText", kills);
            SceneKit.Set(ui, "m_AmmoText", ammoTexts[0]);
            SceneKit.Set(ui, "m_AmmoSeparator", ammoTexts[1]);
            SceneKit.Set(ui, "m_MoreAmmoText", ammoTexts[2]);
            SceneKit.Set(ui, "m_FireModeText", ammoTexts[3]);
            SceneKit.Set(ui, "m_Weapon01AmmoText", ammoTexts[4]);
            SceneKit.Set(ui, "m_Weapon01AmmoSeparator", ammoTexts[5]);
            SceneKit.Set(ui, "m_Weapon01MoreAmmoText", ammoTexts[6]);
            SceneKit.Set(ui, "m_Weapon02AmmoText", ammoTexts[7]);
            SceneKit.Set(ui, "m_Weapon02AmmoSeparator", ammoTexts[8]);
            SceneKit.Set(ui, "m_Weapon02MoreAmmoText", ammoTexts[9]);
            SceneKit.Set(ui, "m_PromptText", prompt);
            SceneKit.Set(ui, "m_LivesLeftText", lives);
            SceneKit.Set(ui, "m_TeamKillsText", teamKills);

            // The interaction prompt ("PRESS [ F ] TO ...") under the crosshair.
            inGame.AddComponent<KeyPrompts>().text = SceneKit.Label("KeyPromptText", inGame.transform, string.Empty);

            HudKit.ProgressBar(inGame.transform);

            HudKit.DownedText(inGame.transform);

            HudKit.Chat(inGame.transform);

            // The map (M key): MapHandler shows or hides its first child "MapImages", which MapControl
            // zooms (scroll wheel) while panning its first child "MapMove" (left-button drag); MapMove
            // holds the picture, the ring circles and the team's player and marker dots (world x, z
            // times mapScale).
            GameObject map = SceneKit.UI("Map", t);
            GameObject mapImages = SceneKit.Inactive(SceneKit.UI("MapImages", map.transform));
            Transform mapMove = SceneKit.UI("MapMove", mapImages.transform).transform;
            SceneKit.Image("MapPicture", mapMove, new Vector2(1000f, 1000f));
            MapHandler mapHandler = map.AddComponent<MapHandler>();
            mapHandler.mapScale = 0.25f;
            mapHandler.whiteTrans = SceneKit.UI("WhiteCircle", mapMove).transform;
            mapHandler.blueTrans = SceneKit.UI("BlueCircle", mapMove).transform;
            mapHandler.whiteImage = SceneKit.Image("WhiteImage", mapHandler.whiteTrans, new Vector2(0.25f, 0.25f));
            mapHandler.blueImage = SceneKit.Image("BlueImage", mapHandler.blueTrans, new Vector2(0.25f, 0.25f));
            FollowScale outline = SceneKit.UI("WhiteOutline", mapHandler.whiteTrans).AddComponent<FollowScale>();
            outline.target = mapHandler.whiteTrans;
            mapHandler.followScale = outline;
            mapHandler.playerBalls = new Transform[4];
            mapHandler.markerBalls = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                mapHandler.playerBalls[i] = SceneKit.Image("PlayerBall" + i, mapMove, new Vector2(8f, 8f)).transform;
                mapHandler.markerBalls[i] = SceneKit.Inactive(SceneKit.Image("MarkerBall" + i, mapMove, new Vector2(8f, 8f)).gameObject).transform;
            }
            MapControl mapControl = map.AddComponent<MapControl>();
            mapControl.xScale = 100f;
            mapControl.yScale = 100f;

            // The compass: the heading bar slides 800 units a turn with the camera's heading; of its
            // ticks (one every quarter turn) the one nearest the heading text grows. One pip per
            // teammate's marker.
            GameObject compass = SceneKit.UI("Compass", inGame.transform);
            AngleBarHandler angleBar = compass.AddComponent<AngleBarHandler>();
            angleBar.angleObject = SceneKit.UI("CompassBar", compass.transform).transform;
            for (int i = 0; i < 5; i++)
            {
                SceneKit.UI("Tick" + i, angleBar.angleObject, new Vector2(4f, 16f)).AddComponent<PhysicsScaler>().targetScale = 1f;
                angleBar.angleObject.GetChild(i).localPosition = new Vector3(-200f * i, 0f, 0f);
            }
            angleBar.angleText = SceneKit.Label("HeadingText", compass.transform, string.Empty);
            angleBar.markers = new Marker[0];
            angleBar.markerObjects = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                angleBar.markerObjects[i] = SceneKit.Inactive(SceneKit.Image("MarkerPip" + i, compass.transform, new Vector2(8f, 8f)).gameObject).transform;
            }

            BuildScoreboard(t);
            BuildEscapeMenu(t);

            GameObject screen = SceneKit.UI("InventoryScreen", t);
            InventoryUI inventory = HudKit.Inventory(hud, screen, SceneKit.UI("ItemList", screen.transform).transform, "UIItem");
            inventory.lockedOutScreenPrefab = LockedOutTemplate();
            PrefabKit.Fill(hud);
            return hud;
        }

        // The escape menu: Escape opens its panel (InGameMenuTransitions through MenuTransitions and MenuState);
        // QuitButton leaves the match (disconnects), BACK or Escape again closes it.
        private static void BuildEscapeMenu(Transform hud)
        {
            GameObject menu = SceneKit.UI("EscapeMenu", hud);
            menu.AddComponent<MenuState>();
            MenuTransitions transitions = menu.AddComponent<MenuTransitions>();
            menu.AddComponent<InGameMenuTransitions>();
            GameObject escape = SceneKit.Inactive(SceneKit.UI("EscapePanel", menu.transform));
            menu.AddComponent<TransitionEscape>().obj = escape;
            SceneKit.Label("EscapeTitle", escape.transform, "LEAVE MATCH?");
            QuitButton quit = escape.AddComponent<QuitButton>();
            SceneKit.OnClick(SceneKit.Button("QuitButton", escape.transform, "LEAVE MATCH"), quit, "GoToMenuScene");
            SceneKit.OnClick(SceneKit.Button("EscapeBackButton", escape.transform, "BACK"), transitions, "GoToMain");
        }

        // The scoreboard (held Q, or shown at a brawl's end; outside the in-game HUD, which the end
        // hides): the goal text and a vertical grid of team cells, each listing its player cells.
        private static void BuildScoreboard(Transform hud)
        {
            GameObject root = SceneKit.UI("Scoreboard", hud);
            GameObject board = SceneKit.UI("ScoreboardPanel", root.transform);
            TextMeshProUGUI goal = SceneKit.Label("GoalText", board.transform, string.Empty);
            GameObject grid = SceneKit.UI("TeamGrid", board.transform);
            grid.AddComponent<VerticalLayoutGroup>();

            GameObject playerCell = SceneKit.Template("PlayerCell");
            playerCell.AddComponent<Image>();
            PlayerStandingScoreboardHandler playerStanding = playerCell.AddComponent<PlayerStandingScoreboardHandler>();
            SceneKit.Set(playerStanding, "m_PlayerNameText", SceneKit.Label("PlayerName", playerCell.transform, string.Empty));
            SceneKit.Set(playerStanding, "m_PlayerStatsText", SceneKit.Label("PlayerStats", playerCell.transform, string.Empty));

            GameObject teamCell = SceneKit.Template("TeamCell");
            teamCell.AddComponent<Image>();
            TeamStandingScoreboardUIHandler teamStanding = teamCell.AddComponent<TeamStandingScoreboardUIHandler>();
            SceneKit.Set(teamStanding, "m_TeamNameText", SceneKit.Label("TeamName", teamCell.transform, string.Empty));
            SceneKit.Set(teamStanding, "m_KillsPerTeamText", SceneKit.Label("TeamKills", teamCell.transform, string.Empty));
            SceneKit.Set(teamStanding, "m_PlayerCell", playerCell);

            ScoreboardUIHandler scoreboard = root.AddComponent<ScoreboardUIHandler>();
            SceneKit.Set(scoreboard, "m_ScoreBoardObject", board);
            SceneKit.Set(scoreboard, "m_TeamBoxCell", teamCell);
            SceneKit.Set(scoreboard, "m_BoxGridObject", grid.transform);
            SceneKit.Set(scoreboard, "m_GoalText", goal);
            SceneKit.Set(scoreboard, "m_EnemyColor", new Color(0.6f, 0.1f, 0.1f, 0.8f));
            SceneKit.Set(scoreboard, "m_FriendlyColor", new Color(0.1f, 0.5f, 0.1f, 0.8f));
            PrefabKit.Fill(playerCell);
            PrefabKit.Fill(teamCell);
        }

        // The doors that close over the screen at the end (win, death, locked out, brawl defeat):
        // two door panels that grow to half the screen each, then the inactive "Texts" child with the
        // left and right words, shown once the doors are shut. Time slows down first (curve).
        internal static GameObject LockedOutTemplate()
        {
            GameObject screen = SceneKit.Template("LockedOutScreen");
            screen.AddComponent<Canvas>();
            screen.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
            for (int i = 0; i < 2; i++)
            {
                GameObject door = SceneKit.UI(i == 0 ? "LeftDoor" : "RightDoor", screen.transform, new Vector2(0f, 1080f));
                door.AddComponent<Image>();
                PhysicsLerpToLocalScale lerp = door.AddComponent<PhysicsLerpToLocalScale>();
                lerp.targetScale = new Vector2(0f, 1080f);
                lerp.unscaled = true;
                lerp.enabled = false;
            }
            GameObject texts = SceneKit.Inactive(SceneKit.UI("Texts", screen.transform));
            UILockedOutScreen locked = screen.AddComponent<UILockedOutScreen>();
            locked.curve = SceneKit.Curve(0f, 1f, 1f, 0.2f);
            SceneKit.Set(locked, "m_textLeft", SceneKit.Label("TextLeft", texts.transform, string.Empty));
            SceneKit.Set(locked, "m_textRight", SceneKit.Label("TextRight", texts.transform, string.Empty));
            SceneKit.Set(locked, "m_winTextColor", new Color(1f, 0.85f, 0.2f, 1f));
            SceneKit.Set(locked, "m_textsWin", Words("YOU", "WON"));
            SceneKit.Set(locked, "m_textsDeath", Words("YOU", "DIED"));
            SceneKit.Set(locked, "m_textsLockedOut", Words("LOCKED", "OUT"));
            SceneKit.Set(locked, "m_textsBrawlDefeat", Words("TEAM", "DEFEATED"));
            PrefabKit.Fill(screen);
            return screen;
        }

        private static UILockedOutScreen.TextInfo[] Words(string left, string right)
        {
            UILockedOutScreen.TextInfo info = new UILockedOutScreen.TextInfo();
            info.m_textLeft = left;
            info.m_textRight = right;
            return new[] { info };
        }
    }

    // The brawl map: the match scene plus team/solo walls, the podium, the battle camera and the
    // team spawn houses. Its name is the first (only) entry of the BrawlSceneDatabase.
    public static class BrawlScene
    {
        public const int Index = 2;
        public const string Name = "BrawlArena";

        public static void Build()
        {
            MatchScene.BuildCommon(true);
        }

        // Called by MatchScene.BuildCommon after the Network root exists (the podium finds the
        // server handler in Awake).
        public static void BuildExtras()
        {
            GameObject brawl = SceneKit.Root("Brawl");
            // On the match ground, as everything of the arena stands.
            brawl.transform.position = new Vector3(0f, MatchScene.GroundTop, 0f);
            GameObject walls = SceneKit.Child("BrawlWalls", brawl.transform);
            TeamSoloSelectorBrawl selector = walls.AddComponent<TeamSoloSelectorBrawl>();
            SceneKit.Set(selector, "m_TeamWalls", SceneKit.Child("TeamWalls", walls.transform));
            SceneKit.Set(selector, "m_SoloWalls", SceneKit.Child("SoloWalls", walls.transform));

            GameObject podium = SceneKit.Child("Podium", brawl.transform, new Vector3(0f, 0f, 50f));
            for (int i = 0; i < 3; i++)
            {
                GameObject place = SceneKit.Child("Place" + (i + 1), podium.transform, new Vector3(2f * i - 2f, 1f, 0f));
                SceneKit.Child("PlaceName", place.transform, new Vector3(0f, 2f, 0f)).AddComponent<TextMeshPro>();
            }
            podium.AddComponent<ScorePodiumHandler>();

            GameObject battleCamera = SceneKit.Child("BattleCamera", brawl.transform, new Vector3(0f, 20f, -30f));
            GameObject cameraObject = SceneKit.Child("BattleCameraView", battleCamera.transform);
            cameraObject.AddComponent<Camera>();
            BattleCameraTAG tag = battleCamera.AddComponent<BattleCameraTAG>();
            SceneKit.Set(tag, "m_PodiumPosition", SceneKit.Child("PodiumView", brawl.transform, new Vector3(0f, 2f, 44f)).transform);

            for (int team = 0; team < 4; team++)
            {
                GameObject house = SceneKit.Child("SpawnHouse" + team, brawl.transform, new Vector3(40f * (team % 2) - 20f, 0f, 40f * (team / 2) - 20f));
                SceneKit.Set(house.AddComponent<BrawlSpawnHouseTag>(), "m_TeamID", team);
                house.AddComponent<CodeAnimationTABG>();
                house.AddComponent<MapDoorTAG>();
            }
            PrefabKit.Fill(brawl);
        }
    }
}
