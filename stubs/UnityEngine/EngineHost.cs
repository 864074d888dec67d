// Stand-in for the Unity engine's player loop: frames in real time, scenes, timers, the loop's SynchronizationContext, and the host's API to drive it (plain engine stand-in, not Unity's code).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static readonly List<string> Log = new List<string>();
        public static TextWriter Output = Console.Out;

        static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        static readonly List<(string path, Object asset)> Resources = new List<(string, Object)>();
        static readonly List<(MonoBehaviour target, string method, float due)> Timers = new List<(MonoBehaviour, string, float)>();
        static LoopContext Context = new LoopContext();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static double _lastFrame;
        static int _building;
        static int _assetScope;
        static int? _pendingScene;

        internal static string[] Layers = new string[0];

        internal static void Print(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                Output?.WriteLine(line);
            }
        }

        public static void SetLayers(params string[] names) => Layers = names.ToArray();

        public static void RegisterScene(int buildIndex, Action build) => Scenes[buildIndex] = build;

        public static void RegisterResource(string path, Object asset) => Resources.Add((path, asset));

        internal static T[] LoadResources<T>(string path) => Resources.Where(r => r.path == path).Select(r => r.asset).OfType<T>().ToArray();

        // While open, new GameObjects (and their components and children) are assets: never in the scene.
        public static IDisposable AssetScope()
        {
            _assetScope++;
            return new Scope();
        }

        internal static bool InAssetScope => _assetScope > 0;

        // Destroys everything not kept by DontDestroyOnLoad, builds the scene, then wakes its active objects.
        public static void LoadScene(int buildIndex) => Looped(() =>
        {
            for (int pass = 0; pass < 10; pass++)
            {
                GameObject[] doomed = Objects.Where(g => !g._destroyed && g.transform.parent is null && !g._dontDestroy && g.IsInScene).ToArray();
                if (doomed.Length == 0)
                {
                    break;
                }
                foreach (GameObject go in doomed)
                {
                    DestroyNow(go);
                }
            }
            // The current scene's objects are already destroyed before the index is looked up, so
            // an unregistered index leaves no scene behind. Unity logs the error and keeps the
            // current scene.
            if (!Scenes.TryGetValue(buildIndex, out Action build))
            {
                Debug.LogError($"Scene with build index {buildIndex} is not registered.");
                return;
            }
            _building++;
            try
            {
                Guard(build);
            }
            finally
            {
                _building--;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                WakeSelf(go);
            }
        });

        internal static void Frame() => Looped(() =>
        {
            double now = Clock.Elapsed.TotalSeconds;
            Time.deltaTime = (float)Math.Min(1f / 3, now - _lastFrame);
            _lastFrame = now;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            Guard(Input.BeginFrame);
            // As in the engine, Start comes before the frame's physics and input events.
            GameObject[] objects = Objects.ToArray();
            ForBehaviours(objects, mb => !mb._started, mb =>
            {
                mb._started = true;
                Call(mb, "Start");
            });
            Guard(Physics.UpdateContacts);
            Guard(PointerEvents.Update);
            ForBehaviours(objects, mb => mb._started, mb => Call(mb, "Update"));

            int posted = Context.Queue.Count;
            for (int i = 0; i < posted && Context.Queue.TryDequeue(out var work); i++)
            {
                Guard(() => work.callback(work.state));
            }
            Guard(() => LeanTween.Step(Time.deltaTime));

            ForBehaviours(Objects.ToArray(), mb => mb._started, mb => Call(mb, "LateUpdate"));
            RunTimers();
            Guard(UI.Graphic.RebuildDirty);

            RunDestroys();
            if (_pendingScene is int scene)
            {
                _pendingScene = null;
                LoadScene(scene);
            }
        });

        // Frames in real time at about 60 a second; at least one frame.
        public static void Run(float seconds) => Looped(() =>
        {
            double end = Clock.Elapsed.TotalSeconds + seconds;
            do
            {
                PacedFrame();
            }
            while (Clock.Elapsed.TotalSeconds < end);
        });

        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            bool result = false;
            Looped(() =>
            {
                double end = Clock.Elapsed.TotalSeconds + timeoutSeconds;
                while (!(result = done()) && Clock.Elapsed.TotalSeconds < end)
                {
                    PacedFrame();
                }
            });
            return result;
        }

        // Runs host code on the loop (context installed, exceptions logged), e.g. calling a script directly.
        public static void OnLoop(Action action) => Looped(() => Guard(action));

        // Destroys every scene object at once (kept ones too, without messages) and clears all pending work.
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                MarkDestroyed(go);
            }
            Objects.Clear();
            Timers.Clear();
            Destroys.Clear();
            // Work still in flight from before posts to the old context, which never runs again.
            Context.Dead = true;
            Context = new LoopContext();
            _pendingScene = null;
            _building = 0;
            Time.time = Time.deltaTime = 0f;
            Time.frameCount = 0;
            _lastFrame = Clock.Elapsed.TotalSeconds;
            ClearStaleStatics();
            Input.Reset();
            PointerEvents.Reset();
            Physics.ResetContacts();
            UI.Graphic.ResetDirty();
            LeanTween.cancelAll();
        }

        // Static fields of the scripts still pointing at destroyed objects (cached singletons, cameras)
        // are set back to null, as a fresh play session would have them.
        static void ClearStaleStatics()
        {
            string engine = typeof(Object).Assembly.GetName().Name;
            var scripts = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a != typeof(Object).Assembly && a.GetReferencedAssemblies().Any(r => r.Name == engine));
            foreach (Assembly assembly in scripts)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    for (Type t = type; t != null && !t.ContainsGenericParameters; t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!f.IsInitOnly && !f.IsLiteral && typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(null) is Object o && o._destroyed)
                            {
                                f.SetValue(null, null);
                            }
                        }
                    }
                }
            }
        }

        internal static void RequestScene(int buildIndex) => _pendingScene = buildIndex;

        internal static void AddTimer(MonoBehaviour target, string method, float delay) => Timers.Add((target, method, Time.time + delay));

        static void RunTimers()
        {
            var due = Timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).ToList();
            Timers.RemoveAll(t => t.due <= Time.time);
            foreach (var (target, method, _) in due.Where(t => t.target))
            {
                if (FindMessage(target.GetType(), method, false) == null)
                {
                    Debug.LogError($"Trying to Invoke method: {target.GetType().Name}.{method} couldn't be called.");
                }
                Call(target, method);
            }
        }

        internal static void LogException(Exception e) => Print($"[error] {e.GetType().Name}: {e.Message}");

        // Runs the action; an exception is logged and gives false.
        internal static bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                LogException(e);
                return false;
            }
        }

        // The loop's context is installed on the calling thread while the body runs.
        static void Looped(Action body)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                body();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        static void PacedFrame()
        {
            double start = Clock.Elapsed.TotalSeconds;
            Frame();
            double wait = 1.0 / 60.0 - (Clock.Elapsed.TotalSeconds - start);
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        sealed class Scope : IDisposable
        {
            bool _open = true;

            public void Dispose()
            {
                if (_open)
                {
                    _open = false;
                    _assetScope--;
                }
            }
        }

        // Continuations posted from any thread run on the loop, once a frame.
        sealed class LoopContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> Queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            internal volatile bool Dead;

            /// <summary>
            /// Only Post is overridden, so Send falls back to the base class and runs the callback
            /// at once on whatever thread calls it. Unity's context instead hands a Send from
            /// another thread to the main thread and waits for it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                if (!Dead)
                {
                    Queue.Enqueue((d, state));
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
