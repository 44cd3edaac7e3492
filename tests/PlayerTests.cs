using System.Linq;
using FMOD.Studio;
using FMODUnity;
using Host;
using TABG;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The player jobs (P) and the input jobs (K1, K2) in the offline playground, reached as a player
    // reaches it: the main menu's "PLAY OFFLINE" after the intro.
    public class PlayerTests : TestGame
    {
        private readonly Player m_player;
        private readonly int m_shotsBefore;

        public PlayerTests()
        {
            SceneManager.RegisterScene(PlaygroundScene.Index, PlaygroundScene.Name, PlaygroundScene.Build);
            MenuScene.OfflineSceneName = PlaygroundScene.Name;
            SceneManager.LoadScene(MenuScene.Index);
            Run("step 1", "key Escape", "step 200", "click OfflineButton", "step 60");
            m_player = Player.localPlayer;
            m_shotsBefore = RuntimeManager.OneShots.Count;
        }

        private Vector3 Hip
        {
            get { return m_player.GetComponentInChildren<Hip>().transform.position; }
        }

        private InputHandler Controls
        {
            get { return m_player.GetComponent<InputHandler>(); }
        }

        private int Animation
        {
            get { return m_player.GetComponent<AnimationHandler>().animationState; }
        }

        private float Strength
        {
            get { return m_player.GetComponent<Strength>().strength; }
        }

        private int Played(string path)
        {
            return RuntimeManager.OneShots.Skip(m_shotsBefore).Count(s => s.Key == path);
        }

        // Moves the whole player by an offset, as a teleport does.
        private void Move(Vector3 offset)
        {
            m_player.transform.position += offset;
        }

        [Fact]
        public void P1_OfflinePlaySetsUpTheLocalPlayer()
        {
            Assert.Equal(PlaygroundScene.Name, SceneManager.GetActiveScene().name);
            Assert.NotNull(m_player);
            Assert.Equal(13, m_player.GetComponentInChildren<Head>().gameObject.layer);
            Assert.True(m_player.GetComponentInChildren<StudioListener>().enabled);
            Assert.True(m_player.GetComponentInChildren<PostProcessingBehaviour>().enabled);
            Assert.NotNull(InventoryUI.instance);
            Assert.Equal(LootDatabase.Instance.ItemCount, m_player.m_inventory.items.Length);
        }

        [Fact]
        public void P3_StandsUprightAndStill()
        {
            Vector3 start = Hip;
            Run("step 180");
            Assert.InRange(Hip.y - PlaygroundScene.GroundTop, 0.8f, 1.2f);
            Assert.True(Vector3.Dot(m_player.GetComponentInChildren<Torso>().transform.up, Vector3.up) > 0.95f);
            Assert.True(Vector3.Distance(new Vector3(start.x, 0f, start.z), new Vector3(Hip.x, 0f, Hip.z)) < 0.3f);
            Assert.Equal(0, Animation);
        }

        [Fact]
        public void P4_KeysWalkStrafeAndSprintWithFootsteps()
        {
            Vector3 start = Hip;
            Run("down W", "step 90", "up W", "step 30");
            float walked = Hip.z - start.z;
            Assert.True(walked > 1.5f, "walked " + walked);
            Run("down D", "step 60", "up D", "step 30");
            Assert.True(Hip.x - start.x > 0.5f);
            // Back to the start line, so the sprint has room before the wall.
            Move(new Vector3(0f, 0f, start.z - Hip.z));
            Run("step 2");
            Vector3 before = Hip;
            Run("down LeftShift", "down W", "step 90", "up W", "up LeftShift", "step 30");
            Assert.True(Hip.z - before.z > walked * 1.2f, "sprinted " + (Hip.z - before.z));
            Assert.True(Played("event:/Player/Step Ground") > 0);
        }

        [Fact]
        public void P5_CrouchAndProneSlowTheWalk()
        {
            Run("key C", "step 10");
            Assert.True(Controls.isCrouching);
            Assert.Equal(6, Animation);
            float start = Hip.z;
            Run("down W", "step 90", "up W", "step 30");
            Assert.InRange(Hip.z - start, 0.1f, 1.5f);
            Run("key Z", "step 10");
            Assert.True(Controls.isProne);
            Assert.False(Controls.isCrouching);
            Assert.Equal(5, Animation);
        }

        [Fact]
        public void P6_SpaceJumps()
        {
            float standing = Hip.y;
            float top = standing;
            Run("key Space");
            for (int i = 0; i < 30; i++)
            {
                Run("step 1");
                top = Mathf.Max(top, Hip.y);
            }
            Assert.True(top > standing + 0.3f, "rose " + (top - standing));
            Assert.Equal(1, Played("event:/Player/Jump"));
        }

        [Fact]
        public void P7_AHardLandingDropsTheBodyThenItGetsUp()
        {
            Move(Vector3.up * 30f);
            Run("step 180");
            bool fell = false;
            for (int i = 0; i < 120 && !fell; i++)
            {
                Run("step 1");
                fell = m_player.GetComponent<RagdollHandler>().isRagdoll;
            }
            Assert.True(fell);
            Assert.Equal(0f, Strength);
            Run("step 300");
            Assert.Equal(1f, Strength);
            Assert.InRange(Hip.y - PlaygroundScene.GroundTop, 0.8f, 1.2f);
        }

        [Fact]
        public void P8_MouseTurnsTheViewAndTheBodyFollows()
        {
            Transform xrot = m_player.GetComponentInChildren<RotateByMouseInput>().transform;
            Run("mouse 1 0 30", "mouse 0 1 10", "step 120");
            Assert.InRange(Vector3.Angle(Vector3.forward, xrot.forward), 60f, 120f);
            Assert.True(xrot.forward.x > 0f);
            Assert.True(m_player.GetComponentInChildren<MouseYLook>().rotation < -5f);
            Vector3 hipForward = m_player.GetComponentInChildren<Hip>().transform.forward;
            Assert.True(Vector3.Dot(hipForward, xrot.forward) > 0.8f);
        }

        [Fact]
        public void P9_CameraFollowsTheHead()
        {
            Run("down W", "step 90", "up W", "step 10");
            Vector3 head = m_player.GetComponentInChildren<Head>().transform.position;
            Assert.True(Vector3.Distance(Camera.main.transform.position, head) < 0.3f);
            Assert.True(Hip.z > 1f);
        }

        [Fact]
        public void P11_UnderWaterTheCameraGetsTheWaterProfile()
        {
            PlayerCamera camera = m_player.GetComponentInChildren<PlayerCamera>();
            PostProcessingBehaviour post = camera.GetComponent<PostProcessingBehaviour>();
            Assert.Same(SceneKit.Get(camera, "defaultPost"), post.profile);
            Run("down D", "step 300", "up D", "step 60");
            Assert.True(camera.transform.position.y < PlaygroundScene.WaterLevel);
            Assert.Same(SceneKit.Get(camera, "waterPost"), post.profile);
        }

        [Fact]
        public void P12_InThePoolThePlayerSwimsWithoutStances()
        {
            Run("down D", "step 300", "up D", "step 60");
            Assert.True(m_player.GetComponent<Swimming>().isSwimming);
            Run("key C", "step 10");
            Assert.False(Controls.isCrouching);
            float floor = Hip.y;
            float top = floor;
            Run("key Space");
            for (int i = 0; i < 40; i++)
            {
                Run("step 1");
                top = Mathf.Max(top, Hip.y);
            }
            Assert.True(top > floor + 0.8f, "rose " + (top - floor));
        }

        [Fact]
        public void P13_GTogglesGangstaModeAndItsMusic()
        {
            Run("key G");
            Assert.True(m_player.m_holding.isGMode);
            EventInstance music = RuntimeManager.Instances.Last(i => i.Path == "event:/Player/Gangsta Mode");
            PLAYBACK_STATE state;
            music.getPlaybackState(out state);
            Assert.Equal(PLAYBACK_STATE.PLAYING, state);
            Run("key G");
            Assert.False(m_player.m_holding.isGMode);
            music.getPlaybackState(out state);
            Assert.Equal(PLAYBACK_STATE.STOPPED, state);
        }

        [Fact]
        public void P14_AFastShoveDoesNotCarryTheBodyThroughTheWall()
        {
            foreach (Rigidbody rig in m_player.GetComponentsInChildren<Rigidbody>())
            {
                rig.AddForce(Vector3.forward * 300f, ForceMode.VelocityChange);
            }
            Run("step 30");
            Assert.True(Hip.z < PlaygroundScene.WallZ, "hip at " + Hip.z);
        }

        [Fact]
        public void P15_ABodyUnderTheMapIsLiftedOnTop()
        {
            Move(Vector3.down * 15f);
            Run("step 150");
            Assert.True(m_player.GetComponentInChildren<Torso>().transform.position.y > PlaygroundScene.GroundTop);
        }

        [Fact]
        public void AnimationStateFollowsTheInput()
        {
            Assert.Equal(0, Animation);
            Run("down W", "step 2");
            Assert.Equal(2, Animation);
            Run("down LeftShift", "step 2");
            Assert.Equal(1, Animation);
            Run("up LeftShift", "up W", "down S", "step 2");
            Assert.Equal(4, Animation);
            Run("up S", "down A", "step 2");
            Assert.Equal(4, Animation);
            Run("up A", "key C", "step 2");
            Assert.Equal(6, Animation);
            Run("key Z", "step 2");
            Assert.Equal(5, Animation);
            Run("key Z", "key Space", "step 30");
            Assert.Equal(3, Animation);
        }

        [Fact]
        public void JumpNeedsRestGroundAndStrength()
        {
            Run("key Space", "step 10", "key Space");
            Assert.Equal(1, Played("event:/Player/Jump"));
            Run("step 90", "key Space");
            Assert.Equal(2, Played("event:/Player/Jump"));
            Run("step 120");
            m_player.GetComponent<RagdollHandler>().Fall(0.5f);
            Run("step 5", "key Space");
            Assert.Equal(2, Played("event:/Player/Jump"));
        }

        [Fact]
        public void StrengthFallsWhileDownThenRecoversSlowly()
        {
            RagdollHandler ragdoll = m_player.GetComponent<RagdollHandler>();
            Run("step 30");
            ragdoll.Fall(1f);
            Run("step 30");
            Assert.Equal(0f, Strength);
            Run("step 60");
            Assert.InRange(Strength, 0.05f, 0.4f);
            Run("step 60");
            Assert.InRange(Strength, 0.3f, 0.7f);
            Run("step 180");
            Assert.Equal(1f, Strength);
        }
    }
}
