// Host player prefab: the networked ragdoll player built in code (the game's components, wired as the editor wires them).
using FMODUnity;
using Landfall.Network;
using Landfall.TABG;
using TABG;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;

namespace Host
{
    // Root "Player": Player and its ~40 peer components. Below it: "TabsUnit" (body renderers),
    // "Armature" (Hip > Torso > Head/ArmLeft>HandLeft/ArmRight>HandRight, Hip > LegLeft > KneeLeft >
    // FootLeft, same right), "CameraRig" (CameraMovement > Xrot > Yrot > Pivot > "Main Camera"),
    // the UI character camera, the flight loop sound and the 2D player sounds. The template lives
    // under SceneKit.Templates, so it never runs; PhotonServerHandler clones it.
    public static class PlayerPrefab
    {
        // Animation states: 0 idle, 1 sprint, 2 walk, 3 air, 4 strafe, 5 prone, 6 crouch, 7 downed.
        private const int States = 8;

        public static GameObject Build()
        {
            GameObject root = new GameObject("Player");
            root.transform.SetParent(SceneKit.Templates, false);
            int playerLayer = PrefabKit.Layer("Player", 10);
            int mapLayer = PrefabKit.Layer("Map", 9);
            int terrainLayer = PrefabKit.Layer("Terrain", 12);
            LayerMask groundMask = PrefabKit.WorldMask;

            // Peer components, in the order the prefab lists them (Awake runs in this order).
            HasControl hasControl = root.AddComponent<HasControl>();
            Player player = root.AddComponent<Player>();
            root.AddComponent<RigidbodyHolder>();
            // Sets the time scale back to 1 as the player starts (the menu's intro stops it).
            root.AddComponent<TimeHandler>();
            root.AddComponent<AnimationHandler>();
            root.AddComponent<StandingDataHandler>();
            root.AddComponent<MovementDataHandler>();
            root.AddComponent<Strength>();
            root.AddComponent<RagdollHandler>();
            root.AddComponent<Sitting>();
            root.AddComponent<Swimming>();
            root.AddComponent<PlayerKnockback>();
            root.AddComponent<PhysicsEffects>();
            PlayerDeath death = root.AddComponent<PlayerDeath>();
            death.downTimeCurve = new TimeHandler.TimeTransition(0.5f, SceneKit.Curve(0f, 1f, 1f, 1f));
            root.AddComponent<DamageEffects>().post = ScriptableObject.CreateInstance<PostProcessingProfile>();
            PlayerSounds sounds = root.AddComponent<PlayerSounds>();
            sounds.jumpSound = "event:/Player/Jump";
            sounds.landSound = "event:/Player/Land";
            sounds.stepGround = "event:/Player/Step Ground";
            InputHandler input = root.AddComponent<InputHandler>();
            root.AddComponent<SetAnimationByInput>();
            MovementHandler movement = root.AddComponent<MovementHandler>();
            movement.animationForceAmounts = new float[] { 0f, 3f, 2f, 0.5f, 1.5f, 0.5f, 1f, 0.3f };
            movement.jumpCurve = SceneKit.Curve(0f, 1f, 0.2f, 0f);
            movement.jumpForce = 4000f;
            Holding holding = root.AddComponent<Holding>();
            holding.grabForce = 1000f;
            holding.soundEvent = "event:/Player/Gangsta Mode";
            WeaponHandler weapons = root.AddComponent<WeaponHandler>();
            weapons.m_fullMask = -1;
            weapons.m_adsMask = -1;
            InteractionHandler interaction = root.AddComponent<InteractionHandler>();
            interaction.groundLayerMask = groundMask;
            interaction.m_throwingMask = groundMask;
            root.AddComponent<Healing>();
            root.AddComponent<ReachOutBehaviour>();
            root.AddComponent<Resurection>();
            CharacterGearHandler gear = root.AddComponent<CharacterGearHandler>();
            Gains gains = root.AddComponent<Gains>();
            PlayerMaterialSwapper swapper = root.AddComponent<PlayerMaterialSwapper>();
            Skydiving skydiving = root.AddComponent<Skydiving>();
            skydiving.downwardsControlCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            skydiving.enabled = false;
            Gravity gravity = root.AddComponent<Gravity>();
            gravity.scalingGravity = 20f;
            TABGChat chat = root.AddComponent<TABGChat>();
            chat.m_throwingMask = groundMask;
            root.AddComponent<UnderMapFix>().mask = PrefabKit.Mask(mapLayer, terrainLayer);
            root.AddComponent<Landfall.Network.NetworkPlayer>();

            // Body renderers (the model the local player hides from its own camera).
            GameObject model = SceneKit.Child("TabsUnit", root.transform);
            GameObject body = SceneKit.Child("Body", model.transform);
            SkinnedMeshRenderer bodyRenderer = body.AddComponent<SkinnedMeshRenderer>();
            bodyRenderer.sharedMaterial = SceneKit.Material("Player Body");
            GameObject buff = SceneKit.Inactive(SceneKit.Child("BuffBody", model.transform));
            SkinnedMeshRenderer buffRenderer = buff.AddComponent<SkinnedMeshRenderer>();
            buffRenderer.sharedMaterial = SceneKit.Material("Player Buff Body");
            gains.defaultBody = body;
            gains.newBody = buff;
            SceneKit.Set(swapper, "m_normalRenderer", bodyRenderer);
            SceneKit.Set(swapper, "m_buffRenderer", buffRenderer);

            // The ragdoll.
            Transform armature = SceneKit.Child("Armature", root.transform).transform;
            Rigidbody hip = Part<Hip>("Hip", armature, new Vector3(0f, 1f, 0f), null, 12f, playerLayer);
            PrefabKit.Box(hip.gameObject, new Vector3(0.4f, 0.25f, 0.25f));
            SceneKit.Set(hip.GetComponent<Hip>(), "m_groundMask", groundMask);
            hip.gameObject.AddComponent<MakeSureIDontGoThroughThings>().mask = groundMask;
            // Gathers what lies around the body, so it sits on a part that moves with it.
            hip.gameObject.AddComponent<GroundPickup>().layerMask = -1;
            Rigidbody torso = Part<Torso>("Torso", hip.transform, new Vector3(0f, 0.45f, 0f), hip, 12f, playerLayer);
            PrefabKit.Box(torso.gameObject, new Vector3(0.5f, 0.5f, 0.3f));
            Torso torsoMarker = torso.GetComponent<Torso>();
            torsoMarker.weaponSlot01 = SceneKit.Child("WeaponSlot01", torso.transform, new Vector3(0.2f, 0f, -0.2f)).transform;
            torsoMarker.weaponSlot02 = SceneKit.Child("WeaponSlot02", torso.transform, new Vector3(-0.2f, 0f, -0.2f)).transform;
            torsoMarker.weaponSlot03 = SceneKit.Child("WeaponSlot03", torso.transform, new Vector3(0.25f, -0.4f, 0f)).transform;
            SceneKit.Child("Neck", torso.transform, new Vector3(0f, 0.3f, 0f)).AddComponent<Neck>();
            Rigidbody head = Part<Head>("Head", torso.transform, new Vector3(0f, 0.55f, 0f), torso, 5f, playerLayer);
            PrefabKit.Sphere(head.gameObject, 0.2f);
            BuildEyes(head.transform);
            GameObject hitEffect = SceneKit.Effect("HitEffect", SceneKit.Templates);
            Rigidbody armLeft = Arm<ArmLeft>("ArmLeft", -0.35f, torso, playerLayer);
            Rigidbody handLeft = Part<HandLeft>("HandLeft", armLeft.transform, new Vector3(0f, -0.325f, 0f), armLeft, 2f, playerLayer);
            Hand(handLeft, hitEffect);
            // Holding reaches with each hand's first child (its grip point).
            SceneKit.Child("Grip", handLeft.transform, new Vector3(0f, 0f, 0.1f));
            Rigidbody armRight = Arm<ArmRight>("ArmRight", 0.35f, torso, playerLayer);
            Rigidbody handRight = Part<HandRight>("HandRight", armRight.transform, new Vector3(0f, -0.325f, 0f), armRight, 2f, playerLayer);
            Hand(handRight, hitEffect);
            SceneKit.Child("ForcePosition", handRight.transform, new Vector3(0f, 0f, 0.1f)).AddComponent<ForcePosition>();
            Rigidbody[] legs = Leg<LegLeft, KneeLeft, FootLeft>("Left", -0.15f, hip, playerLayer, false);
            Rigidbody[] legsRight = Leg<LegRight, KneeRight, FootRight>("Right", 0.15f, hip, playerLayer, true);

            player.bodyDamagable = Damage(torso, 1f, true);
            player.headDamagable = Damage(head, 2f, false);
            foreach (Rigidbody part in new[] { hip, armLeft, handLeft, armRight, handRight, legs[0], legs[1], legs[2], legsRight[0], legsRight[1], legsRight[2] })
            {
                Damage(part, 0.6f, false);
            }

            // Each state's animation pulls the torso and head up and the feet down (world space), so the body straightens.
            Upright(torso, 20f);
            Upright(head, 20f);
            Upright(legs[2], -80f);
            Upright(legsRight[2], -80f);

            Standing standing = root.AddComponent<Standing>();
            standing.rigsToLift = new[] { PrefabKit.Move(hip, 30f), PrefabKit.Move(torso, 40f), PrefabKit.Move(head, 30f) };
            standing.animationLiftCurves = new AnimationCurve[States];
            for (int i = 0; i < States; i++)
            {
                // Lift while the hip is lower than its standing height above the ground contact.
                standing.animationLiftCurves[i] = SceneKit.Curve(0f, 1f, 1f, 1f, 1.3f, 0f);
            }
            standing.forceCapCurve = SceneKit.Curve(0f, 100f, 1f, 0f);
            Balance balance = root.AddComponent<Balance>();
            balance.balanceForce = Fill(States, 10f);
            balance.footCenterForces = Fill(States, 5f);
            RotationHandler rotation = root.AddComponent<RotationHandler>();
            rotation.rotationTorque = 20f;
            rotation.clamp = 5f;
            StayInPlace stay = root.AddComponent<StayInPlace>();
            stay.rig = hip;
            stay.force = 20f;
            StepHandler steps = root.AddComponent<StepHandler>();
            steps.steps = new Step[States];
            for (int i = 0; i < States; i++)
            {
                steps.steps[i] = new Step();
                steps.steps[i].minTime = 0.3f;
                steps.steps[i].maxTime = 0.6f;
            }
            skydiving.rigs = new[] { PrefabKit.Move(hip, 1f), PrefabKit.Move(torso, 1f), PrefabKit.Move(head, 1f) };
            skydiving.rigsToMove = new[] { PrefabKit.Move(torso, 1f), PrefabKit.Move(hip, 1f) };
            skydiving.rigsToLift = new[] { PrefabKit.Move(torso, 0.5f) };

            SceneKit.Set(gear, "m_transformHead", head.transform);
            SceneKit.Set(gear, "m_transformTorso", torso.transform);
            SceneKit.Set(gear, "m_transformFootLeft", legs[2].transform);
            SceneKit.Set(gear, "m_transformFootRight", legsRight[2].transform);
            SceneKit.Set(gear, "m_loadGearOnStart", false);

            GameObject cameraTarget = SceneKit.Child("CameraTarget", head.transform, new Vector3(0f, 0.1f, 0f));
            Camera camera = BuildCameraRig(root.transform, cameraTarget.transform);
            interaction.player = player;
            SceneKit.Set(interaction, "m_Camera", camera);

            GameObject characterPivot = SceneKit.Child("UICharacterPivot", root.transform, new Vector3(0f, 1f, 0f));
            GameObject characterCamera = SceneKit.Child("UICharacterCamera", characterPivot.transform, new Vector3(0f, 0.3f, 3f));
            characterCamera.AddComponent<Camera>().enabled = false;
            characterCamera.AddComponent<UICharacterCamera>();
            // Only the controlling player sees through these cameras; a player not in control switches them off (and on while spectated).
            // The rest of the rig stays: its rotation target and holding base aim and carry a remote player's gun.
            hasControl.objectsToRemove = new[] { camera.gameObject, characterCamera };

            GameObject flight = SceneKit.Inactive(SceneKit.Child("FlightLoop", root.transform));
            flight.AddComponent<FlightLoopTag>();
            flight.AddComponent<StudioEventEmitter>();
            root.AddComponent<Player2dSFX>();
            SceneKit.Set(player, "m_player2dSFX", root.GetComponent<Player2dSFX>());

            chat.m_preChatPopup = ChatPopupTemplate();
            chat.m_rock = TalkingRockTemplate();
            AddHitSprays(torso.transform);

            PrefabKit.Fill(root);
            return root;
        }

