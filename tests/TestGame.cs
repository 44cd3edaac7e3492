using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Starts the program as `dotnet run --project host` does, with its own prefs file, and feeds it typed commands.
    public abstract class TestGame : IDisposable
    {
        protected TestGame()
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
            ForgetLoadedDatabases();
            // The same random draws every run, whatever ran before.
            UnityEngine.Random.InitState(1);
            Game.Start();
        }

        // The data assets keep their first-loaded instance in a static; each start registers new ones
        // (the old ones' prefabs went with the last start), so a start begins as a new process would;
        // so do the static flags and lists a test may leave set (chat, open map, menu state, the rooms a
        // retry black-listed, Steam's state and the party).
        protected static void ForgetLoadedDatabases()
        {
            foreach (Type type in new[] { typeof(LootDatabase), typeof(GearDatabase), typeof(CarDatabase), typeof(BrawlSceneDatabase) })
            {
                type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            Inventory.database = null;
            UILockedOutScreen.IS_ACTIVE = false;
            TABGChat.inChat = false;
            Landfall.Network.MapHandler.isMiniMap = false;
            MenuState.CurrentMenuState = MenuState.TABGMenuState.Main;
            ((System.Collections.Generic.List<string>)typeof(Landfall.Network.PhotonServerConnector).GetField("m_MapBlackList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Steam as a new process finds it: no callbacks of earlier starts' party objects, no party object.
            Steamworks.SteamStandIn.Reset();
            typeof(Landfall.Network.PhotonServerConnector).GetField("m_SteamLobby", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            Game.Stop();
            File.Delete(PlayerPrefs.FilePath);
        }

        protected static string[] Run(params string[] lines)
        {
            return lines.SelectMany(Commands.Run).ToArray();
        }

        // The typed commands that go from the menu to a running battle royale match (scene 1).
        protected static string[] ToMatch()
        {
            return Run("key Escape", "step 120", "click StartButton", "step 2", "click BattleRoyale", "step 300");
        }

        // Runs typed commands that must all be understood, by the host and by the stand-in server.
        protected static void Do(params string[] lines)
        {
            Assert.DoesNotContain(Run(lines), l => l.StartsWith("error:") || l.StartsWith("server: bad") || l.StartsWith("server: unknown"));
        }

        protected static bool Logged(string text)
        {
            return Debug.Lines.Any(l => l.Contains(text));
        }

        protected static Landfall.Network.PhotonServerHandler Handler
        {
            get { return UnityEngine.Object.FindObjectOfType<Landfall.Network.PhotonServerHandler>(); }
        }

        protected static Player Me
        {
            get { return Player.localPlayer; }
        }

        protected static Inventory Bag
        {
            get { return Player.localPlayer.m_inventory; }
        }

        protected static bool Shows(string text)
        {
            return Commands.VisibleTexts().Any(t => t.Contains(text));
        }

        protected static string State()
        {
            return Run("state")[0];
        }

        // The `other:` line of the named player.
        protected static string Other(string name)
        {
            return Run("state").Single(l => l.StartsWith("other: " + name + " "));
        }

        protected static float Health(string line)
        {
            string rest = line.Substring(line.IndexOf(" health ") + 8);
            return float.Parse(rest.Split(' ')[0], CultureInfo.InvariantCulture);
        }

        // The numbers of a printed "(x, y, z)" after the given word (the first one where the word is empty).
        public static float[] Triple(string line, string word)
        {
            Match m = Regex.Match(line, word + @" \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            Assert.True(m.Success, line);
            return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
