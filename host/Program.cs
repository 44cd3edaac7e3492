using System;
using System.IO;

namespace Host
{
    // The start: does the engine's part. Builds the scenes in code, starts the stand-in game server,
    // loads scene 0, then reads typed commands from standard input and runs frames.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Start();
            TextReader input = Console.In;
            if (args.Length > 0 && File.Exists(args[0]))
            {
                input = new StringReader(File.ReadAllText(args[0]));
            }
            string line;
            while (!Game.QuitRequested && (line = input.ReadLine()) != null)
            {
                foreach (string output in Commands.Run(line))
                {
                    Console.WriteLine(output);
                }
            }
            Game.Stop();
            return 0;
        }
    }
}