        private static void Upright(Rigidbody part, float force)
        {
            foreach (PhysicsAnimation animation in part.GetComponent<AnimationObject>().animations)
            {
                animation.forwardForce = animation.backwardsForce = new Vector3(0f, force, 0f);
            }
        }

        private static float[] Fill(int count, float value)
        {
            float[] values = new float[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = value;
            }
            return values;
        }

        // One body part: marker, rigidbody, joint to its parent part, drag handler, the managed
        // collision checker and a physics animation.
        private static Rigidbody Part<T>(string name, Transform parent, Vector3 localPosition, Rigidbody connected, float mass, int layer) where T : Component
        {
            GameObject go = SceneKit.Child(name, parent, localPosition);
            go.layer = layer;
            go.AddComponent<T>();
            Rigidbody body = PrefabKit.Body(go, mass, 7f, 7f);
            if (connected != null)
            {
                PrefabKit.Joint(go, connected, 45f);
            }
            go.AddComponent<DragHandler>();
            CollisionChecker checker = go.AddComponent<CollisionChecker>();
            checker.allowedSteepnesAngle = 60f;
            checker.onlyRemoveGravity = typeof(T) != typeof(FootLeft) && typeof(T) != typeof(FootRight) && typeof(T) != typeof(KneeLeft) && typeof(T) != typeof(KneeRight);
            checker.playFootSound = !checker.onlyRemoveGravity;
            AnimationObject animation = go.AddComponent<AnimationObject>();
            animation.animations = new PhysicsAnimation[States];
            for (int i = 0; i < States; i++)
            {
                animation.animations[i] = new PhysicsAnimation();
            }
            animation.switchToForwardEvent = new UnityEvent();
            animation.switchToBackwardsEvent = new UnityEvent();
            return body;
        }

