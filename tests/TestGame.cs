using System;
using System.IO;
using System.Linq;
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
            Game.Start();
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

        protected static bool Shows(string text)
        {
            return Commands.VisibleTexts().Any(t => t.Contains(text));
        }
    }
}
