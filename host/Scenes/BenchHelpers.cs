// Host Bench scene dressing: the engine-called helper and debug components that no game object implies, each on
// its own object with plain values, as a test stage the editor would have built.
using HighlightingSystem;
using Landfall.Network;
using ProceduralRobots;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.SceneUtils;

namespace Host
{
    // Lanes on the Bench's ground (top at y 0), one a job group, so their bodies never meet:
    // T3 and T5 near the origin (x -20..20, z 0..10), T9-T11 at z 20, T12 at z 30, T13 at z 40, T14 at z 50,
    // T15 at z 60, T16 at z 70, T17 at z 80, T18/D3 at z 90, D1/D5 at z 100. Objects are named for `look NAME`.
    public static class BenchHelpers
    {
        public static void Build(GameObject camera)
        {
            CameraSetup(camera);
            Look();
            MeshBakerAndEyes();
            Animators();
            Followers(Orienters());
            Bodies();
            Events();
            Effects();
            ItemLabel();
            Simulators();
            DebugTools();
        }

        private static GameObject Root(string name, Vector3 position)
        {
            GameObject go = SceneKit.Root(name);
            go.transform.position = position;
            return go;
        }

        private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
        {
            return SceneKit.Child(name, parent.transform, localPosition);
        }

        private static Rigidbody Body(GameObject go, bool gravity)
        {
            PrefabKit.Box(go, Vector3.one * 0.5f);
            Rigidbody rig = PrefabKit.Body(go, 1f, 0f, 0.05f);
            rig.useGravity = gravity;
            return rig;
        }

        private static GameObject Template(string name)
        {
            GameObject go = SceneKit.Template(name);
            PrefabKit.Box(go, Vector3.one * 0.5f);
            PrefabKit.Mesh(go, name);
            return go;
        }

        // T5: the bench camera is the main one, keeps the only listener and renders depth; a click (mouse at the
        // screen's corner) places "MouseTarget" 1.5 above the ground; "Average" sits at its hands' mean, offset by
        // its rig's rotation target; "Sway" swings against the falling "SwayBody"; "ChaseCam" chases the running
        // "Runner"; "LookBack" turns back toward its head's forward.
        private static void CameraSetup(GameObject camera)
        {
            camera.AddComponent<SetMainCamera>().mainCamera = true;
            camera.AddComponent<EnableCamDepthInForward>();
            camera.AddComponent<OneAudioListener>();
            Root("SpareListener", new Vector3(0f, 1f, -12f)).AddComponent<AudioListener>();
            Root("MouseTarget", new Vector3(0f, 5f, 0f)).AddComponent<PlaceTargetWithMouse>();

            GameObject rig = Root("AverageRig", new Vector3(-10f, 0f, 0f));
            Child("RotationTarget", rig, Vector3.zero).transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            rig.transform.Find("RotationTarget").gameObject.AddComponent<RotationTarget>();
            AvaragePosition average = Child("Average", rig, Vector3.zero).AddComponent<AvaragePosition>();
            average.transforms = new[] { Child("HandA", rig, new Vector3(2f, 0f, 0f)).transform, Child("HandB", rig, new Vector3(4f, 2f, 0f)).transform };
            average.offset = new Vector3(0f, 0f, 1f);

            GameObject swayBody = Root("SwayBody", new Vector3(-15f, 20f, 5f));
            Rigidbody falling = Body(swayBody, true);
            AddCameraMovementByRig sway = Child("Sway", Root("SwayRig", new Vector3(-15f, 2f, 0f)), Vector3.zero).AddComponent<AddCameraMovementByRig>();
            sway.rig = falling;
            sway.rigForce = 0.001f;
            sway.returnForce = 0.01f;

            GameObject runner = Root("Runner", new Vector3(10f, 1f, 0f));
            Rigidbody running = Body(runner, false);
            running.velocity = new Vector3(0f, 0f, 2f);
            ForceLerp chase = Root("ChaseCam", new Vector3(10f, 3f, -6f)).AddComponent<ForceLerp>();
            chase.rig = running;
            chase.target = Child("ChaseTarget", runner, new Vector3(0f, 2f, -4f)).transform;
            chase.predictionAmount = 0.5f;

            GameObject robot = Root("Robot", new Vector3(15f, 1f, 0f));
            Child("RobotHead", robot, Vector3.zero).AddComponent<Head>();
            Child("LookBack", robot, Vector3.up).transform.localRotation = Quaternion.Euler(0f, 95f, 0f);
            robot.transform.Find("LookBack").gameObject.AddComponent<ReturnCameraIfTooFarOut>();
        }