        // An arm turns about its shoulder (the joint's anchor at its top end); it points forward and down,
        // half way between hanging and reaching forward.
        private static Rigidbody Arm<T>(string name, float x, Rigidbody torso, int layer) where T : Component
        {
            Quaternion pose = Quaternion.Euler(-45f, 0f, 0f);
            Rigidbody arm = Part<T>(name, torso.transform, new Vector3(x, 0.2f, 0f) + pose * Vector3.down * 0.275f, torso, 3f, layer);
            arm.transform.localRotation = pose;
            arm.GetComponent<ConfigurableJoint>().anchor = new Vector3(0f, 0.275f, 0f);
            arm.maxAngularVelocity = 20f;
            PrefabKit.Capsule(arm.gameObject, 0.07f, 0.55f);
            return arm;
        }

        private static Rigidbody[] Leg<TLeg, TKnee, TFoot>(string side, float x, Rigidbody hip, int layer, bool right) where TLeg : Component where TKnee : Component where TFoot : Component
        {
            Rigidbody leg = Part<TLeg>("Leg" + side, hip.transform, new Vector3(x, -0.3f, 0f), hip, 5f, layer);
            PrefabKit.Capsule(leg.gameObject, 0.1f, 0.45f);
            Rigidbody knee = Part<TKnee>("Knee" + side, leg.transform, new Vector3(0f, -0.35f, 0f), leg, 4f, layer);
            PrefabKit.Capsule(knee.gameObject, 0.09f, 0.4f);
            knee.gameObject.AddComponent<FootHandler>();
            Rigidbody foot = Part<TFoot>("Foot" + side, knee.transform, new Vector3(0f, -0.3f, 0.05f), knee, 2f, layer);
            PrefabKit.Box(foot.gameObject, new Vector3(0.12f, 0.08f, 0.25f));
            foreach (Rigidbody part in new[] { knee, foot })
            {
                AnimationObject animation = part.GetComponent<AnimationObject>();
                animation.isLeft = !right;
                // The editor's persistent listeners: the ground check is off while the leg swings forward, and on
                // again (with a new footstep) once it plants.
                foreach (bool planted in new[] { false, true })
                {
                    EventLink link = PrefabKit.Link(animation, planted ? "switchToBackwardsEvent" : "switchToForwardEvent", part.GetComponent<CollisionChecker>(), "SwitchActive");
                    link.withArgument = true;
                    link.argument = planted;
                }
            }
            return new[] { leg, knee, foot };
        }

