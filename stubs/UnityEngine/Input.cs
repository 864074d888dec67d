// Stand-in for the Unity engine's Input, KeyCode and Screen, fed by the host through InputFeed (plain engine stand-in, not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Screen
    {
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public static class Input
    {
        private static Vector3 _mousePosition;
        private static bool _held, _down, _up;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => _mousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        // Applies the queued host input: moves and keys in order, stopping after one button change
        // (or before a key already pressed this frame), so each down/up is seen in a frame of its own.
        internal static void BeginFrame()
        {
            _down = _up = false;
            _keysDown.Clear();
            lock (InputFeed.Queue)
            {
                Apply();
            }
        }

        private static void Apply()
        {
            while (InputFeed.Queue.Count > 0)
            {
                var (kind, position, key) = InputFeed.Queue.Peek();
                if (kind == InputFeed.Kind.Key && _keysDown.Contains(key))
                    break;
                InputFeed.Queue.Dequeue();
                if (kind == InputFeed.Kind.Move)
                    _mousePosition = new Vector3(position.x, position.y, 0f);
                else if (kind == InputFeed.Kind.Key)
                    _keysDown.Add(key);
                else if ((kind == InputFeed.Kind.Down) != _held)
                {
                    _held = kind == InputFeed.Kind.Down;
                    _down = _held;
                    _up = !_held;
                    break;
                }
            }
        }

        internal static void Reset()
        {
            lock (InputFeed.Queue)
            {
                InputFeed.Queue.Clear();
            }
            _mousePosition = Vector3.zero;
            _held = _down = _up = false;
            _keysDown.Clear();
        }
    }

    // Host entry point: the keyboard and mouse. Events are queued and applied at the start of the
    // coming frames (see Input.BeginFrame). Screen positions are in pixels, origin bottom-left.
    // May be called from any thread.
    public static class InputFeed
    {
        internal enum Kind { Move, Down, Up, Key }
        internal static readonly Queue<(Kind, Vector2, KeyCode)> Queue = new Queue<(Kind, Vector2, KeyCode)>();

        public static void MoveMouse(Vector2 screenPosition) => Add(Kind.Move, screenPosition, KeyCode.None);
        public static void MouseDown() => Add(Kind.Down, default, KeyCode.None);
        public static void MouseUp() => Add(Kind.Up, default, KeyCode.None);
        public static void PressKey(KeyCode key) => Add(Kind.Key, default, key);

        private static void Add(Kind kind, Vector2 position, KeyCode key)
        {
            lock (Queue)
            {
                Queue.Enqueue((kind, position, key));
            }
        }
    }
}