        // T3: "Turret" turns about world up with A/D and about world right with W/S, 0.8 degrees a frame.
        private static void Look()
        {
            RotateByKeyboardInput turn = Root("Turret", new Vector3(5f, 1f, 5f)).AddComponent<RotateByKeyboardInput>();
            turn.useX = turn.useY = true;
            turn.xSpace = RotateByKeyboardInput.XSpace.world;
            turn.ySpace = RotateByKeyboardInput.YSpace.world;
            turn.xVector = Vector3.up;
            turn.yVector = Vector3.right;
        }

        // T9: "Baker" hides "Baked" at frame 100 and shows it at frame 200 (its log says so). T10: "Eye" drifts
        // toward "EyeTarget" within its radius. T11: "Caller" scales "ScaleFollower" to half "Scaler", which the
        // managed update handler springs to 2.
        private static void MeshBakerAndEyes()
        {
            GameObject baked = Root("Baked", new Vector3(-10f, 0.5f, 20f));
            PrefabKit.Mesh(baked, "Baked");
            GameObject baker = Root("Baker", new Vector3(-10f, 0f, 20f));
            MB2_TestShowHide show = baker.AddComponent<MB2_TestShowHide>();
            show.mb = baker.AddComponent<MB3_MeshBaker>();
            show.objs = new[] { baked };

            GameObject head = Root("EyeHead", new Vector3(0f, 2f, 20f));
            Body(head, false);
            EyeLook eye = Child("Eye", head, new Vector3(0f, 0f, 0.03f)).AddComponent<EyeLook>();
            eye.target = Root("EyeTarget", new Vector3(5f, 2f, 20f)).transform;

            PhysicsScaler scaler = Root("Scaler", new Vector3(10f, 1f, 20f)).AddComponent<PhysicsScaler>();
            scaler.targetScale = 2f;
            scaler.spring = 50f;
            FollowScale follow = Root("ScaleFollower", new Vector3(12f, 1f, 20f)).AddComponent<FollowScale>();
            follow.target = scaler.transform;
            follow.m = 0.5f;
            Root("Caller", new Vector3(14f, 1f, 20f)).AddComponent<CallOtherUpdate>().follow = new[] { follow };
        }

        // T12: "Jiggle" (scale 2) springs to scale 1; "Pulse" grows by 1 over a second; "Spinner" turns a degree
        // a frame at scale 1.5; "Chaser" eases to (5, 1, 30); "Flash" fades its light out in a second; the water,
        // the trail and the lerp-back spring need no input.
        private static void Animators()
        {
            GameObject jiggle = Root("Jiggle", new Vector3(-15f, 1f, 30f));
            jiggle.transform.localScale = Vector3.one * 2f;
            jiggle.AddComponent<ScaleJiggle>().force1Scale = true;
            CodeAnimation pulse = Root("Pulse", new Vector3(-12f, 1f, 30f)).AddComponent<CodeAnimation>();
            pulse.curve = SceneKit.Curve(0f, 0f, 1f, 1f);
            pulse.playOnAwake = true;
            pulse.endAnimationEvent = new UnityEvent();
            VelocitySpin spin = Root("Spinner", new Vector3(-9f, 1f, 30f)).AddComponent<VelocitySpin>();
            spin.rotation = Vector3.up;
            spin.curve = SceneKit.Curve(0f, 1f, 1f, 1f);
            spin.scaleCurve = SceneKit.Curve(0f, 1.5f, 1f, 1.5f);
            LerpTo lerp = Root("Chaser", new Vector3(-6f, 1f, 30f)).AddComponent<LerpTo>();
            lerp.target = Root("ChaserGoal", new Vector3(5f, 1f, 30f)).transform;
            GameObject water = Root("BenchWater", new Vector3(0f, 0.01f, 33f));
            PrefabKit.Mesh(water, "Water");
            AnimateWater animate = water.AddComponent<AnimateWater>();
            animate.offsetCurve = animate.scaleCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            GameObject flash = Root("Flash", new Vector3(3f, 2f, 30f));
            flash.AddComponent<Light>();
            flash.AddComponent<LightAnimation>().curve = SceneKit.Curve(0f, 2f, 1f, 0f);
            GameObject trail = Root("Trail", new Vector3(6f, 1f, 30f));
            trail.AddComponent<LineRenderer>();
            TrailAnimation trailAnimation = trail.AddComponent<TrailAnimation>();
            trailAnimation.curve = SceneKit.Curve(0f, 1f, 1f, 0f);
            trailAnimation.parent = lerp.transform;
            Root("LerpBack", new Vector3(9f, 1f, 30f)).AddComponent<PhysicsLerpBackToStart>();
        }