        private static void Hand(Rigidbody hand, GameObject hitEffect)
        {
            PrefabKit.Sphere(hand.gameObject, 0.07f);
            hand.drag = hand.angularDrag = 1f;
            PID pid = hand.gameObject.AddComponent<PID>();
            pid.maxForce = 50f;
            pid.proportionalGain = 10f;
            pid.differentialGain = 0.5f;
            pid.maxTorque = 20f;
            pid.proportionalGainTorque = 5f;
            pid.differentialGainTorque = 0.2f;
            hand.gameObject.AddComponent<MeleeSFX>();
            MeleeWeapon punch = hand.gameObject.AddComponent<MeleeWeapon>();
            punch.animationCurve = SceneKit.Curve(0f, 1f, 0.5f, 0f);
            // A punch counts at 5 m/s or more (MeleeWeapon); the arm swings up about the shoulder and slows the fist,
            // so at 120 it fell below that 0.45 m out. 200 keeps it above 5 m/s to about 0.6 m, arm's reach.
            punch.force = 200f;
            punch.damageOnHit = 10f;
            punch.cd = 0.5f;
            punch.swingEvent = new UnityEvent();
            punch.playerHitEffect = hitEffect;
        }

        private static Damagable Damage(Rigidbody part, float multiplier, bool main)
        {
            Damagable damagable = part.gameObject.AddComponent<Damagable>();
            damagable.multiplier = multiplier;
            damagable.isMainDamagableOnBody = main;
            damagable.outOfLiveEvent = new UnityEvent();
            damagable.damageEvent = new UnityEvent();
            return damagable;
        }

