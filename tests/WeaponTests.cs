using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Melee, throwables and explosions in the offline Armory scene, entered from the menu's PLAY OFFLINE.
    public class WeaponTests : ArmoryGame
    {
        private static Player Teammate
        {
            get { return GameObject.Find("Teammate").GetComponent<Player>(); }
        }

        // The range's target dummy (PlayerDummySpawner keeps one), stood with its torso over a spot.
        private static Player Dummy(Vector3 at)
        {
            Player dummy = Object.FindObjectsOfType<HasControl>().Single(h => h.isDummy).GetComponent<Player>();
            Vector3 shift = at - dummy.GetComponentInChildren<Torso>().transform.position;
            dummy.transform.position += new Vector3(shift.x, 0f, shift.z);
            Run("step 2");
            return dummy;
        }

        // The thrown item: it flies (and then lies) on its precomputed path.
        private static Transform Thrown()
        {
            return Object.FindObjectsOfType<TrejectoryCalculator>().Single(t => t.enabled).transform;
        }

        // Picks up the named gun and the pistol ammo it takes, and loads it.
        private static void Arm(string gun)
        {
            PickUp(gun);
            PickUp("PistolAmmo");
            Run("key R", "step 60");
        }

        [Fact]
        public void W5_ABatSwingHurtsTheTeammateInFront()
        {
            // Turns right to face the teammate (2 m to the right), backs to the items' row, takes the bat and walks up to him.
            Do("mouse 29.3 0 1", "down S", "step 70", "up S", "step 20");
            Take("BAT");
            Do("down W", "step 75", "up W", "step 40");
            Assert.Contains("health 100", Other("Teammate"));
            // The walk drifts half a metre to his right; a small turn left brings the bat in the right hand onto him.
            Do("mouse -3 0 1", "step 20", "mousebutton 0", "step 40");
            Assert.InRange(Health(Other("Teammate")), 1f, 99f);
        }

        [Fact]
        public void W6_APunchHurtsTheDummyAtArmsReach()
        {
            // Turns to the dummy (10 m ahead to the right, at (6, 8)), a little left of it so that the right fist lines
            // up with it, and walks up to it: it stands a metre from the player, its near side at arm's reach, half a metre
            // ahead of the resting fist.
            Do("mouse 11.1 0 1", "step 10", "down W", "step 204", "up W", "step 40");
            string dummy = Other("TargetDummy(Clone)");
            float[] me = Triple(State(), "player"), it = Triple(dummy, "");
            Assert.InRange(new Vector2(it[0] - me[0], it[2] - me[2]).magnitude, 1f, 1.15f);
            Assert.Contains("health 100", dummy);
            Do("mousebutton 0", "step 30");
            Assert.InRange(Health(Other("TargetDummy(Clone)")), 1f, 99f);
        }

        [Fact]
        public void W7_W8_ThrownGrenadeExplodesAndHurtsPushesAndDownsTheDummy()
        {
            PickUp("Grenade");
            Run("key 4");
            Assert.Equal(Pickup.EquipSlots.ThrowableSlot, Me.m_weaponHandler.CurrentWeapon);
            Run("mousebutton 0", "step 30");
            Assert.Equal(0, Bag.GetCountOfItemInInventory(ItemPrefabs.Grenade));
            Transform thrown = Thrown();
            Run("wait 1");
            Player dummy = Dummy(thrown.position + Vector3.right * 1.5f);
            // A player this client does not control takes its blast damage on its own client: here only the fall.
            Player mate = Teammate;
            mate.transform.position += Vector3.Scale(thrown.position + Vector3.left * 1.5f - mate.GetComponentInChildren<Torso>().transform.position, new Vector3(1f, 0f, 1f));
            Transform torso = dummy.GetComponentInChildren<Torso>().transform;
            float before = Vector3.Distance(torso.position, thrown.position);
            Run("wait 2");
            Assert.True(dummy.m_playerDeath.health < 100f, "health " + dummy.m_playerDeath.health);
            Assert.True(dummy.GetComponent<RagdollHandler>().isRagdoll);
            Assert.True(Vector3.Distance(torso.position, thrown.position) > before + 0.5f, before + " -> " + Vector3.Distance(torso.position, thrown.position));
            Assert.Equal(100f, Me.m_playerDeath.health);
            Assert.Equal(100f, mate.m_playerDeath.health);
            Assert.True(mate.GetComponent<RagdollHandler>().isRagdoll);
        }

        [Fact]
        public void W9_StunGrenadeFlashesThePlayerLookingAtIt()
        {
            PickUp("StunGrenade");
            Run("key 4", "mousebutton 0", "wait 4");
            StunEffect stun = Me.GetComponentInChildren<StunEffect>();
            Assert.True(stun.stunImage.enabled);
            Assert.True(stun.stunImage.color.a > 0.5f, "alpha " + stun.stunImage.color.a);
            Assert.Equal(100f, Me.m_playerDeath.health);
        }

        [Fact]
        public void W10_TaserDartRagdollsTheDummyItHits()
        {
            Player dummy = Dummy(new Vector3(0f, 0f, 6f));
            Arm("Taser");
            Run("mousebutton 0", "step 20");
            Assert.True(dummy.GetComponent<PhysicsEffects>().taserEffect > 0f);
            Assert.True(dummy.GetComponent<RagdollHandler>().isRagdoll);
        }

        [Fact]
        public void W12_StickyDartStaysInWhatItHits()
        {
            Player dummy = Dummy(new Vector3(0f, 0f, 6f));
            Arm("StickyGun");
            Run("mousebutton 0", "step 20");
            ProjectileHitSticky dart = Object.FindObjectsOfType<ProjectileHitSticky>().Single();
            Assert.Equal(dummy.transform, dart.stuckTransform.root);
            dummy.transform.position += Vector3.right * 3f;
            Run("step 2");
            Assert.True(Vector3.Distance(dart.transform.position, dart.stuckTransform.position) < 0.5f);
        }

        [Fact]
        public void W12_NetWeightsStickToTheGroundAroundTheDummy()
        {
            Dummy(new Vector3(0f, 0f, 6f));
            Arm("NetGun");
            Run("mousebutton 0", "wait 2");
            StickOnCollision[] weights = Object.FindObjectsOfType<StickOnCollision>();
            Assert.Equal(4, weights.Length);
            Assert.All(weights, w => Assert.Equal("Ground", w.mStuckTo.name));
            // The net's break force (BulletNet, 200) times the weight's stickiness (1.5).
            Assert.All(weights, w => Assert.Equal(300f, w.GetComponents<ConfigurableJoint>().Last().breakForce));
        }
    }
}