        // T13: "Fan" spins up only when its velocity is added; "Propeller" spins while W drives its input;
        // "Pillar" faces its motion; "Looker" faces "LookTarget" (y 45); "Nose" faces its rocket's velocity once
        // past 2; "Flag" keeps its flat heading; "Level" loses its roll; "Tumbler" rolls and "Bobber" pitches back
        // upright; "Floater" holds its height over "FloatAnchor"; "Stone" starts turned at random.
        private static Transform Orienters()
        {
            GameObject fan = Root("Fan", new Vector3(-18f, 2f, 40f));
            fan.AddComponent<Rotate>().rotation = new Vector3(0f, 50f, 0f);
            fan.AddComponent<RotateVelocity>().amount = 1f;
            GameObject propeller = Root("PropellerRig", new Vector3(-15f, 2f, 40f));
            propeller.AddComponent<GenericInputHandler>().hasControl = true;
            Child("Propeller", propeller, Vector3.zero).AddComponent<Rotor>().rot = new Vector3(0f, 0f, 5f);
            GameObject pillar = Root("Pillar", new Vector3(-12f, 1f, 40f));
            pillar.AddComponent<ParticleSystem>();
            pillar.AddComponent<PillarRotation>().part = pillar.GetComponent<ParticleSystem>();
            LerpTo push = pillar.AddComponent<LerpTo>();
            push.target = Root("PillarGoal", new Vector3(8f, 1f, 40f)).transform;
            push.speed = 1f;
            pillar.AddComponent<StartRotation>();
            LookAt look = Root("Looker", new Vector3(-9f, 1f, 43f)).AddComponent<LookAt>();
            look.target = Root("LookTarget", new Vector3(-6f, 1f, 46f)).transform;
            GameObject rocket = Root("Rocket", new Vector3(-3f, 3f, 40f));
            Body(rocket, false);
            rocket.AddComponent<ConstantAcceleration>().acceleration = new Vector3(3f, 0f, 0f);
            Child("Nose", rocket, Vector3.zero).AddComponent<LookAtVelocity>();
            GameObject flag = Root("Flag", new Vector3(0f, 1f, 43f));
            flag.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
            flag.AddComponent<AlwaysLookUp>();
            GameObject level = Root("Level", new Vector3(3f, 1f, 43f));
            level.transform.rotation = Quaternion.Euler(10f, 20f, 30f);
            level.AddComponent<KillZRotation>();
            GameObject tumbler = Root("Tumbler", new Vector3(6f, 3f, 43f));
            tumbler.transform.rotation = Quaternion.Euler(0f, 0f, 40f);
            Body(tumbler, false).angularDrag = 2f;
            tumbler.AddComponent<KeepUpUsingDot>().force = 20f;
            GameObject bobber = Root("Bobber", new Vector3(9f, 3f, 43f));
            bobber.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
            Body(bobber, false).angularDrag = 2f;
            bobber.AddComponent<ForceLookDirecion>().force = 0.5f;
            GameObject floater = Root("Floater", new Vector3(12f, 3f, 43f));
            Body(floater, true).drag = 2f;
            StayUpright upright = floater.AddComponent<StayUpright>();
            upright.target = Root("FloatAnchor", new Vector3(12f, 1f, 46f)).transform;
            upright.force = 40f;
            Root("Stone", new Vector3(15f, 1f, 43f)).AddComponent<RandomizeRotation>().spread = 30f;
            return rocket.transform;
        }

