// The start: a console host doing the engine's part for the game's scripts (see README).
using System;
using System.Collections.Concurrent;
using System.Threading;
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
            // Lines are read on their own thread so the frames keep running while a person types.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string read;
                while ((read = Console.ReadLine()) != null)
                    lines.Add(read);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                if (!lines.TryTake(out string line))
                {
                    EngineHost.Run(0.05f);
                    continue;
                }
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    Commands.Execute(line);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException)
                {
                    Console.WriteLine("[host] " + e.Message);
                }
            }
            return 0;
        }
    }
}
