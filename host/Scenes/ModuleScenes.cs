// Host module scenes: small scenes built in code for the bundled modules that have no place in the game's own scenes.
using Landfall.Network;
using PhysicsDressingSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZenvaTro;
using ZenvaTro.Testing;

namespace Host
{
    // 10 "Sandbox": the physics dressing system on a free-fly camera above a ground box.
    // 11 "Ocean": the ocean manager with a floating buoy and a height probe.
    // 12 "NetworkTest": the network debug menu; its buttons load 13 "DevNetworkTest" (the network
    // test listener) and 14 "NetworkServer" (the top-down server camera). 15 "Bench": an empty
    // stage for the helper components.
    public static class ModuleScenes
    {
        public static void Register()
        {
            SceneManager.RegisterScene(10, "Sandbox", BuildSandbox);
            SceneManager.RegisterScene(11, "Ocean", BuildOcean);
            SceneManager.RegisterScene(12, "NetworkTest", BuildNetworkTest);
            SceneManager.RegisterScene(13, "DevNetworkTest", BuildDevNetworkTest);
            SceneManager.RegisterScene(14, "NetworkServer", BuildNetworkServer);
            SceneManager.RegisterScene(15, "Bench", BuildBench);
        }

        // A bench for the helper components: the managed update handlers, a ground box (top at
        // y 0) and a main camera looking along +z from (0, 1, -10).
        public static void BuildBench()
        {
            Begin();
            GameObject managed = SceneKit.Root("Managed");
            managed.AddComponent<ManagedUpdateHandler>();
            managed.AddComponent<ManagedFixedUpdateHandler>();
            GameObject ground = SceneKit.Root("Ground");
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            PrefabKit.Box(ground, new Vector3(200f, 1f, 200f));
            GameObject cam = SceneKit.Root("BenchCamera");
            cam.transform.position = new Vector3(0f, 1f, -10f);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            BenchHelpers.Build(cam);
            SceneKit.ActivateRoots();
        }

        // Each module scene runs as its own play session would: with time running (the menu's
        // intro leaves the time scale at 0).
        private static void Begin()
        {
            SceneKit.Begin();
            Time.timeScale = 1f;
        }

        // Layer 1 "Rocks": plain props. Layer 2 "Bushes": props that root (lose their rigidbody
        // and sink) once settled and turn upright while falling.
        public static void BuildSandbox()
        {
            Begin();
            GameObject ground = SceneKit.Root("Ground");
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            ground.layer = 12;
            PrefabKit.Box(ground, new Vector3(200f, 1f, 200f));

            GameObject cam = SceneKit.Root("SandboxCamera");
            cam.transform.position = new Vector3(0f, 3f, 0f);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            GenericInputHandler input = cam.AddComponent<GenericInputHandler>();
            input.hasControl = true;
            input.allowUpAndDown = true;
            cam.AddComponent<PhysicsDressingSystem.CameraMovement>();
            cam.AddComponent<MouseLook>();
            PhysicsDressingSystem.PhysicsDressingSystem pds = cam.AddComponent<PhysicsDressingSystem.PhysicsDressingSystem>();
            pds.layers = new[]
            {
                Layer(Prop("Rock"), 0f, 0f),
                Layer(Prop("Bush"), 0.5f, 1f)
            };
            cam.AddComponent<PDSSpray>();
            cam.AddComponent<PDSRemove>().strengthCurve = SceneKit.Curve(0f, 0f, 100f, 100f);
            cam.AddComponent<PDSWind>();
            cam.AddComponent<RemoveAllPhysics>();
            SandboxButtons(cam.GetComponent<RemoveAllPhysics>());
            SceneKit.ActivateRoots();
        }

