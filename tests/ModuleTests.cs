using System.Linq;
using Host;
using HighlightingSystem;
using Landfall.Network;
using PhysicsDressingSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvaTro;
using Pds = PhysicsDressingSystem.PhysicsDressingSystem;

namespace Tests
{
    // The module scenes (host/Scenes/ModuleScenes.cs), loaded by name and driven by typed commands.
    public class ModuleTests : TestGame
    {
        public ModuleTests()
        {
            ModuleScenes.Register();
        }

        private static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            Run("step 2");
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        private static Vector3 Position(string name)
        {
            return Commands.FindActive(name).transform.position;
        }

        // The sandbox options set in the main menu's options: drag on impact, strong drag.
        private static void SandboxOptions()
        {
            Run("key Escape", "step 120", "click OptionsButton", "type ObjectDragSlider 10", "click DragWhenRight", "step 2", "click OptionsBackButton");
            Load("Sandbox");
        }

        // T1: with the default options, layer 2 is picked with its number key and a bush sprayed ahead
        // lands keeping the drag set at spawn, stops on the ground's friction within reach and roots: it stays
        // put, its center lower than its half size (0.25 a unit of scale) above the ground (it sank); the right
        // button aimed at it erases it.
        [Fact]
        public void SandboxSpraysSettlesAndErasesProps()
        {
            Do("load Sandbox", "key 2", "mousebutton 0", "step 70");
            Assert.Equal(0.3f, Pds.Instance.allObjects[0].GetComponent<Rigidbody>().drag);
            Do("step 50");
            string settled = Run("look Bush(Clone)")[0];
            Do("step 120");
            Assert.Equal(settled, Run("look Bush(Clone)")[0]);
            float[] p = Triple(settled, "position");
            Assert.InRange(p[2], 3f, 15f);
            Assert.InRange(p[1], -1f, 0.25f * Triple(settled, "scale")[1]);
            float yaw = Mathf.Atan2(p[0], p[2]) * Mathf.Rad2Deg, pitch = Mathf.Atan2(3f - p[1], new Vector2(p[0], p[2]).magnitude) * Mathf.Rad2Deg;
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", yaw, -pitch), "mousebutton 1");
            Assert.StartsWith("error: no active object", Run("look Bush(Clone)")[0]);
        }

        // T1: wind pushes settled props while V is held, the REMOVE ALL PHYSICS button strips them, W flies the camera.
        [Fact]
        public void SandboxWindRemovePhysicsAndFreeFly()
        {
            SandboxOptions();
            Run("mouse 0 -90", "mousebutton 0 10", "step 150");
            Pds pds = Pds.Instance;
            Vector3[] before = pds.allObjects.Select(p => p.transform.position).ToArray();
            Run("down V", "step 30", "up V");
            Assert.Contains(pds.allObjects, p => Vector3.Distance(p.transform.position, before[pds.allObjects.IndexOf(p)]) > 0.05f);
            Run("click RemoveAllPhysicsButton");
            Assert.Empty(Object.FindObjectsOfType<Rigidbody>());
            Run("mouse 0 90", "key W 30");
            Assert.True(Position("SandboxCamera").z > 1f);
        }

        // T2: the manager writes the waves to the material, the probe sits on the surface, the
        // buoy floats on the waves, and the scene's time override drives the shader time.
        [Fact]
        public void OceanWritesWavesAndFloatsObjects()
        {
            Load("Ocean");
            Run("step 30");
            OceanManager ocean = OceanManager.Instance;
            Material material = Commands.FindActive("OceanSurface").GetComponent<MeshRenderer>().sharedMaterial;
            Assert.Equal(0.5f, material.GetFloatArray("_GerstnerAmplitudes")[0]);
            Assert.Equal(Mathf.Sin(Time.time), Shader.GetGlobalFloat("_OceanTime"));
            Vector3 probe = Position("HeightProbe");
            Assert.Equal(ocean.GetWaterSurfaceHeight(new Vector3(-2f, 5f, 1f)), probe.y, 4);
            Assert.NotEqual(0f, probe.y);
            Assert.NotEqual(new Vector3(3f, 0f, 2f), Position("Buoy"));
        }

