using System;
using System.IO;
using System.Linq;
using Example;
using Grad.Util;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Loads the example's scenes afresh for each test, with empty saved data (plus what `saved` writes).</summary>
    public static class Scene
    {
        public const int Board = 9;
        private static bool _setUp;

        public static void Load(int buildIndex, Action<MapManager> extra = null, Action saved = null)
        {
            EngineHost.Reset();
            TaskUtil.Cancel();
            if (!_setUp)
            {
                Host.Setup(Path.Combine(Path.GetTempPath(), "grad-tests"));
                _setUp = true;
            }
            PlayerPrefs.DeleteAll();
            saved?.Invoke();
            EngineHost.Output = null;
            EngineHost.Log.Clear();
            // A bare board: the map, a camera and the player manager; `extra` adds what a test needs.
            EngineHost.RegisterScene(Board, () =>
            {
                MapManager map = Build.Map(6, 6);
                Build.Camera(map);
                new GameObject("PlayerManager").AddComponent<PlayerManager>();
                extra?.Invoke(map);
            });
            EngineHost.LoadScene(buildIndex);
        }

        public static void Run(float seconds) => EngineHost.Run(seconds);

        public static void Until(Func<bool> done, float timeout = 10, string what = "condition")
        {
            if (!EngineHost.RunUntil(done, timeout))
                throw new TimeoutException("timed out waiting for " + what);
        }

        public static bool Printed(string line) => EngineHost.Log.Any(l => l.Contains(line));

        /// <summary>Calls the scripts on the loop, as the engine would (awaits resume there).</summary>
        public static void Call(Action action) => EngineHost.OnLoop(action);

        public static void Do(string command) => Commands.Execute(command);
    }
}