        private static void BuildEyes(Transform head)
        {
            GameObject eyes = SceneKit.Child("Eyes", head, new Vector3(0f, 0.05f, 0.18f));
            eyes.AddComponent<Eyes>();
            EyeObjects objects = eyes.AddComponent<EyeObjects>();
            GameObject open = SceneKit.Child("EyesOpen", eyes.transform);
            GameObject blink = SceneKit.Inactive(SceneKit.Child("EyesClosed", eyes.transform));
            GameObject dead = SceneKit.Inactive(SceneKit.Child("EyesDead", eyes.transform));
            objects.disableOnDeath = new[] { open };
            objects.blinkObjects = new[] { blink };
            objects.enableOnDeath = new[] { dead };
            // The third eye the orb opens.
            SceneKit.Inactive(SceneKit.Child("TranscentionEye", head, new Vector3(0f, 0.15f, 0.18f))).AddComponent<TranscentionEye>();
        }

        // CameraRig follows the head; Xrot turns with the mouse's x about world up; "Yaw" keeps
        // only the heading (the damage-direction reference); Yrot pitches; the camera sits on Pivot.
        private static Camera BuildCameraRig(Transform root, Transform target)
        {
            GameObject rig = SceneKit.Child("CameraRig", root, new Vector3(0f, 1.7f, 0f));
            CameraMovement movement = rig.AddComponent<CameraMovement>();
            rig.AddComponent<GodCam>().enabled = false;
            movement.positionTarget = target;
            movement.bobberTarget = target;
            movement.m_truckMask = -1;

            // The shakes carry the view: the wobble springs back to the rig's (level) axes, the position shake to its parent.
            GameObject wobble = SceneKit.Child("WobbleShake", rig.transform);
            wobble.AddComponent<WobbleShake>().movementMultiplier = 1f;
            GameObject positionShake = SceneKit.Child("PositionShake", wobble.transform);
            positionShake.AddComponent<PositionShake>();
            GameObject xrot = SceneKit.Child("Xrot", positionShake.transform);
            RotateByMouseInput rotateX = xrot.AddComponent<RotateByMouseInput>();
            rotateX.useX = true;
            rotateX.xSpace = RotateByMouseInput.XSpace.world;
            rotateX.xVector = Vector3.up;
            rotateX.needControl = true;
            rotateX.needAlive = true;
            GameObject yaw = SceneKit.Child("Yaw", xrot.transform);
            yaw.AddComponent<IgnoreLocalAxis>();
            SceneKit.Child("RotationTarget", xrot.transform, new Vector3(0f, -0.7f, 3f)).AddComponent<RotationTarget>();
            SceneKit.Child("SpectateHaxRotator", rig.transform);

            GameObject yrot = SceneKit.Child("Yrot", xrot.transform);
            yrot.AddComponent<MouseYLook>();
            CameraRecoil recoil = xrot.AddComponent<CameraRecoil>();
            recoil.xRotation = xrot.transform;
            recoil.yRotation = yrot.transform;
            // One base for both: the grab places an item where it is then held.
            GameObject holdingBase = SceneKit.Child("HoldingBase", yrot.transform, new Vector3(0.2f, -0.3f, 0.5f));
            holdingBase.AddComponent<HoldingBaseTransform>();
            holdingBase.AddComponent<GrabbingBaseTransform>();
            GameObject pivot = SceneKit.Child("Pivot", yrot.transform);
            movement.pivot = pivot.transform;

            GameObject cameraObject = SceneKit.Child("Main Camera", pivot.transform);
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.fieldOfView = 80f;
            movement.m_Camera = camera;
            cameraObject.AddComponent<AudioListener>();
            cameraObject.AddComponent<StudioListener>();
            PostProcessingProfile profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
            profile.name = "Player Profile";
            cameraObject.AddComponent<PostProcessingBehaviour>().profile = profile;
            PlayerCamera playerCamera = cameraObject.AddComponent<PlayerCamera>();
            SceneKit.Set(playerCamera, "defaultPost", profile);
            SceneKit.Set(playerCamera, "uiPost", ScriptableObject.CreateInstance<PostProcessingProfile>());
            SceneKit.Set(playerCamera, "waterPost", ScriptableObject.CreateInstance<PostProcessingProfile>());

            GameObject black = SceneKit.Inactive(SceneKit.Child("BlackScreenImage", rig.transform));
            SceneKit.Child("BlackScreen", rig.transform).AddComponent<BlackScreen>().blackScreen = black;
            // The screen flash a stun grenade leaves (VisualEffects effect 1).
            GameObject effects = SceneKit.Child("VisualEffects", rig.transform);
            StunEffect stun = effects.AddComponent<StunEffect>();
            stun.stunImage = SceneKit.Image("StunFlash", effects.transform, new Vector2(1920f, 1080f));
            stun.stunImage.enabled = false;
            stun.stunCurve = SceneKit.Curve(0f, 0f, 1f, 1f);
            effects.AddComponent<VisualEffects>();
            return camera;
        }

