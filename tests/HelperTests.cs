using System.Linq;
using DeepSky.Haze;
using Host;
using HighlightingSystem;
using Landfall.Network;
using ProceduralRobots;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // Helper components joined to objects built on the "Bench" scene (host/Scenes/ModuleScenes.cs)
    // and driven by frames and typed commands.
    public class HelperTests : TestGame
    {
        public HelperTests()
        {
            ModuleScenes.Register();
            SceneManager.LoadScene("Bench");
            Run("step 2");
        }

        private static GameObject Make(string name, Vector3 position, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            return go;
        }

        // Adds T to an inactive object, lets the caller set its fields, then activates it (Awake
        // runs with the fields set, as for a scene object).
        private static T Add<T>(GameObject go, System.Action<T> wire) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            wire(c);
            go.SetActive(active);
            return c;
        }

        private static Rigidbody Body(GameObject go, bool gravity)
        {
            PrefabKit.Box(go, Vector3.one * 0.5f);
            Rigidbody rig = go.AddComponent<Rigidbody>();
            rig.useGravity = gravity;
            return rig;
        }

        // T7: Fix stands every child tree up (keeping its heading) and tilts it by the curve.
        [Fact]
        public void TreeFixerRetiltsChildren()
        {
            TreeFixer fixer = Make("Trees", Vector3.zero).AddComponent<TreeFixer>();
            Transform[] trees = Enumerable.Range(0, 5).Select(i => Make("Tree" + i, new Vector3(i, 0f, 0f), fixer.transform).transform).ToArray();
            foreach (Transform tree in trees)
            {
                tree.rotation = Quaternion.Euler(40f, 30f * trees.Length, 25f);
            }
            fixer.m_BellCurve = SceneKit.Curve(0f, 0f, 1f, 0f);
            fixer.Fix();
            Assert.All(trees, t => Assert.True(Vector3.Angle(t.up, Vector3.up) < 0.01f && Mathf.Abs(Mathf.DeltaAngle(t.eulerAngles.y, 150f)) < 0.01f));
            fixer.m_BellCurve = SceneKit.Curve(0f, 3f, 1f, 3f);
            fixer.Fix();
            Assert.All(trees, t => Assert.InRange(Vector3.Angle(t.up, Vector3.up), 0.01f, 4.3f));
        }

        // T8: the click points are the world positions of every "_click" object, inactive ones too.
        [Fact]
        public void FenceClonerFindsClickPoints()
        {
            GameObject fence = Make("Fence", new Vector3(10f, 0f, 0f));
            Make("Post_click", new Vector3(10f, 0f, 1f), fence.transform);
            Make("Rail", new Vector3(10f, 1f, 2f), fence.transform);
            Make("End_click", new Vector3(10f, 0f, 3f), Make("Panel", Vector3.zero, fence.transform).transform).SetActive(false);
            Assert.Equal(new[] { new Vector3(10f, 0f, 1f), new Vector3(10f, 0f, 3f) }, new FenceCloner().GetClickPointsFromFence(fence));
        }

        // T18: the day advances with real time and the sun, light and haze follow it.
        [Fact]
        public void DayAndNightCycleAdvancesTheSun()
        {
            GameObject world = Make("World", Vector3.zero);
            DayAndNightCycle cycle = Add<DayAndNightCycle>(world, c =>
            {
                c.light = Make("Sun", Vector3.zero, world.transform).AddComponent<Light>();
                c.sunX = c.light.transform;
                c.sunY = Make("SunY", Vector3.zero, world.transform).transform;
                c.core = world.AddComponent<DS_HazeCore>();
                c.defaultUI = ScriptableObject.CreateInstance<PostProcessingProfile>();
                c.lightCurve = SceneKit.Curve(0f, 0f, 1f, 2f);
                c.exposureCurve = c.saturationCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
                c.sunXCurve = SceneKit.Curve(0f, 0f, 1f, 180f);
                c.sunYCurve = SceneKit.Curve(0f, 0f, 1f, 90f);
                c.sunColor = c.ambienceColor = new Gradient();
                c.ignoreRandom = true;
                c.timeOfDay = 0.25f;
                c.dayLenght = 10f;
            });
            Run("step 60");
            Assert.Equal(0.35f, cycle.timeOfDay, 2);
            Assert.Equal(cycle.lightCurve.Evaluate(cycle.timeOfDay), cycle.light.intensity, 3);
            Assert.Equal(cycle.timeOfDay, cycle.core.Time, 3);
            Assert.Equal(cycle.sunXCurve.Evaluate(cycle.timeOfDay), cycle.light.transform.localEulerAngles.x, 1);
            Assert.True(cycle.light.intensity > 0.3f);
        }

        // T19: recursive child search, vector helpers and the component-wise product.
        [Fact]
        public void TransformAndVectorExtensions()
        {
            Transform root = Make("Root", Vector3.zero).transform;
            Transform deep = Make("Hand", Vector3.zero, Make("Arm", Vector3.zero, root).transform).transform;
            Assert.Same(deep, root.FindChildRecursive("Hand"));
            Assert.Same(deep, root.FindChildRecursively("Hand"));
            Assert.Null(root.FindChildRecursive("Foot"));
            Assert.Equal(Mathf.PI / 2f, new Vector2(1f, 0f).SignedAngle(new Vector2(0f, 3f)), 4);
            Assert.Equal(-Mathf.PI / 2f, new Vector2(1f, 0f).SignedAngle(new Vector2(0f, -3f)), 4);
            Vector2 turned = new Vector2(2f, 0f).Rotate(Mathf.PI / 2f);
            Assert.True(Vector2.Distance(new Vector2(0f, 2f), turned) < 1e-5f);
            Assert.Equal(new Vector3(1f, 9f, 3f), new Vector3(1f, 2f, 3f).WithY(9f));
            Assert.Equal(new Vector3(4f, -10f, 18f), ZorroMath.MultiplyVectors(new Vector3(1f, 2f, 3f), new Vector3(4f, -5f, 6f)));
        }

        // T19: the projection built from a camera's extents is the camera's own projection, both
        // perspective and orthographic.
        [Fact]
        public void CameraExtensionMatchesTheCameraProjection()
        {
            Camera camera = Commands.FindActive("BenchCamera").GetComponent<Camera>();
            camera.fieldOfView = 70f;
            AssertMatrix(camera.projectionMatrix, camera.GetProjectionMatrix());
            camera.orthographic = true;
            camera.orthographicSize = 8f;
            AssertMatrix(camera.projectionMatrix, camera.GetProjectionMatrix());
            Matrix4x4 offset = camera.GetProjectionMatrix(1f, 0f);
            Assert.Equal(-2f / camera.pixelWidth, offset[0, 3], 4);
        }

        private static void AssertMatrix(Matrix4x4 expected, Matrix4x4 actual)
        {
            for (int i = 0; i < 16; i++)
            {
                Assert.Equal(expected[i], actual[i], 4);
            }
        }

        // T19: the PID pushes toward the target in proportion to the error, clamped at maxForce.
        [Fact]
        public void PidPushesTowardTheTarget()
        {
            GameObject go = Make("Held", new Vector3(0f, 5f, 0f));
            Rigidbody rig = Body(go, false);
            PID pid = go.AddComponent<PID>();
            pid.proportionalGain = 2f;
            pid.maxForce = 100f;
            pid.AddForce(new Vector3(0.5f, 5f, 0f));
            Run("step 2");
            Assert.Equal(2f * 0.5f * 0.02f * 60f, rig.velocity.x, 3);
            pid.maxForce = 0.1f;
            rig.velocity = Vector3.zero;
            pid.AddForce(go.transform.position + Vector3.right * 10f);
            Run("step 2");
            Assert.Equal(0.1f * 0.02f * 60f, rig.velocity.x, 3);
        }
    }
}
