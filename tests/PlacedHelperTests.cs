using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // Reads what `look NAME` prints.
    public static class Looks
    {
        public static string Line(string name)
        {
            return Commands.Run("look " + name).Single();
        }

        // "position", "rotation" or "scale" of the named active object.
        public static Vector3 Get(string name, string what)
        {
            float[] v = TestGame.Triple(Line(name), what);
            return new Vector3(v[0], v[1], v[2]);
        }

        public static bool Seen(string name)
        {
            return Line(name).StartsWith("look:");
        }
    }

    // The helpers placed on the "Bench" scene (host/Scenes/BenchHelpers.cs), loaded by name.
    public class BenchTests : TestGame
    {
        public BenchTests()
        {
            Run("load Bench", "step 2");
        }

        private static Vector3 Pos(string name) => Looks.Get(name, "position");
        private static Vector3 Rot(string name) => Looks.Get(name, "rotation");
        private static Vector3 Scale(string name) => Looks.Get(name, "scale");

        [Fact]
        public void T3_TheTurretTurnsWithTheKeys()
        {
            Run("key D 10");
            Assert.Equal(8f, Rot("Turret").y, 1);
            Run("key W 10");
            Assert.Equal(8f, Rot("Turret").x, 0);
        }

        // A click at the screen's corner places the target 1.5 above the ground; the average sits at its hands'
        // mean plus its offset turned by the rig; the sway rises against the falling body; the chase camera
        // closes in; the turned-out view comes back within 90 degrees of its head.
        [Fact]
        public void T5_CameraRigHelpers()
        {
            Run("mousebutton 0", "step 60");
            Assert.Equal(1.5f, Pos("MouseTarget").y, 2);
            Assert.Equal(new Vector3(-6f, 1f, 0f), Pos("Average"));
            Assert.True(Pos("Sway").y > 2.5f);
            Assert.True(Pos("ChaseCam").z > -5.5f);
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, Rot("LookBack").y)), 0f, 90f);
        }

        [Fact]
        public void T9_TheBakerHidesAtFrame100AndShowsAt200()
        {
            Run("step 110");
            Assert.True(Logged("should have disappeared") && !Logged("should show"));
            Run("step 100");
            Assert.True(Logged("should show"));
        }

        [Fact]
        public void T10_TheEyeLooksTowardItsTargetWithinItsRadius()
        {
            Run("step 60");
            Vector3 eye = Pos("Eye");
            Assert.InRange(eye.x, 0.05f, 0.11f);
            Assert.Equal(20.03f, eye.z, 2);
        }

        [Fact]
        public void T11_TheCallerScalesItsFollowerToHalfTheManagedScaler()
        {
            Run("step 120");
            Assert.Equal(2f, Scale("Scaler").x, 1);
            Assert.Equal(Scale("Scaler").x * 0.5f, Scale("ScaleFollower").x, 1);
        }

        [Fact]
        public void T12_AnimatorsScaleSpinAndEase()
        {
            Run("step 90");
            Assert.Equal(Vector3.one, Scale("Jiggle"));
            Assert.Equal(Vector3.one * 2f, Scale("Pulse"));
            Assert.Equal(1.5f, Scale("Spinner").x);
            Assert.True(Rot("Spinner").y > 45f);
            Assert.Equal(5f, Pos("Chaser").x, 1);
        }

        [Fact]
        public void T13_RotatorsAndOrienters()
        {
            Run("key W 30", "step 90");
            Assert.True(Rot("Propeller").z > 5f);
            Assert.Equal(0f, Rot("Fan").y);
            Assert.Equal(45f, Rot("Looker").y, 1);
            Assert.Equal(new Vector3(0f, 45f, 0f), Rot("Flag"));
            Assert.Equal(0f, Rot("Level").z);
            Assert.Equal(90f, Rot("Pillar").y, 1);
            Assert.Equal(90f, Rot("Nose").y, 1);
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, Rot("Tumbler").z)), 0f, 20f);
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, Rot("Bobber").x)), 0f, 20f);
            Assert.InRange(Pos("Floater").y, 2.5f, 3.1f);
        }

        [Fact]
        public void T14_FollowersKeepTheirPlace()
        {
            Run("step 60");
            Vector3 rocket = Pos("Rocket");
            Assert.Equal(new Vector3(rocket.x, 0.1f, rocket.z), Pos("Shadow"));
            Assert.Equal(rocket + Vector3.up, Pos("Rider"));
            Assert.Equal(Pos("Bandage") + new Vector3(0f, 0.5f, 0f), Pos("BandageLabel"));
            Assert.Equal(0.25f, Scale("Badge").x);
            Assert.True(Pos("Seeker").z > 51f && Pos("Puller").z > 51f);
        }

        // The swarm rises, the drag caps the fall, the stabilized body falls slowly, the weight drops once its
        // gravity comes on, the pad throws the bouncer up, a click kicks the kicker forward.
        [Fact]
        public void T15_RigidbodyTweaks()
        {
            // A click counts once, also when its frame has no physics step.
            Run("mousebutton 0", "step 150");
            Assert.True(Pos("SwarmBody0").y > 4f);
            Assert.True(Pos("Drifter").y > 30f);
            Assert.True(Pos("Feather").y > 8f);
            Assert.True(Pos("Weight").y < 1f);
            Assert.True(Pos("Bouncer").y > 1f);
            Assert.True(Logged("Do it") && Pos("Kicker").z > 60.5f);
        }

        [Fact]
        public void T16_EventsAndLifetimes()
        {
            Assert.False(Looks.Seen("Hidden"));
            Assert.True(Looks.Seen("Marker(Clone)") && Looks.Seen("Barrel(Clone)") && Logged("Spawn"));
            Run("step 60");
            Assert.True(Pos("Ball").y > Pos("Lid").y - 1f);
            Run("step 40");
            Assert.True(Logged("BOOM") && Looks.Seen("Smoke") && Looks.Seen("Ribbon"));
            Run("step 120");
            Assert.False(Looks.Seen("Smoke") || Looks.Seen("Ribbon"));
        }

        // The anvil's hit on the dummy plays its hit effect 1 there; the crate's dust and effect 0 play where it
        // lands; the zapper zaps its tethered target.
        [Fact]
        public void T17_CollisionEffectsAndDamage()
        {
            Run("step 90");
            Assert.Equal(-15f, Pos("Effect1(Clone)").x);
            Vector3 dust = Pos("Dust");
            Assert.True(dust.x == -5f && dust.y < 0.05f);
            Assert.Equal(-5f, Pos("Effect0(Clone)").x);
            Assert.True(Logged("Dealing DMG"));
        }

        [Fact]
        public void T18_TrashAndLootSimulators()
        {
            Vector3 can = Pos("Can(Clone)");
            Assert.InRange(Vector2.Distance(new Vector2(can.x, can.z), new Vector2(-10f, 90f)), 0f, 5f);
            Assert.Equal(0.2f, Scale("LootSpot0").x, 2);
        }

        [Fact]
        public void D1_TheTopCameraPansLookingDown()
        {
            Run("key W 30", "key D 30");
            Assert.Equal(90f, Rot("TopCamera").x, 1);
            Assert.True(Pos("TopCamera").z > 101f && Pos("TopCamera").x > 1f);
        }

        // P toggles the debug marker; the highlighter and Lag run; the ADS debugger stops its rig's turning.
        [Fact]
        public void D5_DebugPrefabLagAndAdsDebugger()
        {
            Run("key P");
            Assert.Equal(new Vector3(-10f, 2f, 102f), Pos("DebugMarker(Clone)"));
            Run("key P");
            Assert.False(Looks.Seen("DebugMarker(Clone)"));
            Assert.True(Logged("LAAG"));
            Assert.Equal(Vector3.zero, Rot("AdsRig"));
        }
    }

    // Photo mode and the billboard sign in the offline Playground (host/Scenes/PlaygroundScene.cs).
    public class PhotoModeTests : TestGame
    {
        public PhotoModeTests()
        {
            SceneManager.RegisterScene(PlaygroundScene.Index, PlaygroundScene.Name, PlaygroundScene.Build);
            MenuScene.OfflineSceneName = PlaygroundScene.Name;
            Run("key Escape", "step 200", "click OfflineButton", "step 30");
        }

        // T6/D2: B freezes the game (W no longer walks) and shows the free camera 5 units behind the view; the
        // arrows cycle the cameras; B again lets the player walk. T5: the sign turns as the view turns.
        [Fact]
        public void T6_PhotoModePausesFreesACameraAndCycles()
        {
            Run("mouse 5 0", "step 1");
            Assert.Equal(Looks.Get("Main Camera", "rotation"), Looks.Get("Sign", "rotation"));
            Run("key B");
            string before = Run("state")[0];
            Run("key W 30");
            Assert.Equal(before, Run("state")[0]);
            Assert.Equal(Looks.Get("Main Camera", "position").z - 5f, Looks.Get("FreeCamera", "position").z, 1);
            Run("key RightArrow");
            Assert.True(Looks.Seen("SecondCamera") && !Looks.Seen("FreeCamera"));
            Run("key LeftArrow", "key B", "key W 30");
            Assert.NotEqual(before, Run("state")[0]);
        }
    }

    // The Armory's debug tools (host/Scenes/ArmoryScene.cs) and the gun's shake.
    public class ArmoryToolTests : ArmoryGame
    {
        // T4: a shot kicks the local player's camera wobble.
        [Fact]
        public void T4_AShotShakesTheView()
        {
            PickUp("Pistol");
            PickUp("PistolAmmo");
            Run("key R", "step 60");
            Vector3 before = Looks.Get("WobbleShake", "rotation");
            Run("mousebutton 0");
            Assert.True(Vector3.Distance(before, Looks.Get("WobbleShake", "rotation")) > 0.5f);
        }

        // D1: the god camera rig flies up with E and along the player's view with W.
        [Fact]
        public void D1_TheGodCamRigFlies()
        {
            Vector3 start = Looks.Get("GodCamRig", "position");
            Run("key E 30", "key W 30");
            Vector3 moved = Looks.Get("GodCamRig", "position") - start;
            Assert.True(moved.y > 1f && moved.z > 0.5f);
        }

        // D3: scrolling down slows time (the god camera flies a tenth as far), scrolling up brings it back.
        [Fact]
        public void D3_TheScrollWheelSlowsTime()
        {
            float y = Looks.Get("GodCamRig", "position").y;
            Run("scroll -1 3", "key E 30");
            float slow = Looks.Get("GodCamRig", "position").y - y;
            Run("scroll 1 5", "step 60");
            y = Looks.Get("GodCamRig", "position").y;
            Run("key E 30");
            Assert.True(slow < 0.3f * (Looks.Get("GodCamRig", "position").y - y));
        }

        // D5: DEBUGDUDE, in DebugArmory only, sits on the held gun's shoot point; the up arrow pushes that point 50 units ahead.
        [Fact]
        public void D5_DebugDudeMovesTheShootPoint()
        {
            Assert.False(Looks.Seen("DEBUGDUDE"));
            Do("load DebugArmory", "step 2");
            Vector3 point = Looks.Get("DEBUGDUDE", "position");
            Run("key UpArrow");
            Assert.Equal(50f, Vector3.Distance(point, Looks.Get("DEBUGDUDE", "position")), 0);
        }
    }
}
