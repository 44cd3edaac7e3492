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

        // The sandbox options as its options menu saves them: drag on impact, strong drag.
        private static void SandboxOptions()
        {
            PlayerPrefs.SetInt("DragWhen", 1);
            PlayerPrefs.SetInt("ObjectDrag", 10);
            PDSOptions.ReadOptions();
            Load("Sandbox");
        }

        // The x, y, z after "position" and after "scale" in a `look` line.
        private static float[] Look(string line, string what)
        {
            string v = line.Substring(line.IndexOf(what + " (") + what.Length + 2);
            return v.Substring(0, v.IndexOf(')')).Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        // T1: with the default options, layer 2 is picked with its number key and a bush sprayed ahead
        // lands, stops on the ground's friction within reach and roots: it stays put, its center lower than
        // its half size (0.25 a unit of scale) above the ground (it sank); the right button aimed at it erases it.
        [Fact]
        public void SandboxSpraysSettlesAndErasesProps()
        {
            Do("load Sandbox", "key 2", "mousebutton 0", "step 120");
            string settled = Run("look Bush(Clone)")[0];
            Do("step 120");
            Assert.Equal(settled, Run("look Bush(Clone)")[0]);
            float[] p = Look(settled, "position");
            Assert.InRange(p[2], 3f, 15f);
            Assert.InRange(p[1], -1f, 0.25f * Look(settled, "scale")[1]);
            float yaw = Mathf.Atan2(p[0], p[2]) * Mathf.Rad2Deg, pitch = Mathf.Atan2(3f - p[1], new Vector2(p[0], p[2]).magnitude) * Mathf.Rad2Deg;
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", yaw, -pitch), "mousebutton 1");
            Assert.StartsWith("error: no active object", Run("look Bush(Clone)")[0]);
        }

        // T1: wind pushes settled props while V is held, RemovePhysics strips them, W flies the camera.
        [Fact]
        public void SandboxWindRemovePhysicsAndFreeFly()
        {
            SandboxOptions();
            Run("mouse 0 -90", "mousebutton 0 10", "step 150");
            Pds pds = Pds.Instance;
            Vector3[] before = pds.allObjects.Select(p => p.transform.position).ToArray();
            Run("down V", "step 30", "up V");
            Assert.Contains(pds.allObjects, p => Vector3.Distance(p.transform.position, before[pds.allObjects.IndexOf(p)]) > 0.05f);
            Object.FindObjectOfType<RemoveAllPhysics>().RemovePhysics();
            Run("step 1");
            Assert.Empty(Object.FindObjectsOfType<Rigidbody>());
            Run("mouse 0 90", "key W 30");
            Assert.True(Position("SandboxCamera").z > 1f);
        }

        // T2: the manager writes the waves to the material, the probe sits on the surface, the
        // buoy floats on the waves, and a time override drives the shader time.
        [Fact]
        public void OceanWritesWavesAndFloatsObjects()
        {
            Load("Ocean");
            Run("step 30");
            OceanManager ocean = OceanManager.Instance;
            Material material = Commands.FindActive("OceanSurface").GetComponent<MeshRenderer>().sharedMaterial;
            Assert.Equal(0.5f, material.GetFloatArray("_GerstnerAmplitudes")[0]);
            Assert.Equal(Time.time, Shader.GetGlobalFloat("_OceanTime"));
            Vector3 probe = Position("HeightProbe");
            Assert.Equal(ocean.GetWaterSurfaceHeight(new Vector3(-2f, 5f, 1f)), probe.y, 4);
            Assert.NotEqual(0f, probe.y);
            Assert.NotEqual(new Vector3(3f, 0f, 2f), Position("Buoy"));
            new GameObject("TimeOverride").AddComponent<ZenvaTro.Testing.TestOverrideOceanTimeFunction>();
            Run("step 2");
            Assert.Equal(Mathf.Sin(Time.time), Shader.GetGlobalFloat("_OceanTime"));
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

        // D4: the debug menu's buttons load the client test scene and the server view.
        [Fact]
        public void NetworkDebugMenuLoadsTheTestScenes()
        {
            Load("NetworkTest");
            Run("click ClientButton", "step 1");
            Assert.Equal("DevNetworkTest", SceneManager.GetActiveScene().name);
            Debug.Lines.Clear();
            Run("key 3", "step 1");
            Assert.Contains("Group: 3", Debug.Lines);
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

    // Modules joined to the offline player (host/Scenes/PlaygroundScene.cs): look, recoil, shake,
    // the god camera, photo mode and the shoot-point debugger.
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

        // T4: a shake sent by AddScreenShake swings the wobble and its spring brings it back.
        [Fact]
        public void ScreenShakeWobblesAndSettles()
        {
            WobbleShake wobble = Find<WobbleShake>();
            GameObject gun = new GameObject("Shaker");
            gun.transform.position = Camera.main.transform.position;
            AddScreenShake shake = gun.AddComponent<AddScreenShake>();
            shake.shake = new Vector3(10f, 0f, 0f);
            shake.auto = true;
            Run("step 3");
            Assert.True(Quaternion.Angle(Quaternion.identity, wobble.transform.localRotation) > 1f);
            Run("step 300");
            Assert.True(Quaternion.Angle(Quaternion.identity, wobble.transform.localRotation) < 0.5f);
        }

        // D1: with the god camera on, the player loses control and WASD/E fly the camera rig.
        [Fact]
        public void GodCamFliesTheRig()
        {
            GodCam god = Find<GodCam>();
            god.enabled = true;
            Assert.False(Player.localPlayer.GetComponent<HasControl>().hasControl);
            Vector3 start = god.transform.position;
            Run("key W 30", "key E 30");
            Vector3 moved = god.transform.position - start;
            Assert.True(Vector3.Dot(moved, Camera.main.transform.forward) > 0.5f);
            Assert.True(moved.y > 0.5f);
            god.enabled = false;
            Assert.True(Player.localPlayer.GetComponent<HasControl>().hasControl);
        }

        // T6/D2: B pauses time and shows the free camera behind the player's view with the
        // inventory UI hidden; the arrows cycle the cameras; B again resumes.
        [Fact]
        public void PhotoModePausesAndCyclesCameras()
        {
            GameObject tool = new GameObject("ScreenShotTool");
            tool.SetActive(false);
            GameObject free = new GameObject("FreeCamera");
            free.transform.SetParent(tool.transform, false);
            free.AddComponent<Camera>();
            GameObject second = new GameObject("SecondCamera");
            second.transform.SetParent(tool.transform, false);
            second.AddComponent<Camera>();
            tool.AddComponent<ScreenShotTool>();
            tool.SetActive(true);
            GameObject ui = Object.FindObjectOfType<InventoryUI>().gameObject;
            Run("step 1", "key B");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(free.activeSelf);
            Assert.False(ui.activeSelf);
            Assert.True(Vector3.Distance(Player.localPlayer.m_playerCamera.transform.position - free.transform.forward * 5f, free.transform.position) < 0.01f);
            Run("key RightArrow");
            Assert.True(second.activeSelf);
            Assert.False(free.activeSelf);
            Run("key LeftArrow", "key B");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(free.activeSelf);
            Assert.True(ui.activeSelf);
        }

        // D5: DEBUGDUDE sits on the held gun's shoot point; the arrows move that point 50 units.
        [Fact]
        public void DebugDudeMovesTheShootPoint()
        {
            GameObject gun = new GameObject("DebugGun");
            gun.AddComponent<Weapon>();
            GameObject muzzle = new GameObject("Muzzle");
            muzzle.transform.SetParent(gun.transform, false);
            muzzle.AddComponent<ShootPosition>();
            Player.localPlayer.GetComponent<WeaponHandler>().rightWeapon = gun.GetComponent<Weapon>();
            GameObject dude = new GameObject("DEBUGDUDE");
            dude.AddComponent<DEBUGDUDE>();
            Run("key UpArrow");
            Assert.Equal(new Vector3(0f, 0f, 50f), muzzle.transform.position);
            Assert.Equal(muzzle.transform.position, dude.transform.position);
            Run("key DownArrow", "key DownArrow");
            Assert.Equal(new Vector3(0f, 0f, -50f), dude.transform.position);
        }
    }

    // Debug tools on the "Bench" scene (host/Scenes/ModuleScenes.cs).
    public class ModuleDebugToolTests : TestGame
    {
        public ModuleDebugToolTests()
        {
            ModuleScenes.Register();
            SceneManager.LoadScene("Bench");
            Run("step 2");
        }

        // A plain prop (box collider, mesh) kept as a template under the scene's inactive holder.
        private static GameObject Template(string name)
        {
            GameObject go = SceneKit.Child(name, SceneKit.Templates);
            PrefabKit.Box(go, Vector3.one * 0.5f);
            PrefabKit.Mesh(go, name);
            return go;
        }

        // D1: the top camera looks straight down and WASD pan it over the map.
        [Fact]
        public void TopCameraPansLookingDown()
        {
            GameObject cam = new GameObject("TopCamera");
            cam.AddComponent<GenericInputHandler>().hasControl = true;
            cam.AddComponent<TopCameraMovement>();
            Run("key W 30", "key D 30");
            Assert.True(Vector3.Angle(Vector3.down, cam.transform.forward) < 0.01f);
            Assert.True(cam.transform.position.z > 1f && cam.transform.position.x > 1f);
        }

        // D3: the scroll wheel slows time down to 0.01 and back up to 1.
        [Fact]
        public void SlowMotionFollowsTheScrollWheel()
        {
            new GameObject("SlowMotion").AddComponent<SlowMotion>();
            Input.SetAxis("Mouse ScrollWheel", -1f);
            Run("step 1");
            Assert.Equal(0.7f, Time.timeScale, 4);
            Run("step 2");
            Input.SetAxis("Mouse ScrollWheel", -0.1f);
            Run("step 5");
            Assert.Equal(0.01f, Time.timeScale, 4);
            Input.SetAxis("Mouse ScrollWheel", 1f);
            Run("step 5");
            Assert.Equal(1f, Time.timeScale);
        }

        // D3: the trash simulator scatters its props as bodies around itself, upright-locked.
        [Fact]
        public void TrashSimulatorScattersBodies()
        {
            GameObject sim = new GameObject("Trash");
            sim.SetActive(false);
            sim.transform.position = new Vector3(0f, 3f, 0f);
            TrashSimulator trash = sim.AddComponent<TrashSimulator>();
            trash.trashObjects = new[] { Template("Can") };
            trash.objects = 6;
            trash.freezeRotation = true;
            trash.killTag = "Water";
            sim.SetActive(true);
            Run("step 1");
            Rigidbody[] bodies = sim.GetComponentsInChildren<Rigidbody>();
            Assert.Equal(6, bodies.Length);
            Assert.All(bodies, b => Assert.True(b.constraints == (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ) && b.GetComponent<KillMeIfICollideWithTag>().killTag == "Water"));
            Assert.All(bodies, b => Assert.InRange(Vector3.Distance(new Vector3(0f, 3f, 0f), b.transform.position), 0f, 10f));
        }

        // D3: the loot simulator turns the loot spots into small bodies and L strips them again.
        [Fact]
        public void LootSimulatorSimulatesAndStrips()
        {
            GameObject[] spots = Enumerable.Range(0, 3).Select(i => new GameObject("Loot" + i)).ToArray();
            foreach (GameObject spot in spots)
            {
                PrefabKit.Mesh(spot, "Loot");
                spot.AddComponent<LootTAG>();
            }
            GameObject sim = new GameObject("LootSimulator");
            sim.AddComponent<LootSimulator>();
            Run("step 1");
            Assert.All(spots, s => Assert.True(s.transform.parent == sim.transform && s.transform.localScale == Vector3.one * 0.2f && s.GetComponent<Rigidbody>() != null && s.GetComponent<BoxCollider>() != null));
            Run("key L");
            Assert.All(spots, s => Assert.True(s.GetComponent<Rigidbody>() == null && s.GetComponent<Renderer>() == null && s.GetComponent<MeshFilter>() == null));
        }

        // D3: SpawnPlayer spawns the friend or the enemy at the spawn point moving with the torso;
        // the mouse buttons spawn only in the editor.
        [Fact]
        public void SpawnRagdollsSpawnsAtThePoint()
        {
            GameObject spawner = new GameObject("Spawner");
            spawner.SetActive(false);
            GameObject torso = new GameObject("Torso");
            torso.transform.SetParent(spawner.transform, false);
            torso.AddComponent<Torso>();
            torso.AddComponent<Rigidbody>().useGravity = false;
            SpawnRagdolls spawn = spawner.AddComponent<SpawnRagdolls>();
            spawn.enemy = Template("Enemy");
            spawn.friend = Template("Friend");
            spawn.enemy.AddComponent<Rigidbody>();
            spawn.friend.AddComponent<Rigidbody>();
            spawn.spawnPos = new GameObject("SpawnPos").transform;
            spawn.spawnPos.position = new Vector3(5f, 2f, 0f);
            spawner.SetActive(true);
            torso.GetComponent<Rigidbody>().velocity = new Vector3(10f, 0f, 0f);
            Run("mousebutton 0", "mousebutton 1");
            Assert.DoesNotContain(Object.FindObjectsOfType<Rigidbody>(), r => r.name.EndsWith("(Clone)"));
            spawn.SpawnPlayer(true);
            spawn.SpawnPlayer(false);
            Rigidbody[] clones = Object.FindObjectsOfType<Rigidbody>().Where(r => r.name.EndsWith("(Clone)")).ToArray();
            Assert.Equal(new[] { "Enemy(Clone)", "Friend(Clone)" }, clones.Select(c => c.name).OrderBy(n => n));
            Assert.All(clones, c => Assert.True(c.transform.position == new Vector3(5f, 2f, 0f) && Vector3.Distance(c.velocity, new Vector3(10f, 0f, 0f)) <= 1f));
        }

        // D5: DebugPrefab spawns one copy under its parent (Win) or toggles it (DebugPref); the
        // highlighter stays on; the visual scaler removes itself; Lag logs; ADSDEBUGGER switches
        // off the listed scripts and the root's RemoveMouse.
        [Fact]
        public void DebugPrefabAndVisuals()
        {
            DebugPrefab debug = new GameObject("DebugPrefab").AddComponent<DebugPrefab>();
            debug.m_parent = new GameObject("Parent").transform;
            debug.m_parent.position = new Vector3(1f, 2f, 3f);
            debug.m_pref = Template("Marker");
            Run("step 1");
            debug.Win();
            debug.Win();
            Assert.Single(debug.m_parent.Cast<Transform>());
            Assert.Equal(new Vector3(1f, 2f, 3f), debug.m_parent.GetChild(0).position);
            debug.DebugPref();
            Run("step 1");
            Assert.Empty(debug.m_parent.Cast<Transform>());
            debug.DebugPref();
            Assert.Single(debug.m_parent.Cast<Transform>());

            GameObject lit = new GameObject("Lit");
            lit.AddComponent<Highlighter>();
            lit.AddComponent<DebugHighlighter>();
            DebugVisualScaler scaler = lit.AddComponent<DebugVisualScaler>();
            lit.AddComponent<Lag>();
            Debug.Lines.Clear();
            Run("step 2");
            Assert.True(lit.GetComponent<Highlighter>().IsOn && lit.GetComponent<Highlighter>().OnColor == Color.white);
            Assert.True(scaler == null);
            Assert.Contains("LAAG", Debug.Lines);

            GameObject root = new GameObject("PlayerRoot");
            RemoveMouse mouse = root.AddComponent<RemoveMouse>();
            GameObject child = new GameObject("Ads");
            child.SetActive(false);
            child.transform.SetParent(root.transform, false);
            ADSDEBUGGER ads = child.AddComponent<ADSDEBUGGER>();
            ads.sctipsToDisable = new MonoBehaviour[] { root.AddComponent<SlowMotion>() };
            child.SetActive(true);
            Assert.False(mouse.enabled);
            Assert.False(ads.sctipsToDisable[0].enabled);
        }
    }
}
