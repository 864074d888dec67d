using System;
using System.Linq;
using Example;
using Grad.InGame.Elements;
using Grad.InGame.UI;
using Grad.Util;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The game scene played with typed commands, checked on what `show` prints.</summary>
    public class GameTests
    {
        // J7: the player spawns after 1 s, then a big wave of two enemies (tolerance 1.5 > 0 enemies,
        // size floor(2.375)) away from the player, each with a full health bar, and the debug text.
        [Fact]
        public void GameStartSpawnsThePlayerThenABigWave()
        {
            Scene.Load(1);
            Scene.Until(() => Object.FindObjectOfType<PlayerCharacter>() != null, 2, "the player");
            Assert.Empty(Object.FindObjectsOfType<EnemyCharacter>());
            // Until the hand is dealt, its cards wait below the screen.
            Assert.All(Object.FindObjectsOfType<CardPlayerUI>(),
                card => Assert.Equal(-450, card.GetComponentInChildren<CardVisualUI>().RectTransformComponent.anchoredPosition.y));
            Scene.Until(() => Screen().Contains("turn: PlayerTurn"), 6, "the player's turn");
            string screen = Screen();
            EnemyCharacter[] enemies = Object.FindObjectsOfType<EnemyCharacter>();
            Assert.Equal(2, enemies.Length);
            Assert.Equal(3, EngineHost.Log.Count(line => line == "[sound] Spawn"));
            Vector2Int player = PlayerManager.PlayerMapPosition;
            foreach (EnemyCharacter enemy in enemies)
            {
                Vector2Int at = enemy.CurrentMapTile.MapPosition;
                Assert.True(Math.Abs(at.x - player.x) + Math.Abs(at.y - player.y) > 1);
                Assert.Contains($"enemy {enemy.EnemyName} at {at}: health {enemy.MaxHealth}/{enemy.MaxHealth}, bar "
                    + new string('#', enemy.MaxHealth), screen);
            }
            Assert.Contains("Debug text: difficulty index: 1 | tolerance: 1.5 | Big wave size: 2.375", screen);
            Assert.Contains("STATE: big wave (2)", screen);
        }

        // J8: four different unlocked cards dealt, the free tiles within two steps lit, a click on a lit
        // tile walks there step by step with the cards dark, then active again.
        [Fact]
        public void PlayerTurnDealsAHandLightsReachableTilesAndWalks()
        {
            PlayerCharacter player = PlayerTurn(4);
            string screen = Screen();
            string[] hand = Enumerable.Range(1, 4).Select(i => screen.Split('\n').Single(l => l.StartsWith($"Card {i}: "))).ToArray();
            Assert.All(hand, card => Assert.EndsWith("(active)", card));
            string[] names = hand.Select(card => card.Split(": ")[1].Split(" (")[0]).ToArray();
            Assert.Equal(4, names.Distinct().Count());
            Assert.All(names, name => Assert.Contains(Assets.PlayerCards, card => card.Name == name && card.IsUnlockedByDefault));
            Vector2Int p = player.CurrentMapTile.MapPosition;
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 6; y++)
                {
                    int steps = Math.Abs(x - p.x) + Math.Abs(y - p.y);
                    bool free = MapManager.Instance.GetMapTile(new Vector2Int(x, y)).IsWalkable;
                    Assert.Equal(steps is > 0 and <= 2 && free, Cell(x, y) == '+');
                }

            Scene.Do("click Tile 2,2");
            Assert.Equal(4, Screen().Split('\n').Count(l => l.EndsWith("(dark)")));
            Scene.Until(() => Screen().Split('\n').Count(l => l.EndsWith("(active)")) == 4, 2, "the walk's end");
            Assert.Equal('P', Cell(2, 2));
            Assert.Equal(new Vector2Int(2, 2), player.CurrentMapTile.MapPosition);
            Assert.Equal(2, EngineHost.Log.Count(line => line == "[sound] Step"));
        }

        // J9: a card dropped below the line returns to its place with the return sound; dragged above
        // the line it is played and the hand hides.
        [Fact]
        public void DraggedCardPlaysAboveTheLineElseReturns()
        {
            PlayerTurn(4, "Dash");
            RectTransform visual = Commands.Find("Card 1").GetComponent<CardPlayerUI>().GetComponentInChildren<CardVisualUI>().RectTransformComponent;
            Scene.Do("drag Card 1 0 -50");
            Assert.True(Scene.Printed("[sound] Card_return"));
            // Pressed again while it goes back, it follows the pointer, held 250 above it, scaled 1.35.
            Scene.Do("press Card 1");
            InputFeed.MoveMouse(Input.mousePosition + Vector3.down * 50);
            Scene.Run(0.15f);
            Assert.True(Vector3.Distance(Input.mousePosition + Vector3.up * 250, visual.position) < 2, "the card off the pointer");
            Assert.Equal(1.35f, visual.localScale.x, 2);
            Scene.Do("release");
            Scene.Until(() => visual.anchoredPosition.magnitude < 1 && visual.localScale.x < 1.01f, 2, "the card back in place");
            Assert.False(Scene.Printed("[sound] Card_play"));
            Assert.Contains("Card 1: Dash (active)", Screen());

            Scene.Do("drag Card 1 0 300");
            Assert.True(Scene.Printed("[sound] Card_play"));
            Scene.Until(() => Screen().Split('\n').Count(l => l.EndsWith("(hidden)")) == 4, 2, "the hand hidden");
        }

        // J10: a Direction card lights the four directions; hovering Left marks that line, two clicks
        // confirm, the player turns left and the slash hurts the enemy two tiles away.
        [Fact]
        public void DirectionCardHitsTheChosenDirection()
        {
            PlayerCharacter player = PlayerTurn(3, "Slash");
            EnemyCharacter slime = EnemyAt(1, 0);
            Scene.Do("drag Card 1 0 300");
            Scene.Do("hover Left");
            Assert.Equal('x', Cell(2, 0));
            Assert.Equal('+', Cell(4, 0));
            Assert.Equal('+', Cell(3, 1));
            Scene.Do("click Left");
            Scene.Run(0.5f);
            Assert.Equal(2, slime.CurrentHealth);
            Scene.Do("click Left");
            Scene.Until(() => slime.CurrentHealth == 1, 3, "the slash");
            Assert.Equal(90, player.transform.eulerAngles.y, 1);
            Assert.True(Scene.Printed("[sound] Attack_slash"));
            Assert.Contains("enemy Slime at (1, 0): health 1/2, bar #\n", Screen().Replace("\r", ""));
        }

        // J11: an Area card lights the ring around the player; hovering one tile marks the whole ring and
        // a click on it burns the enemy inside, not the one outside.
        [Fact]
        public void AreaCardHitsTheWholeArea()
        {
            PlayerTurn(9, "Flame Ring");
            EnemyCharacter archer = EnemyAt(3, 4), slime = EnemyAt(5, 2);
            Scene.Do("drag Card 1 0 300");
            Assert.Equal('+', Cell(1, 4));
            Scene.Do("hover Tile 1,4");
            Assert.All(new[] { Cell(1, 5), Cell(3, 5), Cell(1, 4), Cell(2, 4) }, c => Assert.Equal('x', c));
            Scene.Do("click Tile 1,4");
            Scene.Until(() => archer.CurrentHealth == 1, 3, "the flames");
            Assert.Equal(2, slime.CurrentHealth);
            Assert.True(Scene.Printed("[sound] Attack_fire"));
        }

        // J12: a Pattern card's plus follows the pointer over its area; the click on a tile strikes the
        // plus around it.
        [Fact]
        public void PatternCardStrikesAroundTheChosenTile()
        {
            PlayerTurn(4, "Meteor");
            EnemyCharacter slime = EnemyAt(3, 2), archer = EnemyAt(1, 4);
            Scene.Do("drag Card 1 0 300");
            Scene.Do("hover Tile 2,2");
            Assert.All(new[] { Cell(1, 2), Cell(2, 1), Cell(2, 3) }, c => Assert.Equal('x', c));
            Scene.Do("hover Tile 3,1");
            Assert.All(new[] { Cell(4, 1), Cell(3, 0), Cell(2, 1) }, c => Assert.Equal('x', c));
            Assert.All(new[] { Cell(1, 2), Cell(2, 3) }, c => Assert.Equal('+', c));
            Scene.Do("click Tile 3,1");
            Scene.Until(() => slime.CurrentHealth == 1, 3, "the meteor");
            Assert.Equal(2, archer.CurrentHealth);
            Assert.True(Scene.Printed("[sound] Attack_meteor"));
        }

        // J14: a Move card lights its tiles; the chosen one is where the player goes, then the enemies play.
        [Fact]
        public void MoveCardMovesThePlayerToTheChosenTile()
        {
            PlayerCharacter player = PlayerTurn(1, "Dash");
            Scene.Do("drag Card 1 0 300");
            Assert.Equal('+', Cell(3, 0));
            Scene.Do("click Tile 3,0");
            Scene.Until(() => player.CurrentMapTile.MapPosition == new Vector2Int(3, 0) && Scene.Printed("[sound] Step"), 2, "the dash");
            Assert.Equal('P', Cell(3, 0));
            Scene.Until(() => Screen().Contains("turn: EnemyTurn"), 2, "the enemies' turn");
        }

        // J18: G plays the player's hurt animation; J empties one health pip, K refills them, L empties
        // every pip, M shows them full again; R goes back to the menu.
        [Fact]
        public void DebugKeysAndBackToMenu()
        {
            PlayerCharacter player = PlayerTurn(1);
            Scene.Do("key G");
            Scene.Until(() => player.ModelRoot.transform.localScale.x > 1.01f, 1, "the hurt bump");
            Assert.Equal(player.MaxHealth, player.CurrentHealth);
            foreach (var (key, bar) in new[] { ("J", "##-"), ("K", "###"), ("L", "---"), ("M", "###") })
            {
                Scene.Do("key " + key);
                Scene.Until(() => Screen().Contains("health bar: " + bar), 1, "health bar " + bar + " after " + key);
            }
            Scene.Do("key R");
            Scene.Until(() => Object.FindObjectOfType<PlayerCharacter>() == null && Scene.Printed("[sound] Soundtrack_Menu"), 2, "the menu");
        }

        /// <summary>Loads the game seeded, deals `card` to Card 1 and plays on to the player's turn, hand shown.</summary>
        private static PlayerCharacter PlayerTurn(int seed, string card = null)
        {
            Scene.Load(1);
            UnityEngine.Random.InitState(seed);
            if (card != null)
                Object.FindObjectOfType<CardManager>().Set("_cardOverrideDebug", Assets.PlayerCards.Single(c => c.Name == card));
            Scene.Until(() => Screen().Contains("turn: PlayerTurn"), 8, "the player's turn");
            Scene.Run(0.6f);
            return PlayerManager.Instance.PlayerCharacter;
        }

        private static string Screen() => Commands.Show().Replace("\r", "");

        /// <summary>The board cell that `show` prints for the tile (x, y).</summary>
        private static char Cell(int x, int y) => Screen().Split('\n').First(l => l.StartsWith($"  {y}  ")).Replace(" ", "")[x + 1];

        private static EnemyCharacter EnemyAt(int x, int y) =>
            Object.FindObjectsOfType<EnemyCharacter>().Single(e => e.CurrentMapTile.MapPosition == new Vector2Int(x, y));
    }
}