        // The sprays DamageEffects plays on a hit from their side, sized by the damage: one on each side of the torso.
        private static void AddHitSprays(Transform torso)
        {
            GameObject spray = SceneKit.Template("HitSpray");
            spray.AddComponent<ParticleSystem>();
            string[] sides = { "Front", "Back", "Left", "Right" };
            Vector3[] offsets = { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
            for (int i = 0; i < sides.Length; i++)
            {
                GameObject side = SceneKit.Child("HitSpray" + sides[i], torso, offsets[i] * 0.2f);
                side.transform.localRotation = Quaternion.LookRotation(offsets[i]);
                side.AddComponent<ParticleParent>().particleObject = spray;
            }
        }

        private static GameObject ChatPopupTemplate()
        {
            GameObject popup = SceneKit.Template("ChatPopup");
            popup.AddComponent<FollowTransform>();
            SceneKit.Label("ChatPopupText", popup.transform, string.Empty);
            popup.AddComponent<TABGChatPopup>();
            return popup;
        }

        private static GameObject TalkingRockTemplate()
        {
            GameObject rock = new GameObject("TalkingRock");
            rock.transform.SetParent(SceneKit.Templates, false);
            PrefabKit.Body(rock, 5f, 0.1f, 0.1f);
            PrefabKit.Sphere(rock, 0.3f);
            GameObject text = SceneKit.Child("TextRoot", rock.transform, new Vector3(0f, 0.6f, 0f));
            SceneKit.Label("RockText", text.transform, string.Empty);
            rock.AddComponent<TalkingRock>().textRoot = text;
            return rock;
        }
    }
}
