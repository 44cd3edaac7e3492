// Host scene 0 (the main menu), built in code with the game's own components, wired as the editor wires them.
using System.Collections.Generic;
using Landfall.Network;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    // Roots, in activation order: GlobalCanvas (GlobalCanvasSingleton + UIMessageBox, kept across
    // loads), SteamManager and CursorManager (kept across loads), EventSystem, Menu (MenuCamSequence: camera, logo,
    // the local character, the party, the network connector, the menu canvas, the lockout doors).
    // Templates (prefabs) sit under the inactive "Templates" root.
    public static class MenuScene
    {
        public const int Index = 0;
        public const string Name = "MainMenu";

        // The scene GoToScene's "OfflineButton" loads (goOffline leaves the party first); read at
        // each click, so a test may point it elsewhere after the start.
        public static string OfflineSceneName = "Playground";

        // Colour buttons in the colour menu; the gear database needs at least this many materials.
        public const int ColorCount = 6;

        private sealed class Character
        {
            public GameObject Root;
            public Transform Armature;
            public Transform Hip;
            public Transform Torso;
            public Transform Head;
            public Transform FootLeft;
            public Transform FootRight;
            public CharacterGearHandler Gear;
            public GameObject ReadyBall;
        }

        public static void Build()
        {
            SceneKit.Begin();
            GameObject global = BuildGlobalCanvas();
            SceneKit.Root("SteamManager").AddComponent<SteamManager>();
            SceneKit.Root("CursorManager").AddComponent<CursorManager>();
            SceneKit.Root("EventSystem").AddComponent<EventSystem>();

            GameObject menu = SceneKit.Root("Menu");
            menu.AddComponent<MenuClock>();
            MenuCamSequence camSequence = menu.AddComponent<MenuCamSequence>();
            camSequence.perlinCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            camSequence.glowCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            camSequence.rumbleCurve = SceneKit.Curve(0f, 0f, 1f, 1f, 2f, 0f);
            // Time scale rises from 0 to 1 over the two seconds after the intro's first two seconds.
            camSequence.slowDownCurve = SceneKit.Curve(0f, 0f, 0.1f, 1f);

            BuildCamera(menu.transform, camSequence);

            camSequence.logo = SceneKit.Renderer("Logo", menu.transform, new Vector3(0f, 3f, 3f));
            GameObject logoAnimation = SceneKit.Inactive(SceneKit.Child("LogoAnimation", camSequence.logo.transform));
            CodeAnimationTABG logoAnim = logoAnimation.AddComponent<CodeAnimationTABG>();
            logoAnim.playOnEnable = true;
            camSequence.background = SceneKit.Renderer("Background", menu.transform, new Vector3(0f, 0f, 10f));

            Character local = BuildCharacter("MenuCharacter", menu.transform, Vector3.zero, 0);
            camSequence.distanceTarget = local.Torso;
            HasControl control = local.Root.AddComponent<HasControl>();
            control.hasControl = false;
            control.objectsToRemove = new GameObject[0];
            InputHandler input = local.Root.AddComponent<InputHandler>();
            local.Root.AddComponent<RigidbodyHolder>();
            MenuSequence sequence = local.Root.AddComponent<MenuSequence>();
            sequence.inputHandler = input;
            sequence.eventID = 0;

            PlayerVisibility visibility = BuildParty(menu.transform, local);
            GameObject network = SceneKit.Child("Network", menu.transform);
            PhotonServerConnector connector = network.AddComponent<PhotonServerConnector>();

            List<OptionsButton> rows = BuildMenuCanvas(menu.transform, camSequence, connector, local, visibility);
            BuildDoors(menu.transform, camSequence);

            // What the deserializer gives every serialized field left unset (empty events, arrays...).
            PrefabKit.Fill(global);
            PrefabKit.Fill(menu);
            PrefabKit.Fill(SceneKit.Templates.gameObject);
            SceneKit.ActivateRoots();

            // What the rows' Start does (OptionsButton.Init is guarded against running twice), done
            // now so the controls it clones exist and get names the host's commands can find.
            foreach (OptionsButton row in rows)
            {
                if (row != null && row.gameObject.activeInHierarchy)
                {
                    row.Init();
                    NameRowControls(row);
                }
            }
        }

        private static GameObject BuildGlobalCanvas()
        {
            GameObject global = SceneKit.UIRoot("GlobalCanvas");
            global.AddComponent<Canvas>();
            GameObject box = SceneKit.UI("MessageBox", global.transform, new Vector2(600f, 300f));
            CanvasGroup group = box.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
            box.AddComponent<Image>();
            TextMeshProUGUI text = SceneKit.Label("MessageText", box.transform, string.Empty);
            Button ok = SceneKit.Button("MessageOKButton", box.transform, "OK");
            UIMessageBox messageBox = box.AddComponent<UIMessageBox>();
            SceneKit.Set(messageBox, "m_textBox", text);
            SceneKit.Set(messageBox, "m_Button", ok);
            global.AddComponent<GlobalCanvasSingleton>();
            return global;
        }

        private static void BuildCamera(Transform menu, MenuCamSequence camSequence)
        {
            GameObject cameraObject = SceneKit.Child("Main Camera", menu, new Vector3(0f, 1.5f, -4f));
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioListener>();
            PostProcessingProfile profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
            profile.name = "Menu Profile";
            PostProcessingBehaviour post = cameraObject.AddComponent<PostProcessingBehaviour>();
            post.profile = profile;
            MenuPostProcessing menuPost = cameraObject.AddComponent<MenuPostProcessing>();
            menuPost.profile = profile;
            Rumble rumble = cameraObject.AddComponent<Rumble>();
            rumble.x = true;
            rumble.y = true;
            camSequence.rumble = rumble;
        }

        // A stand-in body: an armature of marker bones (kinematic bodies, so it stands still), a
        // body mesh, a ready ball, and the gear handler that dresses it.
        private static Character BuildCharacter(string name, Transform parent, Vector3 position, int slot)
        {
            Character c = new Character();
            c.Root = SceneKit.Child(name, parent, position);
            SceneKit.Renderer("Body", c.Root.transform, new Vector3(0f, 1f, 0f));
            c.Armature = SceneKit.Child("Armature", c.Root.transform).transform;
            c.Hip = Bone<Hip>("Hip", c.Armature, new Vector3(0f, 1f, 0f), false);
            c.Torso = Bone<Torso>("Torso", c.Hip, new Vector3(0f, 0.4f, 0f), true);
            c.Head = Bone<Head>("Head", c.Torso, new Vector3(0f, 0.5f, 0f), true);
            Bone<HandLeft>("HandLeft", c.Torso, new Vector3(-0.6f, 0f, 0f), true);
            Bone<HandRight>("HandRight", c.Torso, new Vector3(0.6f, 0f, 0f), true);
            Transform kneeLeft = Bone<KneeLeft>("KneeLeft", c.Hip, new Vector3(-0.2f, -0.5f, 0f), true);
            Transform kneeRight = Bone<KneeRight>("KneeRight", c.Hip, new Vector3(0.2f, -0.5f, 0f), true);
            c.FootLeft = Bone<FootLeft>("FootLeft", kneeLeft, new Vector3(0f, -0.45f, 0f), true);
            c.FootRight = Bone<FootRight>("FootRight", kneeRight, new Vector3(0f, -0.45f, 0f), true);
            c.ReadyBall = SceneKit.Renderer("ReadyBall" + slot, c.Root.transform, new Vector3(0f, 2.4f, 0f)).gameObject;
            c.Gear = c.Root.AddComponent<CharacterGearHandler>();
            SceneKit.Set(c.Gear, "m_transformHead", c.Head);
            SceneKit.Set(c.Gear, "m_transformTorso", c.Torso);
            SceneKit.Set(c.Gear, "m_transformFootLeft", c.FootLeft);
            SceneKit.Set(c.Gear, "m_transformFootRight", c.FootRight);
            SceneKit.Set(c.Gear, "m_loadGearOnStart", false);
            return c;
        }

        private static Transform Bone<T>(string name, Transform parent, Vector3 localPosition, bool rigidbody) where T : Component
        {
            GameObject bone = SceneKit.Child(name, parent, localPosition);
            bone.AddComponent<T>();
            if (rigidbody)
            {
                Rigidbody body = bone.AddComponent<Rigidbody>();
                body.isKinematic = true;
                body.useGravity = false;
            }
            return bone.transform;
        }

        // Party slots 1-3 stand beside the local character (slot 0); PlayerVisibility shows them as
        // members join and dresses them in the members' gear.
        private static PlayerVisibility BuildParty(Transform menu, Character local)
        {
            GameObject party = SceneKit.Child("Party", menu);
            PlayerVisibility visibility = party.AddComponent<PlayerVisibility>();
            visibility.players = new Transform[4];
            visibility.playerBalls = new GameObject[4];
            visibility.playerNames = new TextMeshProUGUI[4];
            visibility.players[0] = local.Root.transform;
            visibility.playerBalls[0] = local.ReadyBall;
            float[] x = { 0f, -1.5f, 1.5f, 3f };
            for (int i = 1; i < 4; i++)
            {
                Character member = BuildCharacter("PartyMember" + i, party.transform, new Vector3(x[i], 0f, 1f), i);
                visibility.players[i] = member.Root.transform;
                visibility.playerBalls[i] = member.ReadyBall;
            }
            return visibility;
        }

        private static List<OptionsButton> BuildMenuCanvas(Transform menu, MenuCamSequence camSequence, PhotonServerConnector connector, Character local, PlayerVisibility visibility)
        {
            GameObject canvas = SceneKit.UI("MenuCanvas", menu);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<MenuState>();
            MenuTransitions transitions = canvas.AddComponent<MenuTransitions>();
            SceneKit.Set(transitions, "m_isMainMenu", true);
            ReloadScene reload = canvas.AddComponent<ReloadScene>();
            canvas.AddComponent<EnableUIAfterTime>();
            InputEvent skip = canvas.AddComponent<InputEvent>();
            skip.keyCode = KeyCode.Escape;
            skip.inputEvent = new UnityEvent();
            skip.inputEvent.AddListener(camSequence.SkipIntro);

            GameObject names = SceneKit.UI("PartyNames", canvas.transform);
            for (int i = 0; i < 4; i++)
            {
                visibility.playerNames[i] = SceneKit.Label("MemberName" + i, names.transform, string.Empty);
            }

            GameObject main = SceneKit.UI("MainPanel", canvas.transform);
            main.AddComponent<MouseOnEnable>();
            canvas.AddComponent<TransitionMain>().obj = main;
            BuildMainPanel(main.transform, transitions, connector, local);
            BuildCustomizing(main.transform, local);

            GameObject options = SceneKit.UI("OptionsPanel", canvas.transform);
            canvas.AddComponent<TransitionOptions>().obj = options;
            List<OptionsButton> rows = BuildOptionsPanel(options.transform, transitions);

            GameObject invite = SceneKit.Inactive(SceneKit.UI("InvitePanel", canvas.transform));
            canvas.AddComponent<TransitionInvite>().obj = invite;
            BuildInvitePanel(invite.transform, transitions);

            GameObject escape = SceneKit.UI("EscapePanel", canvas.transform);
            canvas.AddComponent<TransitionEscape>().obj = escape;
            QuitGame quit = escape.AddComponent<QuitGame>();
            SceneKit.Label("EscapeTitle", escape.transform, "QUIT GAME?");
            SceneKit.Button("QuitGameButton", escape.transform, "QUIT", quit.Quit);
            SceneKit.Button("ReloadButton", escape.transform, "RELOAD MENU", reload.Reload);
            SceneKit.Button("EscapeBackButton", escape.transform, "BACK", transitions.GoToMain);

            BuildNotifications(canvas.transform);
            return rows;
        }

        private static void BuildMainPanel(Transform main, MenuTransitions transitions, PhotonServerConnector connector, Character local)
        {
            Button start = SceneKit.Button("StartButton", main, "READY");
            Image readyImage = SceneKit.Image("ReadyImage", start.transform, new Vector2(40f, 40f));
            readyImage.enabled = false;
            SceneKit.UI("SearchAnimation", start.transform, new Vector2(40f, 40f)).AddComponent<CodeAnimationTABG>();

            SceneKit.Button("OptionsButton", main, "OPTIONS", transitions.GoToOptions);
            SceneKit.Button("InviteButton", main, "INVITE FRIENDS", transitions.GoToInvite);
            SceneKit.Button("EscapeMenuButton", main, "EXIT", () => transitions.ToggleState((int)MenuState.TABGMenuState.Escape));
            QuitGame quit = main.gameObject.AddComponent<QuitGame>();
            SceneKit.Button("QuitButton", main, "QUIT", quit.Quit);
            GoToScene offline = main.gameObject.AddComponent<GoToScene>();
            offline.goOffline = true;
            offline.sceneName = OfflineSceneName;
            SceneKit.Button("OfflineButton", main, "PLAY OFFLINE", () =>
            {
                offline.sceneName = OfflineSceneName;
                offline.GoToSceneByName();
            });

            Button leave = SceneKit.Button("LeaveGroupButton", main, "LEAVE GROUP");
            Button connect = SceneKit.Button("ConnectButton", main, "CONNECT");
            Button connectEurope = SceneKit.Button("ConnectEuropeButton", main, "CONNECT EU");
            Button connectLocal = SceneKit.Button("ConnectLocalButton", main, "CONNECT LOCAL");
            InputField ipField = SceneKit.InputField("IPAddressField", main, string.Empty);
            TMP_Dropdown region = SceneKit.Dropdown("RegionDropdown", main);
            TMP_Dropdown matchMode = SceneKit.Dropdown("MatchModeDropdown", main);
            TextMeshProUGUI lobbyText = SceneKit.Label("LobbyMembersText", main, string.Empty);
            TextMeshProUGUI regionText = SceneKit.Label("RegionStatusText", main, string.Empty);

            GameObject selector = SceneKit.Inactive(SceneKit.UI("GameModeSelector", main, new Vector2(600f, 200f)));
            SceneKit.Label("GameModeTitle", selector.transform, "CHOOSE GAME MODE");
            SceneKit.Button(GameMode.BattleRoyale.ToString(), selector.transform, "BATTLE ROYALE");
            SceneKit.Button(GameMode.Brawl.ToString(), selector.transform, "BRAWL");

            SceneKit.Set(connector, "m_ConnectButton", connect);
            SceneKit.Set(connector, "m_ConnectEuropeButton", connectEurope);
            SceneKit.Set(connector, "m_ConnectLocalButton", connectLocal);
            SceneKit.Set(connector, "m_StartButton", start);
            SceneKit.Set(connector, "m_LeaveGroupButton", leave);
            SceneKit.Set(connector, "m_RegionDropdown", region);
            SceneKit.Set(connector, "m_MatchModeDropdown", matchMode);
            SceneKit.Set(connector, "m_IPAddressField", ipField);
            SceneKit.Set(connector, "m_PlayersInLobbyText", lobbyText);
            SceneKit.Set(connector, "m_NumberOfPlayersOnRegionText", regionText);
            SceneKit.Set(connector, "m_LocalPlayerGear", local.Gear);
            SceneKit.Set(connector, "m_GameModeSelectorObject", selector);
        }

        // Clothing buttons float beside the character's body parts; each opens the colour menu for
        // its gear type (click a clothing button before the style and colour buttons).
        private static void BuildCustomizing(Transform main, Character local)
        {
            GameObject customize = SceneKit.UI("Customize", main);
            Transform rest = SceneKit.UI("ColorMenuRest", customize.transform).transform;

            GameObject menuObject = SceneKit.UI("ColorMenu", customize.transform, new Vector2(300f, 400f));
            ColorMenu colorMenu = menuObject.AddComponent<ColorMenu>();
            colorMenu.idePos = rest;
            SceneKit.Set(colorMenu, "m_gearHandler", local.Gear);
            SceneKit.Button("NextStyleButton", menuObject.transform, ">", colorMenu.NextStyle);
            SceneKit.Button("PreviousStyleButton", menuObject.transform, "<", colorMenu.PreviousStyle);
            SceneKit.Button("DefaultColorButton", menuObject.transform, "DEFAULT", colorMenu.SetDefaultColor);
            SceneKit.Button("RandomizeButton", menuObject.transform, "RANDOMIZE", colorMenu.RandomizeClothes);
            SceneKit.Button("ClearGearButton", menuObject.transform, "CLEAR", colorMenu.ClearGear);
            GameObject colors = SceneKit.UI("Colors", menuObject.transform);
            Color[] palette = { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta };
            for (int i = 0; i < ColorCount; i++)
            {
                Button color = SceneKit.Button("Color" + i, colors.transform, null);
                color.GetComponent<Image>().color = palette[i % palette.Length];
            }
            SceneKit.Set(colorMenu, "m_colorRoots", new Transform[] { colors.transform });

            AddClothButton(customize.transform, "Head", Gear.GearType.HEAD, local.Head);
            AddClothButton(customize.transform, "Torso", Gear.GearType.TORSO, local.Torso);
            AddClothButton(customize.transform, "Legs", Gear.GearType.LEGS, local.Hip);
            AddClothButton(customize.transform, "Feet", Gear.GearType.FEET, local.FootLeft);
        }

        private static void AddClothButton(Transform parent, string part, Gear.GearType type, Transform bodyPart)
        {
            GameObject floatyObject = SceneKit.UI(part + "Floaty", parent);
            FloatyButton floaty = floatyObject.AddComponent<FloatyButton>();
            Button button = SceneKit.Button(part + "ClothButton", floatyObject.transform, part.ToUpperInvariant());
            ClothButton cloth = button.gameObject.AddComponent<ClothButton>();
            cloth.targetToSend = button.transform;
            cloth.otherTargetToSend = floatyObject.transform;
            cloth.m_gearType = type;
            button.onClick.AddListener(cloth.Go);
            floaty.target = bodyPart;
            floaty.button = button.transform;
        }

        private static List<OptionsButton> BuildOptionsPanel(Transform options, MenuTransitions transitions)
        {
            OptionsInputHolder holder = options.gameObject.AddComponent<OptionsInputHolder>();
            holder.arrows = ArrowsTemplate();
            holder.slider = SliderTemplate();

            List<OptionsButton> rows = new List<OptionsButton>();
            OptionsButton resolution = OptionRow(options, "Resolution", "RESOLUTION", OptionsButton.OptionsInputType.Arrows, 0f, 0f, 0, new string[0]);
            OptionsResolution optionsResolution = resolution.gameObject.AddComponent<OptionsResolution>();
            OptionsButton screen = OptionRow(options, "Fullscreen", "SCREEN MODE", OptionsButton.OptionsInputType.Arrows, 0f, 0f, 1, new[] { "WINDOWED", "FULLSCREEN" });
            OptionsScreen optionsScreen = screen.gameObject.AddComponent<OptionsScreen>();
            OptionsButton display = OptionRow(options, "Display", "DISPLAY", OptionsButton.OptionsInputType.Arrows, 0f, 0f, 0, new[] { "Display 1" });
            OptionsDisplay optionsDisplay = display.gameObject.AddComponent<OptionsDisplay>();
            rows.Add(resolution);
            rows.Add(screen);
            rows.Add(display);
            rows.Add(OptionRow(options, OptionsHolder.FOV_KEY, "FIELD OF VIEW", OptionsButton.OptionsInputType.Slider, 60f, 110f, 80, null));
            rows.Add(OptionRow(options, OptionsHolder.RENDER_DISTANCE_KEY, "RENDER DISTANCE", OptionsButton.OptionsInputType.Slider, 300f, 3000f, 1000, null));
            rows.Add(OptionRow(options, OptionsHolder.SENSITIVITY_X_KEY, "MOUSE SENSITIVITY X", OptionsButton.OptionsInputType.Slider, 1f, 50f, 10, null));
            rows.Add(OptionRow(options, OptionsHolder.SENSITIVITY_Y_KEY, "MOUSE SENSITIVITY Y", OptionsButton.OptionsInputType.Slider, 1f, 50f, 10, null));
            AddSandboxRows(options, rows);

            OptionsApplyScreen apply = options.gameObject.AddComponent<OptionsApplyScreen>();
            SceneKit.Set(apply, "m_resolution", optionsResolution);
            SceneKit.Set(apply, "m_screen", optionsScreen);
            SceneKit.Set(apply, "m_display", optionsDisplay);
            SceneKit.Button("ApplyButton", options, "APPLY", apply.ApplySettings);
            SceneKit.Button("OptionsBackButton", options, "BACK", transitions.GoToMain);
            return rows;
        }

        // The physics dressing sandbox's rows (PDSOptions reads them, scene 10 uses them): spray force, eraser size
        // and strength, prop scale range, prop drag, when the drag starts, and whether the left button sprays.
        private static void AddSandboxRows(Transform options, List<OptionsButton> rows)
        {
            rows.Add(OptionRow(options, "SprayForce", "SPRAY FORCE", OptionsButton.OptionsInputType.Slider, 1f, 50f, 10, null));
            rows.Add(OptionRow(options, "EraserSize", "ERASER SIZE", OptionsButton.OptionsInputType.Slider, 1f, 100f, 20, null));
            rows.Add(OptionRow(options, "EraserStrength", "ERASER STRENGTH", OptionsButton.OptionsInputType.Slider, 1f, 100f, 50, null));
            rows.Add(OptionRow(options, "MinScale", "MIN SCALE", OptionsButton.OptionsInputType.Slider, 1f, 100f, 50, null));
            rows.Add(OptionRow(options, "MaxScale", "MAX SCALE", OptionsButton.OptionsInputType.Slider, 1f, 200f, 100, null));
            rows.Add(OptionRow(options, "ObjectDrag", "OBJECT DRAG", OptionsButton.OptionsInputType.Slider, 1f, 20f, 1, null));
            rows.Add(OptionRow(options, "DragWhen", "DRAG WHEN", OptionsButton.OptionsInputType.Arrows, 0f, 0f, 0, new[] { "ALWAYS", "ON IMPACT" }));
            rows.Add(OptionRow(options, "SpawnType", "SPAWN TYPE", OptionsButton.OptionsInputType.Arrows, 0f, 0f, 0, new[] { "SPRAY", "NONE" }));
        }

        // One options row: its GameObject name is the PlayerPrefs key; "Value" shows the value.
        private static OptionsButton OptionRow(Transform parent, string key, string title, OptionsButton.OptionsInputType type, float min, float max, int specificDefault, string[] valueNames)
        {
            GameObject row = SceneKit.UI(key, parent, new Vector2(800f, 50f));
            SceneKit.Label("Title", row.transform, title);
            SceneKit.Label("Value", row.transform, string.Empty);
            OptionsButton button = row.AddComponent<OptionsButton>();
            button.inputType = type;
            button.sliderMin = min;
            button.sliderMax = max;
            button.specificDefault = specificDefault;
            button.valueNames = valueNames ?? new string[0];
            return button;
        }

        private static GameObject ArrowsTemplate()
        {
            GameObject template = SceneKit.Template("OptionsArrows");
            ArrowButtons arrows = template.AddComponent<ArrowButtons>();
            arrows.valueTexts = new string[0];
            SceneKit.OnClick(SceneKit.Button("Left", template.transform, "<"), arrows, "GoLeft");
            SceneKit.OnClick(SceneKit.Button("Right", template.transform, ">"), arrows, "GoRight");
            return template;
        }

        private static GameObject SliderTemplate()
        {
            GameObject template = SceneKit.Template("OptionsSlider");
            template.AddComponent<Slider>().wholeNumbers = true;
            return template;
        }

        // The row's cloned control gets the row's name: "FOVSlider", "ResolutionLeft"/"ResolutionRight".
        private static void NameRowControls(OptionsButton row)
        {
            string key = row.name.Replace(" ", string.Empty);
            Slider slider = row.GetComponentInChildren<Slider>(true);
            if (slider != null)
            {
                slider.gameObject.name = key + "Slider";
            }
            ArrowButtons arrows = row.GetComponentInChildren<ArrowButtons>(true);
            if (arrows != null)
            {
                arrows.gameObject.name = key + "Arrows";
                arrows.transform.Find("Left").gameObject.name = key + "Left";
                arrows.transform.Find("Right").gameObject.name = key + "Right";
            }
        }

        private static void BuildInvitePanel(Transform invite, MenuTransitions transitions)
        {
            SceneKit.Label("InviteTitle", invite, "INVITE FRIENDS");
            GameObject grid = SceneKit.UI("FriendGrid", invite, new Vector2(600f, 400f));

            GameObject cell = SceneKit.Template("FriendCell");
            cell.AddComponent<Image>();
            cell.AddComponent<Button>();
            SceneKit.Label("FriendName", cell.transform, string.Empty);
            cell.AddComponent<NameFromLabel>().prefix = "Invite ";

            InviteHandler handler = invite.gameObject.AddComponent<InviteHandler>();
            SceneKit.Set(handler, "m_Grid", grid.transform);
            SceneKit.Set(handler, "m_CellPrefab", cell);
            SceneKit.Button("InviteBackButton", invite, "BACK", transitions.GoToMain);
        }

        // Notifications (party invites): the handler clones the template; its first child (the
        // panel with the text first) is moved up beside the handler by Notification.Start.
        private static void BuildNotifications(Transform canvas)
        {
            GameObject holder = SceneKit.UI("Notifications", canvas);
            NotificationHandler handler = holder.AddComponent<NotificationHandler>();

            GameObject template = SceneKit.Template("Notification");
            Notification notification = template.AddComponent<Notification>();
            GameObject panel = SceneKit.UI("NotificationPanel", template.transform, new Vector2(400f, 120f));
            panel.AddComponent<Image>();
            SceneKit.Label("NotificationText", panel.transform, string.Empty);
            GameObject yesNo = SceneKit.Inactive(SceneKit.UI("YesNo", panel.transform));
            SceneKit.OnClick(SceneKit.Button("Accept", yesNo.transform, "YES"), notification, "Destroy");
            SceneKit.OnClick(SceneKit.Button("Decline", yesNo.transform, "NO"), notification, "Destroy");
            GameObject ok = SceneKit.Inactive(SceneKit.UI("OK", panel.transform));
            SceneKit.OnClick(SceneKit.Button("NotificationOKButton", ok.transform, "OK"), notification, "Destroy");
            notification.yesNoButtons = yesNo;
            notification.okButtons = ok;
            handler.notificationObject = template;
        }

        // Win or death doors shown on return from a match (MainMenuLockedOut); they open by
        // shrinking their width to zero once their PhysicsLerpToLocalScale is switched on.
        private static void BuildDoors(Transform menu, MenuCamSequence camSequence)
        {
            GameObject doors = SceneKit.UI("DoorsCanvas", menu);
            doors.AddComponent<Canvas>();
            MainMenuLockedOut lockedOut = doors.AddComponent<MainMenuLockedOut>();
            lockedOut.m_introEffect = camSequence;
            lockedOut.m_prefDeathDoors = DoorsTemplate("DeathDoors", "YOU DIED");
            lockedOut.m_prefWinDoors = DoorsTemplate("WinDoors", "WINNER WINNER");
            lockedOut.m_openDoorsAfterTime = 2f;
        }

        private static GameObject DoorsTemplate(string name, string text)
        {
            GameObject template = SceneKit.Template(name);
            SceneKit.Rect(template).sizeDelta = new Vector2(1920f, 1080f);
            Door(template.transform, "LeftDoor", new Vector3(-480f, 0f, 0f));
            Door(template.transform, "RightDoor", new Vector3(480f, 0f, 0f));
            SceneKit.Label(name + "Text", template.transform, text);
            return template;
        }

        private static void Door(Transform parent, string name, Vector3 localPosition)
        {
            GameObject door = SceneKit.UI(name, parent, new Vector2(960f, 1080f));
            door.transform.localPosition = localPosition;
            door.AddComponent<Image>();
            PhysicsLerpToLocalScale lerp = door.AddComponent<PhysicsLerpToLocalScale>();
            lerp.targetScale = new Vector2(0f, 1080f);
            lerp.useFixedUpdate = false;
            lerp.unscaled = true;
            lerp.enabled = false;
        }
    }
}
