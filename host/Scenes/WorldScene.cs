// Host offline world scene: the match world's objects (ring, lava, red zone, launch pad, car, loot markers, radio, turbines, creatures...), built in code with the game's own components.
using System.Collections.Generic;
using DeepSky.Haze;
using Landfall.Network;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Roots, in activation order: Managed, HaxInput, EventSystem, World (ground with its top at
    // y 150, sun and DayAndNightCycle, particle player, pickup manager, skydiving stream tweaker),
    // TheRing (stage 0: white/blue circles of 4000 centred at (-1900, 150, 0), RingEffect pillars on the blue edge, hot spots, LaserRing,
    // PillarSounds), Streaming (AssignAllStreamers, a Streamer, UILoadingStreamer whose onDone
    // calls LoadingScreenDisabler), Vehicles ("Jeep" at (0.2, 151, 3) side-on with its driver door
    // toward the player), Things ("LaunchPad" behind the player at z -6, "Lava" at (300, 150, 300)
    // rising 0.5/s with a sinking "LavaSegment", "RedZone" (its explosions fall around the player at the start), "LootLayouts" (Team/Solo x High/Med/Low/Attach LootTAGs and
    // a BrawlLootSelector), "VehicleSpawn", "Radio", "Turbines", "Snake" at (-30, 151, 0),
    // "ChickenMan", "BirdCage", "Plane" (Dropper), "BattleCamera"), Doggo (at (2.5, 150.5, -3), by the player), HUD ("RingText", a
    // RingCounter), then the Player (PlayerPrefab, offline, in control, plus StayInRing and
    // TimeHandler) at (0, 150, 0) facing +z.
    public static class WorldScene
    {
        public const int Index = 4;
        public const string Name = "World";
        public const float GroundTop = 150f;

        // The stage-0 circle (4000 wide) lies to the west, so the player stands 30 units inside the line where
        // StayInRing blasts him back (70 units in from the edge): a walk of 30 units east leaves the ring.
        public static readonly Vector3 RingCentre = new Vector3(-1900f, GroundTop, 0f);

        public static void Build()
        {
            SceneKit.Begin();
            SceneKit.PlayRoots();
            BuildWorld();
            BuildRing();
            BuildStreaming();
            BuildThings();
            BuildHUD();

            GameObject player = PlaygroundScene.OfflinePlayer("World");
            player.transform.position = new Vector3(0f, GroundTop, 0f);
            player.AddComponent<StayInRing>();
            SceneKit.ActivateRoots();
            player.SetActive(true);
        }

        private static void BuildWorld()
        {
            GameObject world = SceneKit.Root("World");
            GameObject ground = SceneKit.Child("Ground", world.transform, new Vector3(0f, GroundTop - 0.5f, 0f));
            ground.layer = PrefabKit.Layer("Terrain", 12);
            PrefabKit.Box(ground, new Vector3(5000f, 1f, 5000f));
            PrefabKit.Mesh(SceneKit.Child("GroundModel", ground.transform), "Ground");

            GameObject sun = SceneKit.Child("Sun", world.transform, new Vector3(0f, 300f, 0f));
            DayAndNightCycle cycle = world.AddComponent<DayAndNightCycle>();
            cycle.light = sun.AddComponent<Light>();
            cycle.sunY = sun.transform;
            cycle.sunX = SceneKit.Child("SunPitch", sun.transform).transform;
            cycle.lightCurve = SceneKit.Curve(0f, 0f, 0.5f, 1f, 1f, 0f);
            cycle.exposureCurve = SceneKit.Curve(0f, -1f, 0.5f, 0.5f, 1f, -1f);
            cycle.saturationCurve = SceneKit.Curve(0f, 0.5f, 1f, 1f);
            cycle.sunXCurve = SceneKit.Curve(0f, -90f, 1f, 270f);
            cycle.sunYCurve = SceneKit.Curve(0f, 0f, 1f, 180f);
            cycle.sunColor = new Gradient();
            cycle.sunColor.SetKeys(new[] { new GradientColorKey(Color.blue, 0f), new GradientColorKey(Color.white, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
            cycle.ambienceColor = new Gradient();
            cycle.ambienceColor.SetKeys(new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
            cycle.defaultUI = ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();
            cycle.core = world.AddComponent<DS_HazeCore>();
            world.AddComponent<SkydivingStreamTweaker>();
            SceneKit.PickupsAndEffects(world);
            PrefabKit.Fill(world);
        }

        // The ring as the match's template has it, placed in the scene at stage 0 (4000 wide).
        private static void BuildRing()
        {
            GameObject ring = SceneKit.Root("TheRing");
            GameObject white = SceneKit.Child("White", ring.transform);
            GameObject blue = SceneKit.Child("Blue", ring.transform);
            white.transform.localScale = Vector3.one * 4000f;
            blue.transform.localScale = Vector3.one * 4000f;
            white.transform.position = RingCentre;
            blue.transform.position = RingCentre;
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
            GameObject cube = SceneKit.Inactive(SceneKit.Child("Cube", column.transform));
            PrefabKit.Mesh(cube, "Pillar");
            Raycast raycast = column.AddComponent<Raycast>();
            raycast.mask = PrefabKit.Mask(PrefabKit.Layer("Terrain", 12));
            SceneKit.Child("Ground", column.transform).AddComponent<GroundMover>();
            pillar.pillar = column.transform;
            pillar.pillarParent = ring.transform;
            pillar.anims = SceneKit.Inactive(SceneKit.Child("Anims", column.transform));
            GameObject lava = SceneKit.Inactive(SceneKit.Child("Lava", ring.transform, new Vector3(0f, 100f, 0f)));
            RingEffect ringEffect = effects.AddComponent<RingEffect>();
            ringEffect.pillarBase = pillarBase;
            ringEffect.lava = lava;

            TheRing theRing = ring.AddComponent<TheRing>();
            theRing.white = white.transform;
            theRing.blue = blue.transform;
            theRing.ringSizes = new[] { 4000f, 2000f, 1000f, 600f, 300f, 100f };
            theRing.ringSpeeds = new[] { 1f, 1f, 2f, 2f, 4f, 5f };
            theRing.ringTimes = new[] { 100f, 90f, 80f, 60f, 40f, 20f };
            theRing.ringCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            theRing.groundMask = PrefabKit.Mask(PrefabKit.Layer("Terrain", 12));
            theRing.currentRingID = 0;
            theRing.currentWhiteSize = 4000f;
            theRing.currentBlueSize = 4000f;
            theRing.currentWhiteRingPosition = RingCentre;
            theRing.currentBluePosition = RingCentre;
            GameObject hotSpots = SceneKit.Child("HotSpots", ring.transform);
            hotSpots.AddComponent<RingHotSpots>();
            SceneKit.Child("HotSpot0", hotSpots.transform, new Vector3(150f, 0f, 150f)).AddComponent<RingHotspot>();
            SceneKit.Child("HotSpot1", hotSpots.transform, new Vector3(-150f, 0f, -100f)).AddComponent<RingHotspot>();
            theRing.ringHotSpots = hotSpots.transform;

            GameObject laser = SceneKit.Child("LaserRing", ring.transform);
            LaserRing laserRing = laser.AddComponent<LaserRing>();
            laserRing.laserRoot = SceneKit.Child("LaserRoot", laser.transform).transform;
            laserRing.mat1 = SceneKit.Material("Laser1");
            laserRing.mat2 = SceneKit.Material("Laser2");
            laserRing.shrinkCurve = SceneKit.Curve(0f, 100f, 10f, 10f);
            PillarSounds sounds = ring.AddComponent<PillarSounds>();
            sounds.groundSlam = "event:/Ring/GroundSlam";
            sounds.levitateLoop = "event:/Ring/Levitate";
            sounds.groundLoop = "event:/Ring/GroundLoop";
            sounds.falloffCurve = SceneKit.Curve(0f, 1f, 1f, 0f);
            PrefabKit.Fill(ring);
        }

        // World Streamer: one streamer over a two-scene collection; the loading screen's onDone
        // calls LoadingScreenDisabler (an editor-set listener).
        private static void BuildStreaming()
        {
            GameObject root = SceneKit.Root("Streaming");
            SceneCollection collection = root.AddComponent<SceneCollection>();
            collection.names = new List<string> { "Terrain_0_0_0.unity", "Terrain_1_0_0.unity" };
            Streamer streamer = SceneKit.Child("Streamer", root.transform).AddComponent<Streamer>();
            streamer.sceneCollection = collection;
            AssignAllStreamers assign = root.AddComponent<AssignAllStreamers>();
            assign.m_streamers = new List<Streamer> { streamer };
            GameObject loading = SceneKit.Child("LoadingScreen", root.transform);
            UILoadingStreamer screen = loading.AddComponent<UILoadingStreamer>();
            screen.streamers = new[] { streamer };
            LoadingScreenDisabler disabler = loading.AddComponent<LoadingScreenDisabler>();
            screen.onDone.AddListener(disabler.DisableLoadingScreen);
            PrefabKit.Fill(root);
        }

        private static void BuildThings()
        {
            // The car and the dog each under a root of their own, as spawned ones are: their scripts
            // take every body under their root (DoggoMovement drags them all, CollisionChecker skips them).
            GameObject vehicles = SceneKit.Root("Vehicles");
            GameObject car = CarPrefab.Build(vehicles.transform);
            car.transform.position = new Vector3(0.2f, GroundTop + 1f, 3f);
            car.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            PrefabKit.Fill(vehicles);

            GameObject things = SceneKit.Root("Things");

            GameObject pad = SceneKit.Child("LaunchPad", things.transform, new Vector3(0f, GroundTop + 0.05f, -6f));
            pad.layer = PrefabKit.Layer("Map", 9);
            PrefabKit.Box(pad, new Vector3(3f, 0.1f, 3f));
            pad.AddComponent<LaunchPad>().multiplier = 3f;

            GameObject lava = SceneKit.Child("Lava", things.transform, new Vector3(300f, GroundTop, 300f));
            PrefabKit.Mesh(lava, "Lava");
            // It settles 20 units under the ground and rises half a unit a second: it reaches a standing torso in about 45 s.
            lava.AddComponent<Lava>().velocity = 0.5f;
            // A slab of the ground by the lava that sinks into it once it has found the ground under it.
            LavaSegment segment = SceneKit.Child("LavaSegment", lava.transform, new Vector3(0f, 21f, 0f)).AddComponent<LavaSegment>();
            segment.goDownCurve = SceneKit.Curve(0f, 21f, 30f, 0f);
            PrefabKit.Mesh(segment.gameObject, "Lava Segment");

            GameObject redZone = SceneKit.Child("RedZone", things.transform);
            redZone.AddComponent<RedZone>();
            redZone.AddComponent<VisualRedZone>().m_rndTime = 0f;

            BuildLoot(things.transform);

            VehicleSpawn spawn = SceneKit.Child("VehicleSpawn", things.transform, new Vector3(20f, GroundTop, 20f)).AddComponent<VehicleSpawn>();
            GameObject bike = SceneKit.Template("Bike");
            spawn.spawns = new[]
            {
                new VehicleSpawn.Wrapper { m_Vehicle = ItemPrefabs.Cars.GetDataEntry(0).prefab, m_Rarity = 1f },
                new VehicleSpawn.Wrapper { m_Vehicle = bike, m_Rarity = 3f },
            };

            GameObject radio = SceneKit.Child("Radio", things.transform, new Vector3(-5f, GroundTop + 0.5f, 5f));
            Radio r = radio.AddComponent<Radio>();
            r.radioEvent = "event:/Radio/Music";
            r.switchChannelSound = "event:/Radio/Switch";
            r.onOffSwitchSound = "event:/Radio/OnOff";
            r.radioTypeValue = 1f;

            GameObject turbines = SceneKit.Child("Turbines", things.transform, new Vector3(-60f, GroundTop, 60f));
            turbines.AddComponent<TurbineSyncer>();
            for (int i = 0; i < 2; i++)
            {
                GameObject turbine = SceneKit.Child("Turbine" + i, turbines.transform, new Vector3(20f * i, 30f, 0f));
                PrefabKit.Mesh(SceneKit.Child("Blades", turbine.transform), "Blades");
                Rotate rotate = turbine.AddComponent<Rotate>();
                rotate.rotation = new Vector3(0f, 0f, 90f);
                rotate.randomStartDirection = new Vector3(0f, 0f, 1f);
                rotate.randomStartRange = new Vector2(0f, 360f);
                rotate.randomSpeedRange = new Vector2(0.5f, 1.5f);
            }

            BuildSnake(things.transform);
            BuildCreatures(things.transform);

            GameObject plane = SceneKit.Child("Plane", things.transform, new Vector3(0f, 600f, -500f));
            PrefabKit.Mesh(SceneKit.Child("Model", plane.transform), "Plane");
            plane.AddComponent<DropperBaseTag>();
            plane.AddComponent<Dropper>().PlayerSeat = SceneKit.Child("PlayerSeat", plane.transform, new Vector3(0f, -1f, 0f)).transform;

            GameObject battleCamera = SceneKit.Child("BattleCamera", things.transform, new Vector3(0f, GroundTop + 20f, -30f));
            SceneKit.Child("BattleCameraView", battleCamera.transform).AddComponent<Camera>();
            SceneKit.Set(battleCamera.AddComponent<BattleCameraTAG>(), "m_PodiumPosition", SceneKit.Child("PodiumView", things.transform, new Vector3(0f, GroundTop + 2f, 44f)).transform);
            PrefabKit.Fill(things);
        }

        // Brawl loot markers: two layouts of the same shape, each marker under a tier holder.
        private static void BuildLoot(Transform parent)
        {
            GameObject layouts = SceneKit.Child("LootLayouts", parent, new Vector3(-20f, GroundTop, -20f));
            string[] tiers = { "High", "Med", "Low", "Attach" };
            Transform[] roots = new Transform[2];
            for (int l = 0; l < 2; l++)
            {
                roots[l] = SceneKit.Child(l == 0 ? "Team" : "Solo", layouts.transform, new Vector3(10f * l, 0f, 0f)).transform;
                foreach (string tier in tiers)
                {
                    GameObject holder = SceneKit.Child(tier, roots[l]);
                    for (int i = 0; i < 2; i++)
                    {
                        SceneKit.Child("Loot" + i, holder.transform, new Vector3(i, 0.5f, 0f)).AddComponent<LootTAG>();
                    }
                }
            }
            BrawlLootSelector selector = layouts.AddComponent<BrawlLootSelector>();
            selector.teamLootParent = roots[0];
            selector.soloLootParent = roots[1];
            selector.lootPresets = new[]
            {
                new BrawlLootPreset
                {
                    highLoots = Preset("High", ItemPrefabs.AssaultRifle, 1f, ItemPrefabs.Pistol, 3f),
                    medLoots = Preset("Med", ItemPrefabs.Pistol, 1f, ItemPrefabs.Bat, 1f),
                    lowLoots = Preset("Low", ItemPrefabs.Bandage, 1f, ItemPrefabs.PistolAmmo, 1f),
                    attachLoot = Preset("Attach", ItemPrefabs.RedDot, 1f, ItemPrefabs.RedDot, 1f),
                    redoChance = 0f,
                },
            };
        }

        public static LootPreset Preset(string name, int first, float firstRate, int second, float secondRate)
        {
            LootPreset preset = ScriptableObject.CreateInstance<LootPreset>();
            preset.name = name;
            preset.loot = new List<LootDropWrapper> { Drop(first, firstRate), Drop(second, secondRate) };
            return preset;
        }

        private static LootDropWrapper Drop(int item, float rate)
        {
            LootDropWrapper drop = new LootDropWrapper(null);
            drop.m_loot = new[] { new Loot { prefab = ItemPrefabs.Loot.GetDataEntry(item).prefab, quantity = 1 } };
            drop.spawnRate = rate;
            return drop;
        }

        // The snake: a chain of five segments (the first with the Head marker, each joined to the one before), moved by
        // GenericForceMovement toward the player, wiggled by Slither, pulling the player's hip.
        private static void BuildSnake(Transform parent)
        {
            GameObject snake = SceneKit.Child("Snake", parent, new Vector3(-30f, GroundTop + 1f, 0f));
            GenericForceMovement movement = snake.AddComponent<GenericForceMovement>();
            movement.forceMultiplier = 20f;
            movement.forceMultiplierUp = 0f;
            movement.rigs = new MovementRig[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject segment = SceneKit.Child("Segment" + i, snake.transform, new Vector3(-0.6f * i, 0f, 0f));
                Rigidbody body = PrefabKit.Body(segment, 2f, 1f, 1f);
                PrefabKit.Sphere(segment, 0.25f);
                segment.AddComponent<CollisionChecker>();
                if (i == 0)
                {
                    segment.AddComponent<Head>();
                }
                else
                {
                    PrefabKit.Joint(segment, movement.rigs[i - 1].rig, 45f);
                }
                movement.rigs[i] = new MovementRig { rig = body, multiplier = 1f };
            }
            Slither slither = snake.AddComponent<Slither>();
            slither.offset = 0.2f;
            slither.slitherCurve = SceneKit.Curve(0f, -1f, 0.5f, 1f, 1f, -1f);
            slither.forceMultiplier = 10f;
            AddForceToTarget pull = snake.AddComponent<AddForceToTarget>();
            pull.forceByRangeCurve = SceneKit.Curve(0f, 1f, 2f, 1f, 3f, 0f);
            pull.force = 100f;
            snake.AddComponent<SnakeAI>();
        }

        private static void BuildCreatures(Transform parent)
        {
            GameObject dog = SceneKit.Root("Doggo");
            dog.transform.position = new Vector3(2.5f, GroundTop + 0.5f, -3f);
            GameObject dogBody = SceneKit.Child("DogBody", dog.transform);
            PrefabKit.Body(dogBody, 10f, 0f, 0f);
            PrefabKit.Box(dogBody, new Vector3(0.4f, 0.4f, 1f));
            dogBody.AddComponent<CollisionChecker>();
            dogBody.AddComponent<DoggoMovement>().drag = 0.1f;
            PrefabKit.Fill(dog);

            GameObject chicken = SceneKit.Child("ChickenMan", parent, new Vector3(-30.373f, GroundTop + 0.5f, -29.717f));
            for (int i = 0; i < 2; i++)
            {
                GameObject part = SceneKit.Child("Part" + i, chicken.transform, new Vector3(0f, 0.5f * i, 0f));
                PrefabKit.Body(part, 1f, 0f, 0f);
                PrefabKit.Box(part, Vector3.one * 0.5f);
                if (i > 0)
                {
                    PrefabKit.Joint(part, chicken.GetComponentInChildren<Rigidbody>(true), 45f);
                }
            }
            chicken.AddComponent<ChickenManManEffect>().force = 50f;

            GameObject cage = SceneKit.Child("BirdCage", parent, new Vector3(-34f, GroundTop + 0.5f, -30f));
            PrefabKit.Box(cage, Vector3.one);
            cage.AddComponent<BirdCage>();
        }

        private static void BuildHUD()
        {
            GameObject hud = SceneKit.UIRoot("HUD");
            hud.AddComponent<Canvas>();
            TextMeshProUGUI text = SceneKit.Label("RingText", hud.transform, string.Empty);
            hud.AddComponent<RingCounter>().text = text;
        }
    }
}
