// Small builders the host uses to make scene objects, UI objects and placeholder assets in code.
using System;
using System.Collections;
using Grad.InGame;
using Grad.InGame.UI;
using Grad.Util;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Makes GameObjects, UI rectangles, colliders, renderers, curves, feedback sequences and an
    /// audio list in code, for Assets, GameScene and the host. Go and Ui put each object on a named
    /// layer and parent it with worldPositionStays false, so every given position is local to the
    /// parent. Map copies Assets.Tile into a grid, so Assets.Create must have run first, and Camera
    /// centres itself on a map that Map has built. Audio reaches AudioManager's non-public Sound
    /// type by reflection to fill its sound list.
    /// </summary>
    public static class Build
    {
        public static GameObject Go(string name, Transform parent = null, Vector3 localPosition = default, string layer = "Default")
        {
            var go = new GameObject(name);
            go.layer = LayerMask.NameToLayer(layer);
            if (parent != null)
                go.transform.SetParent(parent, false);
            // With no parent, the local position is also the world position.
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A UI object: a RectTransform of that size at a local position (screen pixels).</summary>
        public static RectTransform Ui(string name, Transform parent, Vector2 localPosition, Vector2 size)
        {
            // The object is created with a RectTransform from the start, which replaces the plain
            // Transform, so the cast below holds.
            var go = new GameObject(name, typeof(RectTransform));
            go.layer = LayerMask.NameToLayer("UI");
            var rect = (RectTransform)go.transform;
            if (parent != null)
                rect.SetParent(parent, false);
            rect.sizeDelta = size;
            // The size and position are set after SetParent, so the position is relative to the
            // new parent.
            rect.localPosition = localPosition;
            return rect;
        }

        public static T Ui<T>(string name, Transform parent, Vector2 localPosition, Vector2 size) where T : Component =>
            Ui(name, parent, localPosition, size).gameObject.AddComponent<T>();

        /// <summary>A top-down camera with the map in the upper part of the screen, above the hand.</summary>
        public static Camera Camera(MapManager map)
        {
            // Tiles sit at index times MapTilesOffset, so the centre is half the span from the
            // first tile to the last: for a width of 6 and an offset of 1.2, (6 - 1) * 1.2 / 2 =
            // 3.
            float centreX = (map.MapWidth - 1) * map.MapTilesOffset / 2f;
            float centreZ = (map.MapHeight - 1) * map.MapTilesOffset / 2f;
            // The camera sits 10 units up and 1.3 toward negative z from the map centre.
            var camera = Go("Main Camera", null, new Vector3(centreX, 10, centreZ - 1.3f)).AddComponent<Camera>();
            camera.orthographicSize = 6;
            return camera;
        }

        /// <summary>The map manager with its tiles laid out as the map editor would: column by column.</summary>
        public static MapManager Map(int width, int height)
        {
            var map = Go("MapManager").AddComponent<MapManager>();
            map.MapParent = Go("Map", map.transform);
            map.MapWidth = width;
            map.MapHeight = height;
            // Both values must be in place before the loop, which reads MapTilePrefab and
            // MapTilesOffset back for each tile.
            map.Set("_mapTilesOffset", 1.2f).Set("_mapTilePrefab", Assets.Tile);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Each tile is a copy under MapParent, named and placed by its grid index:
                    // with offset 1.2, tile 2,3 lands at (2.4, 0, 3.6) and is then initialized
                    // with (2, 3).
                    var tile = UnityEngine.Object.Instantiate(map.MapTilePrefab, map.MapParent.transform);
                    tile.name = $"Tile {x},{y}";
                    tile.transform.localPosition = new Vector3(x, 0, y) * map.MapTilesOffset;
                    tile.Initialize(new Vector2Int(x, y));
                }
            }
            return map;
        }

        /// <summary>A card face: illustration, skewed blueprint image, title and the dark overlay.</summary>
        public static CardVisualUI CardVisual(Transform parent, Vector2 localPosition)
        {
            // A 200 by 300 card with the illustration above the centre, the blueprint below it and
            // the title near the top edge. The full-size overlay is created last, so it is the
            // last sibling and draws over the rest.
            var rect = Ui("Card", parent, localPosition, new Vector2(200, 300));
            rect.gameObject.AddComponent<Image>();
            var illustration = Ui<Image>("Illustration", rect, new Vector2(0, 60), new Vector2(180, 120));
            var blueprintRoot = Ui<BlueprintVisualRoot>("Blueprint", rect, new Vector2(0, -60), new Vector2(120, 80));
            var blueprintImage = Ui<SkewedImage>("Blueprint image", blueprintRoot.transform, Vector2.zero, new Vector2(120, 80));
            // The skewed image is a child of the blueprint root, which gets a skew of 20.
            blueprintRoot.Set("_skew", 20f).Set("_skewedImage", blueprintImage);
            var title = Ui<TextMeshProUGUI>("Title", rect, new Vector2(0, 130), new Vector2(180, 40));
            var overlay = Ui<Image>("Dark overlay", rect, Vector2.zero, new Vector2(200, 300));
            overlay.color = new Color(0, 0, 0, 0.6f);
            return rect.gameObject.AddComponent<CardVisualUI>().Set("RectTransformComponent", rect).Set("_illustrationImage", illustration)
                .Set("_blueprintVisualImage", blueprintImage).Set("_titleText", title).Set("_darkOverlay", overlay.transform);
        }

        public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            return box;
        }

        public static MeshRenderer Model(GameObject go, Color color)
        {
            var renderer = go.AddComponent<MeshRenderer>();
            // Each call makes a new material named after its object and tinted with the given
            // colour.
            var material = new Material { name = go.name };
            material.color = color;
            renderer.sharedMaterials = new[] { material };
            return renderer;
        }

        public static Sprite Sprite(string name) => new Sprite { name = name };

        /// <summary>
        /// Rises evenly from 0 at time 0 to 1 at time 1.
        /// </summary>
        public static AnimationCurve Linear() => AnimationCurve.Linear(0, 0, 1, 1);

        /// <summary>0 at both ends, 1 in the middle: a hop or a dip.</summary>
        public static AnimationCurve Hop() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

        /// <summary>A button wired as the inspector would: its click calls the target's method.</summary>
        public static Button Button(string name, Transform parent, Vector2 localPosition, UnityEngine.Object target, string method,
            UnityEngine.Object argument = null)
        {
            // Every button is 240 by 60, with an Image added on the same object.
            var button = Ui<Button>(name, parent, localPosition, new Vector2(240, 60));
            button.gameObject.AddComponent<Image>();
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        /// <summary>A feedback step added to a sequence, as the feedbacks inspector would.</summary>
        public static T Feedback<T>(MMFeedbacks feedbacks, string label, float delay, float duration) where T : MMFeedback
        {
            // The step is a component on the sequence's own object. Adding it to the Feedbacks
            // list is what puts it in the sequence; the delay and duration are used as given.
            T feedback = feedbacks.gameObject.AddComponent<T>();
            feedback.Label = label;
            feedback.InitialDelay = delay;
            feedback.Duration = duration;
            feedbacks.Feedbacks.Add(feedback);
            return feedback;
        }

        /// <summary>A feedbacks prefab of one scale bump that takes that long and completes.</summary>
        public static MMFeedbacks Bump(string name, float duration)
        {
            // A new root object per call, with a single scale step that carries the same label as
            // the object's name.
            var feedbacks = Go(name).AddComponent<MMFeedbacks>();
            Feedback<MMFeedbackScale>(feedbacks, name, 0, duration);
            return feedbacks;
        }

        /// <summary>The AudioManager's sound list: one silent placeholder clip per name.</summary>
        public static AudioManager Audio(GameObject go, params string[] names)
        {
            var audio = go.AddComponent<AudioManager>();
            // Sound is a non-public nested type, so it is looked up by reflection and the list is
            // built as a List of that type to match the field's element type.
            Type soundType = typeof(AudioManager).GetNestedType("Sound", System.Reflection.BindingFlags.NonPublic);
            var sounds = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(soundType));
            foreach (string name in names)
            {
                // The true argument allows a non-public constructor.
                object sound = Activator.CreateInstance(soundType, true);
                // Loop is on only for names starting with Soundtrack, so Soundtrack_Menu loops
                // while Click_menu does not.
                sound.Set("Name", name).Set("Clip", new AudioClip { name = name }).Set("Loop", name.StartsWith("Soundtrack"));
                sounds.Add(sound);
            }
            audio.Set("_sounds", sounds);
            return audio;
        }
    }
}