        // T14: "Shadow" follows the rocket's x and z at its own height; "Rider" keeps its place on the rocket;
        // "Hook" pulls its body to "HookGoal"; "Seeker" heads to "SeekGoal"; "Badge" keeps scale 1 under a parent
        // at 2; the rope's ends and the tether lines follow their points; "Freed" is let go of its holder.
        private static void Followers(Transform rocket)
        {
            GameObject shadowHolder = Root("ShadowHolder", new Vector3(0f, 0f, 50f));
            FollowPosition shadow = Child("Shadow", shadowHolder, new Vector3(0f, 0.1f, 0f)).AddComponent<FollowPosition>();
            shadow.target = rocket;
            shadow.y = false;
            GameObject rider = Root("Rider", rocket.position + Vector3.up);
            rider.AddComponent<FollowRig>().target = rocket;
            rider.AddComponent<TransformVelocity>();

            GameObject puller = Root("Puller", new Vector3(-15f, 3f, 50f));
            Body(puller, false).drag = 1f;
            MoveRig hook = Child("Hook", puller, Vector3.zero).AddComponent<MoveRig>();
            hook.target = Root("HookGoal", new Vector3(-15f, 3f, 55f)).transform;
            hook.force = 1f;
            GameObject seeker = Root("Seeker", new Vector3(-10f, 3f, 50f));
            Body(seeker, false).drag = 1f;
            ForceTowards towards = seeker.AddComponent<ForceTowards>();
            towards.target = Root("SeekGoal", new Vector3(-10f, 3f, 55f)).transform;
            towards.force = 1f;
            GameObject badgeHolder = Root("BadgeHolder", new Vector3(-5f, 1f, 50f));
            badgeHolder.transform.localScale = Vector3.one * 2f;
            GameObject badge = Child("Badge", badgeHolder, Vector3.zero);
            badge.transform.localScale = Vector3.one * 0.5f;
            badge.AddComponent<KeepLocalScale>();
            GameObject rope = Root("Rope", new Vector3(5f, 1f, 50f));
            rope.AddComponent<LineRenderer>();
            rope.AddComponent<SetLinePositions>().positions = new[] { shadow.transform, rocket };
            GameObject tether = Root("Tether", new Vector3(10f, 3f, 50f));
            Body(tether, false);
            GameObject tethered = Root("Tethered", new Vector3(10f, 3f, 52f));
            Rigidbody tetheredBody = Body(tethered, false);
            PrefabKit.Joint(tether, tetheredBody, 45f);
            GameObject line = SceneKit.Template("TetherLine");
            tether.AddComponent<LinesToBodies>().mLineBlueprint = line.AddComponent<LineRenderer>();
            GameObject holder = Root("Holder", new Vector3(15f, 1f, 50f));
            Child("Freed", holder, new Vector3(0f, 1f, 0f));
            holder.AddComponent<SetChildrenFree>();
        }

