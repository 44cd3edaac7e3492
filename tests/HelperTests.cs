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

        // T5: SetMainCamera tags, OneAudioListener keeps the only listener, depth is switched on,
        // AvaragePosition sits at the mean plus the offset turned by the rotation target.
        [Fact]
        public void CameraSetupHelpers()
        {
            Commands.FindActive("BenchCamera").AddComponent<AudioListener>();
            GameObject cam = Make("PlayerView", Vector3.zero);
            Add<SetMainCamera>(cam, c => c.mainCamera = true);
            cam.AddComponent<Camera>();
            cam.AddComponent<OneAudioListener>();
            cam.AddComponent<EnableCamDepthInForward>();
            GameObject root = Make("Rig", Vector3.zero);
            Make("RotationTarget", Vector3.zero, root.transform).AddComponent<RotationTarget>().transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            AvaragePosition avg = Make("Average", Vector3.zero, root.transform).AddComponent<AvaragePosition>();
            avg.transforms = new[] { Make("A", new Vector3(2f, 0f, 0f)).transform, Make("B", new Vector3(4f, 2f, 0f)).transform };
            avg.offset = new Vector3(0f, 0f, 1f);
            Run("step 2");
            Assert.Equal("MainCamera", cam.tag);
            Assert.Same(cam, Object.FindObjectsOfType<AudioListener>().Single().gameObject);
            Assert.Equal(DepthTextureMode.Depth, cam.GetComponent<Camera>().depthTextureMode);
            Assert.True(Vector3.Distance(new Vector3(4f, 1f, 0f), avg.transform.position) < 1e-4f);
        }

        // T3: RotateByKeyboardInput turns about its x vector with A/D and its y vector with W/S,
        // 0.8 degrees a frame.
        [Fact]
        public void KeyboardTurnsBothAxes()
        {
            RotateByKeyboardInput turn = Make("Turret", Vector3.zero).AddComponent<RotateByKeyboardInput>();
            turn.useX = turn.useY = true;
            turn.xSpace = RotateByKeyboardInput.XSpace.world;
            turn.ySpace = RotateByKeyboardInput.YSpace.world;
            turn.xVector = Vector3.up;
            turn.yVector = Vector3.right;
            Run("key D 10");
            Assert.Equal(8f, turn.transform.eulerAngles.y, 2);
            turn.transform.rotation = Quaternion.identity;
            Run("key W 10");
            Assert.Equal(8f, turn.transform.eulerAngles.x, 2);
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

        // T9: at frame 100 the listed objects are hidden through the baker, at frame 200 shown.
        [Fact]
        public void MeshBakerShowHideAtFrames100And200()
        {
            MeshRenderer shown = SceneKit.Renderer("Baked", null, Vector3.zero);
            GameObject baker = Make("Baker", Vector3.zero);
            MB2_TestShowHide test = baker.AddComponent<MB2_TestShowHide>();
            test.mb = baker.AddComponent<MB3_MeshBaker>();
            test.objs = new[] { shown.gameObject };
            Run("step " + (100 - Time.frameCount));
            Assert.False(shown.enabled);
            Assert.Contains("should have disappeared", Debug.Lines);
            Run("step 100");
            Assert.True(shown.enabled);
            Assert.Contains("should show", Debug.Lines);
        }

        // T10: the eye drifts toward its target but stays within its radius, at its set depth.
        [Fact]
        public void EyeLooksWithinItsRadius()
        {
            GameObject head = Make("Head", new Vector3(0f, 2f, 0f));
            Body(head, false);
            EyeLook eye = Make("Eye", new Vector3(0f, 2f, 0.03f), head.transform).AddComponent<EyeLook>();
            eye.target = Make("Target", new Vector3(5f, 2f, 0f)).transform;
            Run("step 60");
            Vector3 local = eye.transform.localPosition;
            Assert.InRange(local.x, 0.05f, 0.11f);
            Assert.Equal(0.03f, local.z, 4);
        }

        // T11: the handlers call their registered objects' managed updates; CallOtherUpdate
        // calls FollowScale.
        [Fact]
        public void ManagedUpdatesAreDispatched()
        {
            PhysicsScaler scaler = Make("Scaler", Vector3.zero).AddComponent<PhysicsScaler>();
            scaler.targetScale = 2f;
            scaler.spring = 50f;
            GameObject parent = Make("ShakeParent", new Vector3(0f, 5f, 0f));
            PositionShake shake = Make("Shake", new Vector3(0f, 6f, 0f), parent.transform).AddComponent<PositionShake>();
            FollowScale follow = Make("Follower", Vector3.zero).AddComponent<FollowScale>();
            follow.target = scaler.transform;
            follow.m = 0.5f;
            Make("Caller", Vector3.zero).AddComponent<CallOtherUpdate>().follow = new[] { follow };
            Run("step 120");
            Assert.InRange(scaler.transform.localScale.x, 1.5f, 2.5f);
            Assert.True(shake.transform.localPosition.magnitude < 0.5f);
            Assert.Equal(scaler.transform.localScale * 0.5f, follow.transform.localScale);
        }

        // T12: a jiggle force swells the scale and the spring brings it back.
        [Fact]
        public void ScaleJiggleSpringsBack()
        {
            ScaleJiggle jiggle = Make("Jiggle", Vector3.zero).AddComponent<ScaleJiggle>();
            Run("step 1");
            jiggle.AddForce(20f);
            Run("step 2");
            Assert.True(jiggle.transform.localScale.x > 1.1f);
            Run("step 120");
            Assert.Equal(1f, jiggle.transform.localScale.x, 2);
        }

        // T13: Rotate turns at its rate (0.7 times the set degrees a second); LookAt faces its target.
        [Fact]
        public void RotateAndLookAt()
        {
            Rotate rotate = Make("Turbine", Vector3.zero).AddComponent<Rotate>();
            rotate.rotation = new Vector3(0f, 50f, 0f);
            LookAt look = Make("Looker", Vector3.zero).AddComponent<LookAt>();
            look.target = Make("Target", new Vector3(3f, 0f, 3f)).transform;
            Run("step 60");
            Assert.Equal(35f, rotate.transform.eulerAngles.y, 0);
            Assert.Equal(45f, look.transform.eulerAngles.y, 2);
        }

        // T14: FollowTransform keeps the offset from its moving target; SetChildrenFree unparents.
        [Fact]
        public void FollowAndSetChildrenFree()
        {
            GameObject target = Make("Target", Vector3.zero);
            FollowTransform follow = Make("Follower", Vector3.zero).AddComponent<FollowTransform>();
            follow.target = target.transform;
            follow.offset = Vector3.up;
            target.transform.position = new Vector3(3f, 0f, 0f);
            Run("step 1");
            Assert.Equal(new Vector3(3f, 1f, 0f), follow.transform.position);
            GameObject holder = Make("Holder", Vector3.zero);
            holder.SetActive(false);
            GameObject child = Make("Child", Vector3.one, holder.transform);
            holder.AddComponent<SetChildrenFree>();
            holder.SetActive(true);
            Assert.Null(child.transform.parent);
            Assert.Equal(Vector3.one, child.transform.position);
        }

        // T15: ConstantAcceleration speeds a body up by its acceleration each second.
        [Fact]
        public void ConstantAccelerationSpeedsUp()
        {
            GameObject go = Make("Rocket", new Vector3(0f, 5f, 0f));
            Rigidbody rig = Body(go, false);
            go.AddComponent<ConstantAcceleration>().acceleration = new Vector3(2f, 0f, 0f);
            Run("step 61");
            Assert.Equal(2f, rig.velocity.x, 1);
        }

        // T16: CountEvent fires its event once its seconds are counted down; RemoveAfterSeconds
        // removes its object.
        [Fact]
        public void CountEventAndRemoveAfterSeconds()
        {
            int fired = 0;
            CountEvent count = Make("Counter", Vector3.zero).AddComponent<CountEvent>();
            count.countEvent = new UnityEvent();
            count.countEvent.AddListener(() => fired++);
            count.secondsToCount = 0.5f;
            GameObject temp = Make("Temporary", Vector3.zero);
            temp.AddComponent<RemoveAfterSeconds>().seconds = 1f;
            Run("step 20");
            Assert.Equal(0, fired);
            Run("step 20");
            Assert.Equal(1, fired);
            Assert.True(temp != null);
            Run("step 30");
            Assert.Equal(1, fired);
            Assert.True(temp == null);
        }

        // T17: a falling body with CollisionParticle plays its effect where it hits the ground.
        [Fact]
        public void CollisionParticlePlaysAtTheContact()
        {
            GameObject crate = Make("Crate", new Vector3(1f, 2f, 0f));
            Body(crate, true);
            CollisionParticle effect = crate.AddComponent<CollisionParticle>();
            effect.part = Make("Dust", Vector3.zero).AddComponent<ParticleSystem>();
            Run("step 60");
            Assert.True(effect.part.isPlaying);
            Assert.InRange(effect.part.transform.position.y, -0.2f, 0.01f);
            Assert.Equal(1f, effect.part.transform.position.x, 1);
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
