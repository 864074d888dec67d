// The start: a console host doing the engine's part for the game's scripts (see README).
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Setup(args.Length > 0 ? args[0] : "save");
            EngineHost.LoadScene(0);
            EngineHost.Run(0.5f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    Commands.Execute(line);
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine("[host] " + e.Message);
                }
            }
            return 0;
        }
    }
}
