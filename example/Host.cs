// The host's set-up: build settings, layer names, saved-data folder, assets, and the inspector's
// way of filling serialized fields.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class Host
    {
        public static readonly string[] Layers =
            { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "MapTile", "DirectionInput", "Character" };

        public static void Setup(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            EngineHost.SetLayers(Layers);
            // MenuScene.Create wires the prefabs that MenuScene.CreateAssets stores, so
            // Assets.Create has to run before any scene is loaded.
            Assets.Create();
            EngineHost.RegisterScene(0, MenuScene.Create);
            EngineHost.RegisterScene(1, GameScene.Create);
        }

        /// <summary>Sets a serialized field (or [field: SerializeField] property) as the inspector would.</summary>
        public static T Set<T>(this T target, string name, object value) where T : class
        {
            // A value that can't be assigned to the field's type makes SetValue throw
            // ArgumentException. Returning the target lets Set calls chain.
            Field(target.GetType(), name).SetValue(target, value);
            return target;
        }

        public static object Get(this object target, string name) => Field(target.GetType(), name).GetValue(target);

        private static FieldInfo Field(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // GetField with DeclaredOnly looks at one class at a time, so the loop climbs through
            // the base types to reach inherited private fields. The match nearest the runtime type
            // wins.
            for (Type t = type; t != null; t = t.BaseType)
            {
                // The second name reaches the hidden field behind an auto-property marked [field:
                // SerializeField], such as Canvas.sortingOrder. A plain field with the same name
                // is tried first.
                FieldInfo field = t.GetField(name, flags) ?? t.GetField($"<{name}>k__BackingField", flags);
                if (field != null)
                    return field;
            }
            // Program catches this ArgumentException around Commands.Execute and prints its
            // message.
            throw new ArgumentException($"{type.Name} has no field {name}");
        }
    }
}
