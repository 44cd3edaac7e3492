using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Host;
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
    // The offline world scene (host/Scenes/WorldScene.cs), entered as a player does: the main
    // menu's offline button. Where the match's server handler calls a world object, the test
    // makes the same call.
    public class WorldTests : TestGame
    {
        private readonly ITestOutputHelper m_out;

        public WorldTests(ITestOutputHelper output)
        {
            m_out = output;
            SceneManager.RegisterScene(WorldScene.Index, WorldScene.Name, WorldScene.Build);
            MenuScene.OfflineSceneName = WorldScene.Name;
            SceneManager.LoadScene(MenuScene.Index);
            Run("step 1", "click OfflineButton", "step 2");
            Assert.Equal(WorldScene.Name, SceneManager.GetActiveScene().name);
        }

        private static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        private static GameObject Named(string name)
        {
            return Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        }

        private static Vector3 Torso
        {
            get { return Me.m_torso.transform.position; }
        }

        private static float Health
        {
            get { return Me.GetComponent<PlayerDeath>().health; }
        }

        private static void Wait(float seconds)
        {
            Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static float Flat(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(new Vector3(a.x, 0f, a.z), new Vector3(b.x, 0f, b.z));
        }

        private static float Tilt(string name)
        {
            return Vector3.Angle(Quaternion.Euler(Looks.Get(name, "rotation")) * Vector3.up, Vector3.up);
        }

        private void Log()
        {
            foreach (string line in Debug.Lines.Where(l => l.Contains("xception") || l.Contains("rror")).Take(20))
            {
                m_out.WriteLine(line);
            }
        }

        // R3: the next circle is picked inside the current one, the blue ring closes onto it at
        // the stage's speed, the pillar gates close and the counter counts to the next ring.
        [Fact]
        public void RingClosesOntoTheNextCircle()
        {
            TheRing ring = TheRing.Instance;
            Assert.Equal(40, Object.FindObjectsOfType<RingPillar>().Count(p => p.isActive));
            ring.SetBaseTime(10f);
            ring.NextRing();
            Assert.Equal(2000f, ring.currentWhiteSize);
            Assert.Equal(2000f, ring.white.localScale.x);
            ring.StartMoving();
            Assert.True(ring.isMoving);
            Wait(5f);
            Assert.StartsWith("RING PROGRESS:", Named("RingText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(Find<PillarSounds>().isPlayingLevitate);
            Wait(8f);
            Log();
            Assert.False(ring.isMoving);
            Assert.Equal(2000f, ring.blue.localScale.x, 0);
            Assert.True(Vector3.Distance(ring.white.position, ring.blue.position) < 1f);
            Assert.Equal(ring.ringTimes[1] + 20f + 40f, ring.timeBetweenRings);
            Assert.False(Find<PillarSounds>().isPlayingLevitate);
            Assert.Equal(10f, Named("LaserRoot").transform.localScale.x, 3);
            ring.SyncTime(70f);
            Run("step 1");
            Assert.Equal("90 UNTIL NEXT RING", Named("RingText").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        // R3 rule: each stage's circle has that stage's size and lies inside the last one (100
        // units in from its edge), and the blue ring travels for baseTime / that stage's speed.
        [Fact]
        public void EachRingStageHasItsSizeAndSpeed()
        {
            TheRing ring = TheRing.Instance;
            ring.SetBaseTime(100f);
            for (int stage = 1; stage <= 4; stage++)
            {
                Vector3 last = ring.currentWhiteRingPosition;
                float lastSize = ring.currentWhiteSize;
                ring.NextRing();
                Assert.Equal(stage, ring.currentRingID);
                Assert.Equal(ring.ringSizes[stage], ring.currentWhiteSize);
                Assert.True(Flat(last, ring.currentWhiteRingPosition) <= lastSize * 0.5f - ring.currentWhiteSize * 0.5f - 100f + 71f);
                Assert.True(ring.currentWhiteRingPosition.y > 130f);
                ring.StartMoving();
                Assert.Equal(100f / ring.ringSpeeds[stage], ring.timeToTravel);
            }
        }

        // R4: a player the closing ring leaves outside is hurt, knocked down and blasted back
        // toward the centre.
        [Fact]
        public void RingHurtsAndPushesAPlayerOutside()
        {
            TheRing ring = TheRing.Instance;
            ring.SetBaseTime(1f);
            ring.SyncRing(1, new Vector3(500f, WorldScene.GroundTop, 0f), 100f);
            ring.StartMoving();
            Wait(5f);
            Assert.Equal(100f, ring.currentBlueSize, 0);
            Log();
            Assert.True(Health < 100f);
            Assert.True(Me.GetComponent<RagdollHandler>().isRagdoll || Me.GetComponent<RagdollHandler>().timeToFall > 0f);
            Assert.True(Torso.x > 1f);
        }

        // R4 rule: the push starts 70 units inside the circle's edge, not at the edge.
        [Fact]
        public void RingHurtsWithinSeventyUnitsOfItsEdge()
        {
            TheRing ring = TheRing.Instance;
            ring.SetBaseTime(1f);
            ring.SyncRing(1, new Vector3(100f, WorldScene.GroundTop, 0f), 400f);
            ring.StartMoving();
            Wait(5f);
            Assert.Equal(100f, Health);
            ring.SyncRing(1, new Vector3(0f, WorldScene.GroundTop, 100f), 300f);
            ring.StartMoving();
            Wait(5f);
            Assert.True(Health < 100f);
        }

        // R7: the brawl loot selector gives each marker its tier's pool, decides every marker's
        // loot and copies the decisions onto the other layout.
        [Fact]
        public void BrawlLootIsDecidedPerTierAndCopied()
        {
            BrawlLootSelector selector = Find<BrawlLootSelector>();
            selector.Init();
            LootTAG[] team = selector.teamLootParent.GetComponentsInChildren<LootTAG>();
            LootTAG[] solo = selector.soloLootParent.GetComponentsInChildren<LootTAG>();
            Assert.Equal(8, team.Length);
            for (int i = 0; i < team.Length; i++)
            {
                Assert.Equal(team[i].transform.parent.name, team[i].lootPreset.name);
                Loot[] loot = team[i].GetLoot();
                Assert.Contains(loot[0].prefab, team[i].lootPreset.loot.Select(l => l.m_loot[0].prefab));
                Assert.Same(loot, team[i].GetLoot());
                Assert.Same(loot, solo[i].GetLoot());
            }
        }

        // R7 rule: a loot group is picked in proportion to its spawn rate (1 : 3).
        [Fact]
        public void LootGroupsArePickedByWeight()
        {
            LootPreset preset = WorldScene.Preset("High", ItemPrefabs.AssaultRifle, 1f, ItemPrefabs.Pistol, 3f);
            GameObject rifle = preset.loot[0].m_loot[0].prefab;
            int rifles = Enumerable.Range(0, 4000).Count(i => preset.GetWeaponToSpawn()[0].prefab == rifle);
            Assert.InRange(rifles, 850, 1150);
        }

        // R7 rule: a vehicle is picked in proportion to its rarity (Jeep 1 : Bike 3).
        [Fact]
        public void VehiclesArePickedByRarity()
        {
            VehicleSpawn spawn = Find<VehicleSpawn>();
            int jeeps = Enumerable.Range(0, 4000).Count(i => spawn.GetRandomVehicle().name == "Jeep");
            Assert.InRange(jeeps, 850, 1150);
        }

        // R13: the time of day runs on unscaled time and drives the sun, light, ambience,
        // grading and haze.
        [Fact]
        public void DayAndNightFollowTheClock()
        {
            DayAndNightCycle cycle = Find<DayAndNightCycle>();
            float start = cycle.timeOfDay;
            Time.timeScale = 0.5f;
            Wait(10f);
            Time.timeScale = 1f;
            float t = cycle.timeOfDay;
            Assert.Equal(start + 10f / cycle.dayLenght, t, 3);
            Assert.Equal(cycle.lightCurve.Evaluate(t), cycle.light.intensity, 4);
            Assert.Equal(cycle.ambienceColor.Evaluate(t) * 0.9f, RenderSettings.ambientGroundColor);
            Assert.Equal(cycle.exposureCurve.Evaluate(t), cycle.defaultUI.colorGrading.settings.basic.postExposure, 4);
            Assert.Equal(t, cycle.core.Time, 4);
            Assert.Equal(Quaternion.Euler(cycle.sunXCurve.Evaluate(t), 0f, 0f), cycle.sunX.localRotation);
        }

        // R9: a turbine that comes in again at the same spot takes the running turbine's angle
        // and speed, so the two spin in step.
        [Fact]
        public void TurbinesSpinInStep()
        {
            TurbineSyncer syncer = Find<TurbineSyncer>();
            Rotate first = Named("Turbine0").GetComponent<Rotate>();
            Wait(1f);
            Assert.True(syncer.HasTurbineRotation(first.transform.position));
            Quaternion before = first.transform.rotation;
            Wait(1f);
            Assert.NotEqual(before, first.transform.rotation);
            Rotate again = Object.Instantiate(first, first.transform.position, Quaternion.identity, first.transform.parent);
            Run("step 1");
            float apart = Quaternion.Angle(first.transform.rotation, again.transform.rotation);
            Assert.True(apart < 2f);
            Run("step 30");
            Assert.InRange(Quaternion.Angle(first.transform.rotation, again.transform.rotation), apart - 0.1f, apart + 0.1f);
        }

        // R5: the lava settles 20 units under the lowest ground below it, rises, and hurts and
        // lifts the player once it is above the torso.
        [Fact]
        public void LavaRisesAndBurns()
        {
            Lava lava = Find<Lava>();
            Run("step 4");
            Assert.Equal(WorldScene.GroundTop - 20f, lava.transform.position.y, 1);
            float y = lava.transform.position.y;
            Wait(2f);
            Assert.Equal(y + 2f * lava.velocity, lava.transform.position.y, 1);
            Assert.Equal(100f, Health);
            lava.velocity = 25f;
            Wait(1.2f);
            Assert.True(Health < 100f);
            Assert.True(Torso.y > WorldScene.GroundTop + 2.5f);
        }

        // R6: a red zone drops its explosions on the ground (or what stands on it) around the player.
        [Fact]
        public void RedZoneDropsExplosionsAroundThePlayer()
        {
            Named("Things").transform.Find("RedZone").gameObject.SetActive(true);
            Wait(1.5f);
            List<Transform> blasts = Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Effect0")).ToList();
            Assert.Equal(10, blasts.Count);
            Assert.All(blasts, b => Assert.InRange(Flat(b.position, Torso), 2.9f, 30.1f));
            Assert.All(blasts, b => Assert.InRange(b.position.y, WorldScene.GroundTop - 0.1f, WorldScene.GroundTop + 3f));
        }

        // R2: walking onto the launch pad launches the player into a skydive and, offline, swaps
        // the items for a gun with ammo.
        [Fact]
        public void LaunchPadLaunchesThePlayer()
        {
            Skydiving sky = Me.GetComponent<Skydiving>();
            Run("down S");
            for (int i = 0; i < 300 && !sky.hasStarted; i++)
            {
                Run("step 1");
            }
            Run("up S", "step 5");
            Log();
            Assert.True(sky.hasStarted);
            Assert.NotNull(Me.GetComponent<Holding>().heldObject);
        }

        // R8: the radio plays from the start, switches channel and powers on and off.
        [Fact]
        public void RadioPlaysAndSwitchesChannel()
        {
            Radio radio = Find<Radio>();
            FMOD.Studio.EventInstance music = RuntimeManager.Instances.Last(i => i.Path == radio.radioEvent);
            Assert.True(music.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state) == FMOD.RESULT.OK && state == FMOD.Studio.PLAYBACK_STATE.PLAYING);
            music.getParameterValue("RadioType", out float type);
            Assert.Equal(1f, type);
            radio.ChangeRadioChannel();
            radio.ChangeRadioChannel();
            music.getParameterValue("RadioChannel", out float channel);
            Assert.Equal(0f, channel, 4);
            radio.PowerOff();
            music.getParameterValue("PowerParam", out float power);
            Assert.Equal(0f, power);
            Assert.Equal(3, RuntimeManager.OneShots.Count(o => o.Key == radio.switchChannelSound || o.Key == radio.onOffSwitchSound));
        }

        // R11: the player held while the world streams in falls again once the loading ends.
        [Fact]
        public void PlayerIsHeldUntilTheWorldHasStreamedIn()
        {
            Rigidbody torso = Me.m_torso.GetComponent<Rigidbody>();
            Me.LockPlayer();
            Assert.True(torso.isKinematic);
            Assert.False(Me.GetComponent<Gravity>().enabled);
            Streamer streamer = Find<Streamer>();
            Assert.Same(Me.GetComponentInChildren<Hip>().transform, streamer.player);
            Run("step 20");
            Assert.Equal(1f, streamer.LoadingProgress);
            Assert.False(torso.isKinematic);
            Assert.True(Me.GetComponent<Gravity>().enabled);
        }

        // R10: a chat message thrown as a rock flies, lands, shows its text and goes away.
        [Fact]
        public void TalkingRockShowsItsText()
        {
            Me.GetComponent<TABGChat>().ThrowNetworkMessage(Torso, new Vector2(-20f, 0f), "HELLO THERE");
            Wait(0.3f);
            TalkingRock rock = Find<TalkingRock>();
            Assert.NotNull(rock);
            Assert.Equal("HELLO THERE", rock.GetComponentInChildren<TMPro.TMP_Text>(true).text);
            Assert.False(rock.textRoot.activeSelf);
            Wait(4f);
            Assert.True(rock.textRoot.activeSelf);
            Assert.True(rock.transform.position.z > 2f);
            Wait(11f);
            Assert.True(Find<TalkingRock>() == null);
        }

        // C1: the snake slithers toward the player's hip, and its body, joined segment to segment, follows the head.
        [Fact]
        public void SnakeChasesThePlayer()
        {
            float start = Vector3.Distance(Looks.Get("Segment0", "position"), Torso);
            Wait(3f);
            Assert.Same(Me.GetComponentInChildren<Hip>().transform, Find<SnakeAI>().target);
            Assert.True(Vector3.Distance(Looks.Get("Segment0", "position"), Torso) < start - 5f);
            Wait(5f);
            Vector3 head = Looks.Get("Segment0", "position");
            for (int i = 1; i < 5; i++)
            {
                Assert.True(Vector3.Distance(Looks.Get("Segment" + i, "position"), head) < 0.7f * i, Looks.Line("Segment" + i));
            }
        }

        // C2: the chicken man, on the ground with its parts joined, shakes where it stands; the dog stands inside the
        // ring by the player, where a walk into it pushes it along, and tipped it rights itself on the ground (the
        // physics stand-in's contacts push without turning, so the walk cannot tip it: the tip is set by hand).
        [Fact]
        public void CreaturesAreStabilisedAndShaken()
        {
            Vector3 chicken = Looks.Get("Part0", "position");
            Vector3 dog = Looks.Get("DogBody", "position");
            Run("step 30", "mouse 1 0 45", "down W", "wait 3", "up W");
            Vector3 turned = Looks.Get("Part1", "rotation");
            Wait(1f);
            Assert.True(Quaternion.Angle(Quaternion.Euler(turned), Quaternion.Euler(Looks.Get("Part1", "rotation"))) > 1f);
            Wait(6f);
            Assert.True(Vector3.Distance(Looks.Get("Part0", "position"), chicken) < 1f, Looks.Line("Part0"));
            Assert.True(Vector3.Distance(Looks.Get("DogBody", "position"), dog) > 1f, Looks.Line("DogBody"));
            Assert.True(Tilt("DogBody") < 20f);
            Named("DogBody").transform.rotation = Quaternion.Euler(0f, 0f, 50f);
            Wait(3f);
            Assert.True(Tilt("DogBody") < 20f, Looks.Line("DogBody"));
        }

        // R12: the end-of-match camera turns on and moves to the podium view.
        [Fact]
        public void BattleCameraGoesToThePodium()
        {
            BattleCameraTAG tag = Find<BattleCameraTAG>();
            Camera camera = tag.GetComponentInChildren<Camera>(true);
            Assert.False(camera.gameObject.activeSelf);
            tag.Init();
            tag.GoToPodium();
            Assert.True(camera.gameObject.activeSelf);
            Assert.Equal(Named("PodiumView").transform.position, camera.transform.position);
        }

        private Seat EnterDriverSeat()
        {
            Run("step 30", "mouse 0 -2 5", "key F");
            Run("step 5");
            return Named("DriverSeat").GetComponent<Seat>();
        }

        // V1: pressing the interact key at the car's door seats the player in the driver's seat.
        [Fact]
        public void PlayerEntersTheDriversSeat()
        {
            Seat seat = EnterDriverSeat();
            Log();
            Assert.True(Me.m_sitting.isSeated);
            Assert.Same(Me.transform, seat.occupant);
            Assert.True(seat.inputHandler.hasControl);
            Assert.False(seat.door.isOpen);
            Assert.True(Vector3.Distance(Me.GetComponentInChildren<Hip>().transform.position, seat.transform.position) < 1f);
        }

        // V2: the driver accelerates the car forward and steers it.
        [Fact]
        public void DriverDrivesTheCar()
        {
            Seat seat = EnterDriverSeat();
            Car car = seat.GetComponentInParent<Car>();
            Vector3 start = car.mainRig.position;
            Run("key W 120");
            Log();
            Vector3 moved = car.mainRig.position - start;
            Assert.True(Vector3.Dot(moved, car.mainRig.transform.forward) > 2f);
            Run("key H");
            Assert.Contains(RuntimeManager.OneShots, o => o.Key == car.GetComponent<VehicleSoundHandler>().honk);
        }

        // V3: pressing interact again puts the player out at the seat's exit and opens the door.
        [Fact]
        public void PlayerLeavesTheCar()
        {
            Seat seat = EnterDriverSeat();
            Run("step 40", "key F", "step 2");
            Assert.False(Me.m_sitting.isSeated);
            Assert.Null(seat.occupant);
            Assert.False(seat.inputHandler.hasControl);
            Assert.True(seat.door.isOpen);
        }

        // V3 rule: a seat cannot be taken again within a quarter second of leaving one.
        [Fact]
        public void SeatCannotBeRetakenAtOnce()
        {
            Seat seat = EnterDriverSeat();
            Run("step 40");
            Me.m_sitting.GetOut(null);
            seat.Interact();
            Run("step 2");
            Assert.False(Me.m_sitting.isSeated);
            Wait(0.3f);
            seat.Interact();
            Run("step 2");
            Assert.True(Me.m_sitting.isSeated);
        }

        // V3: a car sunk under the map's water line throws its occupant out.
        [Fact]
        public void SunkCarEjectsItsDriver()
        {
            Seat seat = EnterDriverSeat();
            Car car = seat.GetComponentInParent<Car>();
            car.mainRig.isKinematic = true;
            car.transform.position += Vector3.down * 45f;
            Run("step 2");
            Assert.False(Me.m_sitting.isSeated);
            Assert.Null(seat.occupant);
        }

        // V5: a car shot to pieces is dead, and its wreck blows up once on the next hard hit.
        [Fact]
        public void WreckedCarBlowsUpOnImpact()
        {
            Car car = Find<Car>();
            Damagable body = car.GetComponent<Damagable>();
            int blasts = 0;
            car.GetComponent<CarPostDeathExplosion>().collisionEvent.AddListener(() => blasts++);
            body.TakeDamage(Vector3.up * 300f, car.transform.position);
            Assert.False(body.dead);
            body.TakeDamage(Vector3.up * 300f, car.transform.position);
            Assert.True(body.dead);
            Run("step 1");
            Assert.Equal(0, blasts);
            GameObject boulder = new GameObject("Boulder");
            boulder.transform.position = car.mainRig.position + new Vector3(0f, 0.2f, 4f);
            boulder.AddComponent<SphereCollider>().radius = 0.5f;
            boulder.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, -20f);
            Wait(1f);
            Assert.Equal(1, blasts);
        }

        // V6: an empty car nobody updates freezes after ten seconds; a remote driver's update
        // thaws it and moves it toward the reported pose.
        [Fact]
        public void IdleCarFreezesAndFollowsRemoteUpdates()
        {
            Car car = Find<Car>();
            Wait(11f);
            Assert.True(car.mainRig.isKinematic);
            Vector3 target = car.mainRig.position + new Vector3(-10f, 0f, 0f);
            for (int i = 0; i < 60; i++)
            {
                car.NetworkUpdate(target, car.mainRig.rotation, Vector3.forward, CarDrivingState.HONK);
                Run("step 1");
            }
            Assert.False(car.mainRig.isKinematic);
            Assert.True(Vector3.Distance(car.mainRig.position, target) < 5f);
        }

        // A remote driver's updates bring the car to 20 units east of the player, facing him, then
        // drive it at him with the given throttle until it is past where he stood.
        private static void RemoteCarDrivesAtThePlayer(float throttle)
        {
            Car car = Find<Car>();
            Vector3 start = new Vector3(20f, WorldScene.GroundTop + 1f, 0f);
            for (int i = 0; i < 90; i++)
            {
                car.NetworkUpdate(start, Quaternion.Euler(0f, -90f, 0f), Vector3.zero, CarDrivingState.None);
                Run("step 1");
            }
            for (int i = 0; i < 600 && car.mainRig.position.x > -2f; i++)
            {
                car.NetworkUpdate(car.mainRig.position, car.mainRig.rotation, Vector3.forward * throttle, CarDrivingState.None);
                Run("step 1");
            }
        }

        // V4: a car driven into the player at speed hurts him and knocks him down.
        [Fact]
        public void SpeedingCarRunsThePlayerOver()
        {
            RemoteCarDrivesAtThePlayer(1f);
            Log();
            Assert.True(Health < 100f);
            Assert.True(Me.GetComponent<RagdollHandler>().isRagdoll);
        }

        // V4 rule: a car slower than 8 m/s only pushes the player aside.
        [Fact]
        public void SlowCarOnlyPushesThePlayer()
        {
            RemoteCarDrivesAtThePlayer(0.3f);
            Assert.True(Torso.x < -1f);
            Assert.Equal(100f, Health);
            Assert.False(Me.GetComponent<RagdollHandler>().isRagdoll);
        }

        // R1: the plane flies its line; jumping sends the drop request, the player skydives and
        // lands on the ground.
        [Fact]
        public void PlayerSkydivesFromThePlaneAndLands()
        {
            Dropper dropper = Find<Dropper>();
            Skydiving sky = Me.GetComponent<Skydiving>();
            Vector3 start = new Vector3(0f, 175f, -300f);
            dropper.ClientInit(start, new Vector3(0f, 175f, 300f), forward =>
            {
                dropper.ClientDropped();
                Me.transform.position += dropper.PlayerSeat.position - Me.GetComponentInChildren<Hip>().transform.position;
                sky.Launch(forward);
            });
            Wait(2f);
            Assert.InRange(dropper.transform.position.z, start.z + 2f * dropper.speed - 2f, start.z + 2f * dropper.speed + 2f);
            Run("key Space");
            Assert.False(dropper.hasNotDropped);
            Assert.True(sky.enabled);
            for (int i = 0; i < 1500 && sky.enabled; i++)
            {
                Run("step 1");
            }
            Log();
            Assert.False(sky.enabled);
            Assert.True(Me.GetComponent<Gravity>().enabled);
            Assert.InRange(Torso.y, WorldScene.GroundTop, WorldScene.GroundTop + 3f);
        }
    }
}