        // T15: "Swarm"'s bodies rise by its world force; "Tumbleweed" spins from a random kick; "Kicker" jumps
        // forward on a left click (log "Do it"); "Drifter" falls at a capped speed; "Feather" falls slowly;
        // "Hanger"'s weights drop after a second; "Bouncer" is pushed off the layer 9 pad; "Cart" rides on its
        // own centre of mass; "Steady" ignores its tensor and "Prop" eases its inertia back.
        private static void Bodies()
        {
            GameObject swarm = Root("Swarm", new Vector3(-18f, 2f, 60f));
            for (int i = 0; i < 2; i++)
            {
                Body(Child("SwarmBody" + i, swarm, new Vector3(i * 1.5f, 0f, 0f)), false);
            }
            ApplyForcesToAllRigids forces = swarm.AddComponent<ApplyForcesToAllRigids>();
            forces.mWorldForce = new Vector3(0f, 2f, 0f);
            forces.mForceCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            GameObject tumbleweed = Root("Tumbleweed", new Vector3(-14f, 3f, 60f));
            Body(tumbleweed, false);
            tumbleweed.AddComponent<AddRandomTorque>().amount = 2f;
            GameObject kicker = Root("Kicker", new Vector3(-10f, 3f, 60f));
            Body(kicker, false);
            kicker.AddComponent<IncForceFromConnected>().mForce = new Vector3(0f, 0f, 1f);
            GameObject drifter = Root("Drifter", new Vector3(-6f, 40f, 60f));
            Body(drifter, true);
            SquaredDrag drag = drifter.AddComponent<SquaredDrag>();
            drag.drag = 0.02f;
            drag.angularDrag = 0.02f;
            drag.exponent = 2f;
            GameObject feather = Root("Feather", new Vector3(-2f, 10f, 60f));
            Body(feather, true);
            feather.AddComponent<StabilizeRigidbody>();
            GameObject hanger = Root("Hanger", new Vector3(2f, 5f, 60f));
            // Spinning, so it is awake when its gravity comes on.
            Body(Child("Weight", hanger, Vector3.zero), false).angularVelocity = new Vector3(0f, 2f, 0f);
            hanger.AddComponent<TurnOnGravity>().mTurnOnAfterSec = 1f;
            GameObject pad = Root("Pad", new Vector3(6f, 0.25f, 60f));
            pad.layer = 9;
            PrefabKit.Box(pad, new Vector3(2f, 0.5f, 2f));
            GameObject bouncer = Root("Bouncer", new Vector3(6f, 2f, 60f));
            AddForceByCollision bounce = bouncer.AddComponent<AddForceByCollision>();
            bounce.rig = Body(bouncer, true);
            bounce.amout = 100f;
            GameObject cart = Child("Cart", Root("CartHolder", new Vector3(10f, 1f, 60f)), Vector3.zero);
            Body(cart, true);
            Child("CenterOfMass", cart, new Vector3(0f, -0.2f, 0f)).AddComponent<CenterOfMass>();
            GameObject steady = Root("Steady", new Vector3(14f, 1f, 60f));
            Body(steady, true);
            steady.AddComponent<IgnoreTensor>();
            GameObject prop = Root("Prop", new Vector3(18f, 1f, 60f));
            Body(prop, true);
            prop.AddComponent<SetInertiaTension>();
        }

        // T16: "Ball" falls; its first hit fires its collision event: it is thrown up, its "Lid" comes off with a
        // body of its own and its physics materials are stripped. "Lucky" always draws its random event, which
        // lets "Ribbon" go (removed 3 s later). "Bomb"'s fuse saves its "Smoke" (removed 2 s later) at 1 s; the
        // bomb goes at 1.5 s and its strip event logs "BOOM". "Hidden" switches itself off; "Spawner" keeps a "Marker(Clone)" child;
        // "Dice" throws a "Barrel(Clone)".
        private static void Events()
        {
            GameObject ball = Root("Ball", new Vector3(-15f, 3f, 70f));
            Rigidbody ballBody = Body(ball, true);
            GameObject lid = Child("Lid", ball, new Vector3(0f, 0.5f, 0f));
            PrefabKit.Box(lid, new Vector3(0.5f, 0.1f, 0.5f));
            lid.AddComponent<UnparentAndAddRigidbody>();
            CollisionEvent hit = ball.AddComponent<CollisionEvent>();
            hit.collisionEvent = new UnityEvent();
            AddForceEvent jump = ball.AddComponent<AddForceEvent>();
            jump.rig = ballBody;
            jump.force = 5f;
            PrefabKit.Link(hit, "collisionEvent", jump, "Go");
            PrefabKit.Link(hit, "collisionEvent", ball.transform.Find("Lid").GetComponent<UnparentAndAddRigidbody>(), "DoThing");
            PrefabKit.Link(hit, "collisionEvent", ball.AddComponent<RemovePhysicsMaterials>(), "go");

            GameObject lucky = Root("Lucky", new Vector3(-10f, 1f, 70f));
            UnparentObject unparent = lucky.AddComponent<UnparentObject>();
            unparent.obj = Child("Ribbon", lucky, Vector3.up);
            unparent.removeTime = 3f;
            RandomEvent draw = lucky.AddComponent<RandomEvent>();
            draw.randomEvent = new UnityEvent();
            draw.chance = 1f;
            PrefabKit.Link(draw, "randomEvent", unparent, "Go");

            GameObject bomb = Root("Bomb", new Vector3(-5f, 1f, 70f));
            bomb.AddComponent<RemoveAfterSeconds>().seconds = 1.5f;
            SaveTheEffects save = bomb.AddComponent<SaveTheEffects>();
            save.objectsToSave = new[] { Child("Smoke", bomb, Vector3.up) };
            save.secondsToRemoveAfter = 2f;
            CountEvent fuse = bomb.AddComponent<CountEvent>();
            fuse.countEvent = new UnityEvent();
            fuse.secondsToCount = 1f;
            PrefabKit.Link(fuse, "countEvent", save, "SaveThem");
            bomb.AddComponent<StripEvent>().stripEvent = new UnityEvent();

            Root("Hidden", new Vector3(0f, 1f, 70f)).AddComponent<SetActiveOnAwake>();
            Root("Spawner", new Vector3(5f, 1f, 70f)).AddComponent<SpawnPrefabOnEnable>().m_pref = Template("Marker");
            Root("Dice", new Vector3(10f, 1f, 70f)).AddComponent<SpawnRandomObject>().objects = new[] { Template("Barrel") };
        }