        // The sandbox's screen: a button that strips every prop of its physics (the spray and eraser values are
        // rows of the main menu's options).
        private static void SandboxButtons(RemoveAllPhysics remover)
        {
            SceneKit.Root("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject canvas = SceneKit.UIRoot("SandboxCanvas");
            canvas.AddComponent<Canvas>();
            SceneKit.OnClick(SceneKit.Button("RemoveAllPhysicsButton", canvas.transform, "REMOVE ALL PHYSICS"), remover, "RemovePhysics");
        }

        private static GameObject Prop(string name)
        {
            GameObject prop = SceneKit.Template(name);
            PrefabKit.Box(prop, new Vector3(0.5f, 0.5f, 0.5f));
            PrefabKit.Mesh(prop, name);
            return prop;
        }

        private static PhysicsDressingLayer Layer(GameObject prop, float rooting, float lookUpForce)
        {
            PhysicsDressingLayer layer = new PhysicsDressingLayer();
            layer.objects = new[] { new PhysicsDressingObject { objectToSpawn = prop } };
            layer.rooting = rooting;
            layer.lookUpForce = lookUpForce;
            return layer;
        }

        // Waves: amplitude, direction (degrees), wavelength (wave number), phase speed, steepness.
        public static void BuildOcean()
        {
            Begin();
            GameObject ocean = SceneKit.Root("Ocean");
            WaterSetting setting = ScriptableObject.CreateInstance<WaterSetting>();
            for (int i = 0; i < setting.Waves.Length; i++)
            {
                setting.Waves[i] = Wave(i < 2 ? 0.5f / (i + 1) : 0f, 40f * i, 0.3f + 0.2f * i, 1f + 0.5f * i, 0.4f);
            }
            SceneKit.Set(ocean.AddComponent<OceanManager>(), "_waterSetting", setting);
            SceneKit.Renderer("OceanSurface", ocean.transform, Vector3.zero);

            GameObject buoy = SceneKit.Root("Buoy");
            buoy.transform.position = new Vector3(3f, 0f, 2f);
            buoy.AddComponent<MoveObjectWizenvaTro>();
            GameObject probe = SceneKit.Root("HeightProbe");
            probe.transform.position = new Vector3(-2f, 5f, 1f);
            probe.AddComponent<TestWaterHeight>();
            // The test's time override: the waves swing back and forth with sin(time).
            SceneKit.Root("OceanTimeOverride").AddComponent<TestOverrideOceanTimeFunction>();
            SceneKit.ActivateRoots();
        }

        public static WaterSetting.GerstnerWaveSetting Wave(float amplitude, float direction, float wavelength, float phase, float steepness)
        {
            WaterSetting.GerstnerWaveSetting wave = new WaterSetting.GerstnerWaveSetting();
            SceneKit.Set(wave, "_amplitude", amplitude);
            wave._direction = direction;
            wave._wavelength = wavelength;
            wave._phase = phase;
            SceneKit.Set(wave, "_steepness", steepness);
            return wave;
        }

        public static void BuildNetworkTest()
        {
            Begin();
            SceneKit.Root("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject canvas = SceneKit.UIRoot("NetworkDebugCanvas");
            canvas.AddComponent<Canvas>();
            NetworkUIDebugHandler handler = canvas.AddComponent<NetworkUIDebugHandler>();
            SceneKit.Set(handler, "m_ClientButton", SceneKit.Button("ClientButton", canvas.transform, "CLIENT"));
            SceneKit.Set(handler, "m_ServerButton", SceneKit.Button("ServerButton", canvas.transform, "SERVER"));
            SceneKit.ActivateRoots();
        }

        public static void BuildDevNetworkTest()
        {
            Begin();
            SceneKit.Root("NetworkTest").AddComponent<NetworkTest>();
            GameObject player = SimulatedPlayer();
            SceneKit.ActivateRoots();
            player.SetActive(true);
        }

        // The network test's player on a ground box: SimulateMovementController (on the root, beside the input)
        // sends its movement 20 times a second as a simulated client would, and logs each movement kind.
        private static GameObject SimulatedPlayer()
        {
            SceneKit.PlayRoots();
            GameObject ground = SceneKit.Root("Ground");
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            ground.layer = PrefabKit.Layer("Terrain", 12);
            PrefabKit.Box(ground, new Vector3(200f, 1f, 200f));
            GameObject player = PlaygroundScene.OfflinePlayer("DevNetworkTest");
            player.AddComponent<SimulateMovementController>();
            return player;
        }

        public static void BuildNetworkServer()
        {
            Begin();
            GameObject cam = SceneKit.Root("ServerCamera");
            cam.transform.position = new Vector3(0f, 500f, 0f);
            cam.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 500f;
            cam.AddComponent<ServerCameraMovement>();
            cam.AddComponent<DebugVisualScaler>();
            SceneKit.ActivateRoots();
        }
    }
}