        // T2 rule: a single wave answers A sin(k d.x + phase t) with the time function overridden,
        // and its steepness moves points along the wave direction.
        [Fact]
        public void OceanWaveHeightFollowsTheGerstnerFormula()
        {
            Load("Ocean");
            OceanManager ocean = OceanManager.Instance;
            WaterSetting setting = ScriptableObject.CreateInstance<WaterSetting>();
            setting.Waves[0] = ModuleScenes.Wave(2f, 90f, 0.5f, 1f, 0f);
            for (int i = 1; i < 8; i++)
            {
                setting.Waves[i] = ModuleScenes.Wave(0f, 0f, 1f, 0f, 0f);
            }
            SceneKit.Set(ocean, "_waterSetting", setting);
            ocean.OverrideTimeEvaluationFunction(() => 1f);
            Assert.Equal(2f * Mathf.Sin(0.5f * 3f + 1f), ocean.GetWaterSurfaceHeight(new Vector3(3f, 7f, 9f)), 4);
            setting.Waves[0] = ModuleScenes.Wave(2f, 90f, 0.5f, 1f, 0.5f);
            Vector3 moved = ocean.GetGerstnerPositon(new Vector3(3f, 0f, 9f));
            Assert.Equal(3f + 0.5f * 2f * Mathf.Cos(2.5f), moved.x, 4);
            Assert.Equal(9f, moved.z, 4);
        }

        // D4: the debug menu's buttons load the client test scene (whose simulated player logs its walking) and the server view.
        [Fact]
        public void NetworkDebugMenuLoadsTheTestScenes()
        {
            Load("NetworkTest");
            Run("click ClientButton", "step 1");
            Assert.Equal("DevNetworkTest", SceneManager.GetActiveScene().name);
            Debug.Lines.Clear();
            Run("key 3", "step 1");
            Assert.Contains("Group: 3", Debug.Lines);
            Run("key W 20");
            Assert.True(Logged("isWalkingForward"));
            Load("NetworkTest");
            Run("click ServerButton", "step 1");
            Assert.Equal("NetworkServer", SceneManager.GetActiveScene().name);
        }

        // D1: the server camera pans with WASD (faster with shift) and zooms with O and L.
        [Fact]
        public void ServerCameraPansAndZooms()
        {
            Load("NetworkServer");
            Run("key W 30");
            float walked = Position("ServerCamera").z;
            Assert.True(walked > 0f);
            Run("down LeftShift", "key W 30", "up LeftShift");
            Assert.True(Position("ServerCamera").z - walked > 1.5f * walked);
            Run("key O 5");
            Assert.Equal(450f, Camera.main.orthographicSize);
        }
    }

    // Modules joined to the offline player (host/Scenes/PlaygroundScene.cs): look and recoil.
    public class ModulePlayerTests : TestGame
    {
        public ModulePlayerTests()
        {
            SceneManager.RegisterScene(PlaygroundScene.Index, PlaygroundScene.Name, PlaygroundScene.Build);
            MenuScene.OfflineSceneName = PlaygroundScene.Name;
            Run("key Escape", "step 200", "click OfflineButton", "step 30");
            Assert.NotNull(Player.localPlayer);
        }

        private static T Find<T>() where T : Component
        {
            return Player.localPlayer.GetComponentInChildren<T>(true);
        }

        // T3: mouse pitch is clamped at 85 degrees and scales with the saved Y sensitivity, mouse
        // x turns the view; a recoil kick turns the view up and to the side along its curve.
        [Fact]
        public void MouseLookClampsScalesAndTakesRecoil()
        {
            TABG.MouseYLook look = Find<TABG.MouseYLook>();
            Run("mouse 0 -50 60");
            Assert.Equal(85f, look.rotation);
            look.rotation = 0f;
            Run("mouse 0 -1");
            float single = look.rotation;
            Assert.True(single > 0f);
            PlayerPrefs.SetInt(OptionsHolder.SENSITIVITY_Y_KEY, 20);
            OptionsHolder.ReadOptions();
            look.rotation = 0f;
            Run("mouse 0 -1");
            Assert.Equal(2f * single, look.rotation, 3);
            look.rotation = 0f;
            Transform xrot = Find<TABG.RotateByMouseInput>().transform;
            float yaw = xrot.eulerAngles.y;
            Run("mouse 2 0");
            Assert.True(Mathf.DeltaAngle(yaw, xrot.eulerAngles.y) > 1f);
            yaw = xrot.eulerAngles.y;
            Find<TABG.CameraRecoil>().AddRecoil(new Vector2(10f, 10f), SceneKit.Curve(0f, 0f, 0.2f, 1f));
            Run("step 20");
            Assert.True(look.rotation < -1f);
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, xrot.eulerAngles.y)) > 1f);
        }
    }
}