        // T17: "Anvil" falls on "Dummy" (a Damagable body) and hurts it: its hit effect 1 plays ("Effect1(Clone)") and
        // its smoke follows its health; "Crate" falls and plays "Dust" at its
        // contact, its hit sound and effect 0 there ("Effect0(Clone)"); "Zapper" zaps its tethered "ZapTarget"
        // each second (log "Dealing DMG"); the ground-type sounds wait for their caller.
        private static void Effects()
        {
            SceneKit.PickupsAndEffects(Root("BenchEffects", new Vector3(0f, 0f, 80f)));
            GameObject dummy = Root("Dummy", new Vector3(-15f, 0.25f, 80f));
            Rigidbody dummyBody = Body(dummy, false);
            dummyBody.isKinematic = true;
            Damagable damagable = dummy.AddComponent<Damagable>();
            damagable.outOfLiveEvent = new UnityEvent();
            damagable.damageEvent = new UnityEvent();
            PlayParticle hurt = dummy.AddComponent<PlayParticle>();
            hurt.ID = 1;
            PrefabKit.Link(damagable, "damageEvent", hurt, "Play");
            GameObject smoke = Child("DummySmoke", dummy, Vector3.up);
            smoke.AddComponent<ParticleSystem>();
            smoke.AddComponent<ChangeParticleSettingsByHealth>().emissionRate = SceneKit.Curve(0f, 0f, 1f, 1f);
            GameObject anvil = Root("Anvil", new Vector3(-15f, 4f, 80f));
            Body(anvil, true).mass = 10f;
            anvil.AddComponent<CollisionDamage>().threshold = 1f;

            GameObject crate = Root("Crate", new Vector3(-5f, 2f, 80f));
            Body(crate, true);
            crate.AddComponent<CollisionParticle>().part = Root("Dust", new Vector3(0f, 5f, 80f)).AddComponent<ParticleSystem>();
            PlaySoundOnCollision sound = crate.AddComponent<PlaySoundOnCollision>();
            sound.collisionSound = "event:/Props/Crate Hit";
            sound.threshold = 0f;
            CollisionEvent landed = crate.AddComponent<CollisionEvent>();
            landed.collisionEvent = new UnityEvent();
            PrefabKit.Link(landed, "collisionEvent", crate.AddComponent<PlayParticle>(), "Play");

            GameObject zapper = Root("Zapper", new Vector3(5f, 3f, 80f));
            Body(zapper, false);
            GameObject zapTarget = Root("ZapTarget", new Vector3(5f, 3f, 82f));
            Rigidbody zapBody = Body(zapTarget, false);
            Damagable zapped = zapTarget.AddComponent<Damagable>();
            zapped.outOfLiveEvent = new UnityEvent();
            zapped.damageEvent = new UnityEvent();
            PrefabKit.Joint(zapper, zapBody, 45f);
            zapper.AddComponent<DotDamage>().mForce = 0.1f;
            OneShotSFXGroundType ground = Root("GroundSounds", new Vector3(10f, 1f, 80f)).AddComponent<OneShotSFXGroundType>();
            ground.Ground = "event:/Footsteps/Ground";
            ground.Stone = "event:/Footsteps/Stone";
        }

