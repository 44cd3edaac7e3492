using System;
using System.Linq;
using Xunit;

namespace Tests
{
    // Jobs that hang on what the host's scenes and prefabs hold, run from the start with typed commands and read
    // in what the program prints.
    public class SceneTests : TestGame
    {
        // How far a looked-at object is turned from level (its x and z angles).
        private static float Tilt(string look)
        {
            float[] r = Triple(look, "rotation");
            return Math.Max(Math.Min(r[0], 360f - r[0]), Math.Min(r[2], 360f - r[2]));
        }

        [Fact]
        public void P3_TheTorsoStraightensAfterAWalk()
        {
            Do("load Playground", "step 60", "down W", "step 90", "up W", "step 180");
            Assert.True(Tilt(Run("look Torso")[0]) < 10f, Run("look Torso")[0]);
        }

        [Fact]
        public void P10_AJumpTurnsTheViewAndItSettlesBack()
        {
            Do("load Playground", "step 60", "key Space");
            float most = 0f;
            for (int i = 0; i < 30; i++)
            {
                Do("step 1");
                most = Math.Max(most, Tilt(Run("look WobbleShake")[0]));
            }
            Assert.True(most > 0.1f, "turned " + most);
            Do("step 120");
            Assert.True(Tilt(Run("look WobbleShake")[0]) < 0.05f, Run("look WobbleShake")[0]);
        }

        [Fact]
        public void P11_TheMatchGroundIsAboveTheSeaLine()
        {
            ToMatch();
            Assert.True(Triple(State(), "player")[1] > 110f, State());
            Assert.True(Triple(Run("look Main Camera")[0], "position")[1] > 109.01f);
        }

        [Fact]
        public void M7_DyingOfflineClosesTheDoorsAndTheMenuOpensWithTheDeathDoors()
        {
            Do("load DebugArmory");
            for (int i = 0; i < 40 && !State().Contains("scene MainMenu"); i++)
            {
                Do("wait 0.5");
            }
            Assert.Contains("scene MainMenu", State());
            Assert.True(Shows("YOU DIED"));
        }

        [Fact]
        public void G32_TheEscapeMenuLeavesTheMatch()
        {
            ToMatch();
            Do("key Escape", "step 2");
            Assert.True(Shows("LEAVE MATCH?"));
            Do("click QuitButton", "step 120");
            Assert.Contains("scene MainMenu", State());
        }

        [Fact]
        public void R3_TheHudCountsTheRingsProgress()
        {
            ToMatch();
            Do("server ring set 1 0 110 0 300", "step 2", "server ring move", "wait 3");
            Assert.True(Shows("RING PROGRESS: "));
        }

        // The ring's kill check, 50 s after the ring stopped, leaves a player inside it alone.
        [Fact]
        public void G7_R4_APlayerInsideTheClosedRingIsNotLockedOut()
        {
            ToMatch();
            Do("server ring set 1 0 110 14 300", "step 2", "server ring move", "server ring time 1000", "wait 52");
            Assert.True(Logged("Check if local player is inside ring"));
            Assert.False(Logged("Kill local player because not inside ring"));
            Assert.Contains("scene BattleRoyale", State());
        }

        // The world's ring line lies 30 units east of the player: a run east crosses it and the ring blasts him back.
        [Fact]
        public void R4_WalkingOutOfTheRingHurtsAndThrowsThePlayerBack()
        {
            Do("load World", "step 30", "mouse 1 0 30", "down LeftShift", "down W");
            float east = 0f;
            for (int i = 0; i < 30 && Health(State()) == 100f; i++)
            {
                Do("wait 0.5");
                east = Math.Max(east, Triple(State(), "player")[0]);
            }
            Do("up W", "up LeftShift", "wait 2");
            Assert.True(Health(State()) < 100f, State());
            Assert.True(Triple(State(), "player")[0] < east - 5f, State());
        }

