// Stand-in for the Unity engine's Time, Application, Debug, Gizmos, PlayerPrefs, Resources, LayerMask and SceneManager (plain engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        // Set by the host: where PlayerPrefs keeps its file (null: kept in memory only).
        public static string persistentDataPath { get; set; }
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => EngineHost.Print("[warning] " + message);

        public static void LogError(object message) => EngineHost.Print("[error] " + message);

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
    }

    // Kept as JSON in <persistentDataPath>/PlayerPrefs.json, written on each change.
    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        }

        static Data _data;
        static string _loadedFrom;

        static string FilePath => string.IsNullOrEmpty(Application.persistentDataPath)
            ? null
            : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Data Current
        {
            get
            {
                if (_data == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _data = _loadedFrom != null && File.Exists(_loadedFrom)
                        ? JsonSerializer.Deserialize<Data>(File.ReadAllText(_loadedFrom)) ?? new Data()
                        : new Data();
                }
                return _data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Current.Ints.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Writes the file at once on every change in this stub; Unity keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Current.Ints[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Current.Ints.Clear();
            Save();
        }

        static void Save()
        {
            Data data = Current;
            if (_loadedFrom != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_loadedFrom));
                File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }

    public static class Resources
    {
        // The assets the host registered under exactly this path, in registration order.
        public static T[] LoadAll<T>(string path) where T : Object => EngineHost.LoadResources<T>(path);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(EngineHost.Layers, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loaded at the end of the current frame.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);
    }
}