        // T14: "BandageLabel" hangs half a unit above the bandage dropped at (18, 0.5, 50) (after the effects, whose
        // pickup manager the item joins).
        private static void ItemLabel()
        {
            GameObject bandage = Object.Instantiate(ItemPrefabs.Loot.GetDataEntry(ItemPrefabs.Bandage).prefab, Root("BandageSpot", Vector3.zero).transform);
            bandage.name = "Bandage";
            bandage.transform.position = new Vector3(18f, 0.5f, 50f);
            FollowTransformWithOffset label = Root("BandageLabel", Vector3.zero).AddComponent<FollowTransformWithOffset>();
            label.m_target = bandage.GetComponent<Pickup>();
            label.m_worldOffset = new Vector3(0f, 0.5f, 0f);
        }

        // T18/D3: "Trash" scatters 6 "Can(Clone)" bodies; "LootSimulator" turns the three "LootSpot" tags into
        // small bodies and L strips them; the weapon spawner gathers the same tags.
        private static void Simulators()
        {
            TrashSimulator trash = Root("Trash", new Vector3(-10f, 2f, 90f)).AddComponent<TrashSimulator>();
            trash.trashObjects = new[] { Template("Can") };
            trash.objects = 6;
            trash.area = 5f;
            trash.freezeRotation = true;
            for (int i = 0; i < 3; i++)
            {
                GameObject spot = Root("LootSpot" + i, new Vector3(5f + i, 1f, 90f));
                PrefabKit.Mesh(spot, "Loot");
                spot.AddComponent<LootTAG>();
            }
            Root("LootSimulator", new Vector3(5f, 1f, 92f)).AddComponent<LootSimulator>();
            Root("DebugWeaponSpawner", new Vector3(10f, 1f, 92f)).AddComponent<DebugWeaponSpawner>();
        }

        // D1: "TopCamera" looks down and pans with WASD. D5: P toggles a "DebugMarker(Clone)" under
        // "DebugParent"; "Lit" stays highlighted; "Lag" logs "LAAG" about 19 times a frame; "AdsDebugger"
        // switches off its rig's mouse remover and its turning (it stays at y 0); "DebugPoint" draws its line.
        private static void DebugTools()
        {
            GameObject top = Root("TopCamera", new Vector3(0f, 30f, 100f));
            top.AddComponent<Camera>();
            top.AddComponent<GenericInputHandler>().hasControl = true;
            top.AddComponent<TopCameraMovement>();

            GameObject debug = Root("DebugPrefab", new Vector3(-10f, 1f, 100f));
            DebugPrefab prefab = debug.AddComponent<DebugPrefab>();
            prefab.m_toggleKey = KeyCode.P;
            prefab.m_parent = Root("DebugParent", new Vector3(-10f, 2f, 102f)).transform;
            prefab.m_pref = Template("DebugMarker");
            InputEvent toggle = debug.AddComponent<InputEvent>();
            toggle.keyCode = KeyCode.P;
            toggle.inputEvent = new UnityEvent();
            PrefabKit.Link(toggle, "inputEvent", prefab, "DebugPref");

            GameObject lit = Root("Lit", new Vector3(-5f, 1f, 100f));
            lit.AddComponent<Highlighter>();
            lit.AddComponent<DebugHighlighter>();
            Root("Lag", new Vector3(0f, 1f, 100f)).AddComponent<Lag>();
            Root("DebugPoint", new Vector3(5f, 1f, 100f)).AddComponent<DebugPosition>();
            GameObject ads = Root("AdsRig", new Vector3(10f, 1f, 100f));
            ads.AddComponent<RemoveMouse>();
            Rotate turn = ads.AddComponent<Rotate>();
            turn.rotation = new Vector3(0f, 50f, 0f);
            ADSDEBUGGER debugger = Child("AdsDebugger", ads, Vector3.zero).AddComponent<ADSDEBUGGER>();
            debugger.sctipsToDisable = new MonoBehaviour[] { turn };
        }
    }
}