        [Fact]
        public void R5_TheLavaReachesAndBurnsThePlayerWithinAMinute()
        {
            Do("load World", "wait 30");
            string state = State();
            for (int i = 0; i < 30 && state.Contains("health 100 "); i++)
            {
                Do("wait 1");
                state = State();
            }
            Assert.Contains("scene World", state);
            Assert.True(Health(state) < 100f, state);
        }

        [Fact]
        public void R6_TheRedZonesExplosionsFallAroundThePlayer()
        {
            Do("load World", "step 30");
            float[] blast = Triple(Run("look Effect0(Clone)")[0], "position");
            float[] me = Triple(State(), "player");
            Assert.InRange(Math.Sqrt(Math.Pow(blast[0] - me[0], 2) + Math.Pow(blast[2] - me[2], 2)), 2.5, 30.5);
        }

        [Fact]
        public void H4_TheTestEnemyChasesAndHurtsThePlayer()
        {
            Do("load DebugArmory", "wait 1");
            for (int i = 0; i < 10 && Health(State()) == 100f; i++)
            {
                Do("wait 0.5");
            }
            string[] state = Run("state");
            Assert.True(Health(state[0]) < 100f, state[0]);
            float[] enemy = Triple(state.Single(l => l.StartsWith("other: Enemy")), "Enemy");
            Assert.True(enemy[2] < 3f, state[0]);
        }

        // G27 offline: Escape closes nothing and throws nothing; Return, the text, Return shows it over the player's head.
        [Fact]
        public void G27_OfflineChatShowsTheMessageOverThePlayer()
        {
            Do("load Armory", "step 30", "key Escape", "step 2", "key Return", "step 2", "type ChatInput hello there", "key Return", "mouse 0 80 1", "step 2");
            Assert.False(Logged("NullReferenceException"));
            Assert.True(Shows("hello there"));
        }

        [Fact]
        public void I13_TheDebugGearHandsARifleAndFillsTheAmmo()
        {
            Do("load DebugArmory", "step 2");
            Assert.Contains("holding AssaultRifle", State());
            Do("key Tab");
            Assert.Equal(3, Run("texts").Count(t => t == "text: 999"));
        }

        // The volley grenade thrown at the Armory's target dummy's feet: the rain rises over it, its arrows spread out
        // (2.3 m apart; a shot arrow falls straight down) and fall until every one has hit, one of them on the dummy.
        [Fact]
        public void W11_TheVolleyGrenadesArrowsRiseSpreadAndRainDownOnTheDummy()
        {
            Do("load Armory", "step 30", "down W", "step 70", "up W", "step 20", "down A", "step 70", "up A", "step 20");
            Do("key Tab", "step 5", "rightclick Item VOLLEYGRENADE", "step 5", "key Tab", "step 5", "key 4");
            // Turns to the dummy (6, 0, 8), walks to within 4 m of it and throws at its feet.
            Do("mouse 18.9 0 1", "step 5", "down W", "step 160", "up W", "step 30", "mouse -0.9 -54 1", "step 5", "mousebutton 0");
            for (int i = 0; i < 40 && Run("look VolleyRain(Clone)")[0].StartsWith("error"); i++)
            {
                Do("wait 0.25");
            }
            float[] grenade = Triple(Run("look VolleyRain(Clone)")[0], "position");
            Do("wait 1");
            float[] holder = Triple(Run("look ArrowHolder")[0], "position");
            Assert.True(holder[1] > grenade[1] + 3f, "arrows at height " + holder[1]);
            float[] arrow = Triple(Run("look Arrow")[0], "position");
            Assert.True(Math.Abs(arrow[0] - grenade[0]) > 1.5f || Math.Abs(arrow[2] - grenade[2]) > 1.5f);
            Do("wait 4");
            Assert.StartsWith("error: no active object named 'Arrow'", Run("look Arrow")[0]);
            Assert.InRange(Health(Other("TargetDummy(Clone)")), 1f, 99f);
        }
    }
}
