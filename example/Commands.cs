// The typed commands: they move the pointer and press keys while the frames keep running.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Grad.InGame;
using Grad.InGame.Elements;
using Grad.InGame.Menu;
using Grad.InGame.Other;
using Grad.InGame.UI;
using Grad.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Grad.Util.Helpers.Static;

namespace Example
{
    /// <summary>
    /// Turns one typed line into simulated pointer or key input and advances the engine after each
    /// step, so the game reacts before the next input. Execute takes the first word as the command
    /// and the rest as its argument. Hover, press, release and click build on one another, each
    /// feeding InputFeed and then running EngineHost for StepSeconds. Drag moves the pointer in
    /// small steps between a press and a release, and show prints Show's text report of the scene.
    /// Targets are found among active objects by path and turned into screen points.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Engine time run after each single input, so the game has processed one input before the
        /// next one arrives.
        /// </summary>
        private const float StepSeconds = 0.1f;

        public static void Execute(string line)
        {
            // Splitting with a count of 2 keeps spaces inside the argument, so "click Card 1"
            // targets the object named "Card 1".
            string[] words = line.Trim().Split(' ', 2);
            // An empty line gives an empty command word, which falls through to the
            // unknown-command exception.
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "hover":
                    InputFeed.MoveMouse(ScreenPoint(Find(rest)));
                    EngineHost.Run(StepSeconds);
                    break;
                case "press":
                    // Press reuses hover, so the pointer moves and the frames run before the
                    // button goes down.
                    Execute("hover " + rest);
                    InputFeed.MouseDown();
                    EngineHost.Run(StepSeconds);
                    break;
                case "release":
                    InputFeed.MouseUp();
                    EngineHost.Run(StepSeconds);
                    break;
                case "click":
                    // Click runs StepSeconds three times in all: after the hover, after the press
                    // and after the release.
                    Execute("press " + rest);
                    Execute("release");
                    break;
                case "drag":
                    Drag(rest);
                    break;
                case "key":
                    // Key names match KeyCode without regard to case, so "key space" and "key
                    // Space" are the same.
                    InputFeed.PressKey(Enum.Parse<KeyCode>(rest, true));
                    EngineHost.Run(StepSeconds);
                    break;
                case "wait":
                    // The invariant culture always reads the decimal point as a dot, whatever the
                    // machine's locale.
                    EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        /// <summary>
        /// The last two words are the offset and everything before them is the name, so "drag Card
        /// 1 0 300" presses Card 1 and then moves 0 by 300 pixels.
        /// </summary>
        private static void Drag(string args)
        {
            string[] parts = args.Split(' ');
            if (parts.Length < 3)
                throw new ArgumentException("drag NAME DX DY");
            string name = string.Join(" ", parts.Take(parts.Length - 2));
            float dx = float.Parse(parts[^2], CultureInfo.InvariantCulture);
            float dy = float.Parse(parts[^1], CultureInfo.InvariantCulture);
            Execute("press " + name);
            // The start is read back after the press, so the offset is measured from the target's
            // screen point.
            Vector2 start = Input.mousePosition;
            const int steps = 10;
            // Ten moves of 0.03 each end exactly at start plus the offset; for an offset of 300
            // the pointer rises 30 pixels per step.
            for (int i = 1; i <= steps; i++)
            {
                InputFeed.MoveMouse(start + new Vector2(dx, dy) * i / steps);
                EngineHost.Run(0.03f);
            }
            // The final position is held for a further 0.2 before the release.
            EngineHost.Run(0.2f);
            Execute("release");
        }

        /// <summary>An active object by name, or by a path ending "Parent/Child".</summary>
        public static GameObject Find(string name)
        {
            // Searches only active objects and takes the first match. A name matches the whole
            // path, or its end after a slash, so "Card 1" and "Cards/Card 1" both match while
            // "xCard 1" does not.
            Transform found = UnityEngine.Object.FindObjectsOfType<Transform>()
                .FirstOrDefault(t => Path(t) == name || Path(t).EndsWith("/" + name));
            if (found == null)
                throw new ArgumentException("no active object named " + name);
            return found.gameObject;
        }

        /// <summary>The object's path; a card of the menu's card list goes by its card's name.</summary>
        private static string Path(Transform t)
        {
            // A menu card whose visual holds a card goes by that card's Name. The recursion joins
            // all ancestors, giving paths such as "Canvas/Cards/Card 1".
            string name = t.TryGetComponent(out CardMenuUI card) && ((CardVisualUI)card.Get("_cardVisualUI")).Card != null ? card.Name : t.name;
            return t.parent == null ? name : Path(t.parent) + "/" + name;
        }

        private static Vector2 ScreenPoint(GameObject target)
        {
            // UI objects use their transform position as the screen point, while world objects are
            // projected through the main camera.
            if (target.transform is RectTransform rect)
                return rect.position;
            return Camera.main.WorldToScreenPoint(target.transform.position);
        }

        /// <summary>What a screen would show: the board, health and health bars, whose turn it is, the hand and the active texts.</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            MapManager map = UnityEngine.Object.FindObjectOfType<MapManager>();
            CharacterBase[] characters = UnityEngine.Object.FindObjectsOfType<CharacterBase>();
            if (map != null)
            {
                text.AppendLine("board (P player, E enemy, w menu walker, o chosen, + lit, x attack):");
                // Rows are printed from the highest y down, so y grows upward on the page and each
                // row starts with its index.
                for (int y = map.MapHeight - 1; y >= 0; y--)
                {
                    text.Append($"  {y} ");
                    for (int x = 0; x < map.MapWidth; x++)
                        text.Append(' ').Append(Cell(map.MapTiles[x, y], characters));
                    text.AppendLine();
                }
            }
            // Only characters standing on a tile are listed, and menu characters are left out.
            foreach (CharacterBase c in characters.Where(c => c.CurrentMapTile != null && !(c is MenuCharacter)))
            {
                string who = c is EnemyCharacter e ? "enemy " + e.EnemyName : "player";
                // The enemy bar prints one # per EnemyHealthPoint under the enemy, so an enemy
                // with two points prints "##".
                string bar = c is EnemyCharacter ? ", bar " + new string('#', c.GetComponentsInChildren<EnemyHealthPoint>().Length) : "";
                text.AppendLine($"{who} at {c.CurrentMapTile.MapPosition}: health {c.CurrentHealth}/{c.MaxHealth}{bar}");
            }
            foreach (PlayerHealthBar bar in UnityEngine.Object.FindObjectsOfType<PlayerHealthBar>())
                text.AppendLine("health bar: " + string.Concat(bar.GetComponentsInChildren<PlayerHealthPoint>()
                    .Select(p => p.GetComponent<Image>().sprite == (Sprite)p.Get("_healthEmptySprite") ? '-' : '#')));
            GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
            if (game != null)
                text.AppendLine("turn: " + (UnityEngine.Object.FindObjectOfType<PlayerCharacter>() == null ? "-" : game.CurrentGameState.ToString()));
            foreach (CardPlayerUI card in UnityEngine.Object.FindObjectsOfType<CardPlayerUI>())
            {
                var visual = card.GetComponentInChildren<CardVisualUI>();
                bool dark = Dark(visual);
                // A hand card counts as hidden when it sits below -225 or is fully transparent.
                // Hidden takes precedence over dark, and an empty slot prints "-".
                bool hidden = visual.RectTransformComponent.anchoredPosition.y < -225 || ((CanvasGroup)card.Get("_canvasGroupComponent")).alpha == 0;
                text.AppendLine($"{card.name}: " + (visual.Card == null ? "-" : $"{visual.Card.Name} ({(hidden ? "hidden" : dark ? "dark" : "active")})"));
            }
            // Ordered by sibling index, so the list follows the cards' order in the hierarchy.
            foreach (CardMenuUI card in UnityEngine.Object.FindObjectsOfType<CardMenuUI>().OrderBy(c => c.transform.GetSiblingIndex()))
            {
                bool dark = Dark(card.GetComponentInChildren<CardVisualUI>());
                text.AppendLine($"card {card.Name}: {(card.IsUnlocked ? "owned" : "locked")}{(dark ? ", dark" : "")}"
                    + (((GameObject)card.Get("_buyButton")).activeSelf ? ", Buy" : ""));
            }
            foreach (TMP_Text label in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            {
                // Only non-empty texts not scaled to zero on x are listed. Tile debug texts and
                // texts inside cards are skipped, since cards are already reported above.
                if (!string.IsNullOrEmpty(label.text) && label.transform.lossyScale.x != 0 && label.GetComponentInParent<MapTile>() == null
                    && label.GetComponentInParent<CardMenuUI>() == null && label.GetComponentInParent<CardPlayerUI>() == null)
                    text.AppendLine($"{Path(label.transform)}: {label.text.Replace("\n", " | ")}");
            }
            return text.ToString();
        }

        private static bool Dark(CardVisualUI visual) => ((RectTransform)visual.Get("_darkOverlay")).gameObject.activeSelf;

        private static char Cell(MapTile tile, CharacterBase[] characters)
        {
            foreach (CharacterBase c in characters)
            {
                // A character occupies a tile when it is within 0.5 of the tile's centre in both x
                // and z, whatever its height; a character mark takes precedence over the tile's
                // colour.
                Vector3 p = c.transform.position, t = tile.transform.position;
                if (Mathf.Abs(p.x - t.x) < 0.5f && Mathf.Abs(p.z - t.z) < 0.5f)
                    return c is PlayerCharacter ? 'P' : c is EnemyCharacter ? 'E' : 'w';
            }
            // The colour of the first material decides the mark, checked against the choose,
            // highlight and attack colours in that order.
            Color32 color = tile.MeshRendererComponent.materials[0].color;
            if (color == Colors.TILE_CHOOSE) return 'o';
            if (color == Colors.TILE_HIGHLIGHT) return '+';
            if (color == Colors.TILE_ATTACK) return 'x';
            return '.';
        }
    }
}
