/*
 * Drives combat through the real game flow: attack styles hitting a target, a full enemy turn
 * followed by a new wave, damage, death and coin rewards, and the hold-to-show enemy info panel.
 * The first test builds its own board with an audio manager given the game's sounds. The others
 * call StartPlayerTurn, which loads build scene 1 and waits until the player's turn has begun with
 * enemies present and a full hand shown. Sounds are checked by searching EngineHost's log, and UI
 * state by finding objects by name and reading their text, sprites or scale.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Example;
using Grad.InGame;
using Grad.InGame.Attacks;
using Grad.InGame.Elements;
using Grad.InGame.Other;
using Grad.InGame.UI;
using Grad.Models.ScriptableObjects;
using Grad.Models.ScriptableObjects.AttackStyles;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CombatTests
    {
        // J13: every attack style (Area, Delay, Feedback, Projectile, Tile delay, Tile skull) hurts the
        // enemy on its tiles, finishes its task, and spares the caster and characters off its tiles.
        [Fact]
        public void EveryAttackStyleDamagesTheEnemyOnItsTiles()
        {
            PlayerCharacter player = null;
            EnemyCharacter target = null, bystander = null;
            Scene.Load(Scene.Board, map =>
            {
                Build.Audio(new GameObject("AudioManager"), Assets.Sounds);
                player = Object.Instantiate(Assets.Player);
                player.Initialize(new Vector2Int(2, 2));
                // The target gets 20 health so it survives one hit from each style; the second
                // enemy, at (4, 4), lies on no attacked tile.
                target = Object.Instantiate(Assets.Enemies[0]).Set("MaxHealth", 20);
                target.Initialize(new Vector2Int(2, 1));
                bystander = Object.Instantiate(Assets.Enemies[1]);
                bystander.Initialize(new Vector2Int(4, 4));
            });
            Scene.Run(0.1f);
            // Styles are grouped by type, except that tile styles are grouped by their tile-attack
            // prefab's type, so two tile styles with different prefabs count separately; the first
            // of each group is kept, six in all.
            var styles = Assets.PlayerCards.OfType<AttackCard>().Select(card => (AttackStyleBase)card.Get("_attackStyle"))
                .GroupBy(style => style is TileAttackStyle ? style.Get("_tileAttackPrefab").GetType() : style.GetType()).Select(g => g.First()).ToArray();
            Assert.Equal(6, styles.Length);
            // The attacked tiles are the target's (2, 1) and the empty (1, 2); the player on (2,
            // 2) is on neither.
            var tiles = new[] { target.CurrentMapTile, MapManager.Instance.GetMapTile(new Vector2Int(1, 2)) };
            foreach (AttackStyleBase style in styles)
            {
                int health = target.CurrentHealth;
                Task attack = null;
                Scene.Call(() => attack = style.Attack(player, tiles, target.CurrentMapTile));
                // Waits for both completion and damage, then requires exactly one point lost per
                // style.
                Scene.Until(() => attack.IsCompleted && target.CurrentHealth < health, 6, style.name + " damage");
                Assert.Equal(health - 1, target.CurrentHealth);
            }
            // Checked after all six attacks: neither the caster nor the bystander lost health.
            Assert.Equal(player.MaxHealth, player.CurrentHealth);
            Assert.Equal(bystander.MaxHealth, bystander.CurrentHealth);
            Assert.True(Scene.Printed("[sound] EnemyTakeDamage"));

            // A skull whose target is gone before it arrives still ends its attack.
            var skull = styles.Single(style => style is TileAttackStyle && style.Get("_tileAttackPrefab") is TileAttackSkull);
            Task lost = null;
            Scene.Call(() =>
            {
                lost = skull.Attack(player, new[] { bystander.CurrentMapTile });
                Object.Destroy(bystander.gameObject);
            });
            Scene.Until(() => lost.IsCompleted, 6, "skull attack without its target");
        }

        // J15: in the enemy turn an enemy in range attacks, one out of range walks at most its move range,
        // a blocked one is skipped and retried once the way clears, a stuck one cannot stall the phase;
        // then a wave by the difficulty rules and the player's turn again.
        [Fact]
        public void EnemyTurnAttacksWalksRetriesThenNextWave()
        {
            StartPlayerTurn();
            // The game's private enemy list, read so the test can replace the enemies that act
            // with its own.
            var enemies = (List<EnemyCharacter>)GameManager.Instance.Get("_enemies");
            PlayerCharacter player = PlayerManager.Instance.PlayerCharacter;
            // Puts a fresh copy of the first enemy on a tile; the three that are placed but never
            // listed below serve as obstacles.
            EnemyCharacter Place(int x, int y)
            {
                var enemy = Object.Instantiate(Assets.Enemies[0]);
                enemy.Initialize(new Vector2Int(x, y));
                return enemy;
            }
            EnemyCharacter attacker = null, walker = null, blocked = null, stuck = null;
            Scene.Call(() =>
            {
                // Tiles are freed by hand because Unity's Object.Destroy takes effect only later
                // in the frame; otherwise the old enemies' tiles would stay occupied.
                foreach (EnemyCharacter enemy in enemies)
                {
                    enemy.CurrentMapTile.Content = null;
                    Object.Destroy(enemy.gameObject);
                }
                player.CurrentMapTile.Content = null;
                player.Initialize(Vector2Int.zero);
                // The attacker stands next to the player at (0, 0). Blocked sits in the corner (5,
                // 5), whose only neighbours are (4, 5) and the walker's (5, 4), so it can move
                // only after the walker. Stuck sits in the corner (5, 0), boxed in by (4, 0) and
                // (5, 1) for the whole turn.
                attacker = Place(1, 0);
                walker = Place(5, 4);
                blocked = Place(5, 5);
                stuck = Place(5, 0);
                Place(4, 5);
                Place(4, 0);
                Place(5, 1);
                enemies.Clear();
                // Blocked acts first, before the walker has moved, so it must be skipped and
                // retried later in the turn.
                enemies.AddRange(new[] { blocked, attacker, walker, stuck });
            });
            Scene.Run(0.1f);
            // Clearing the log makes the later sound and hand checks count only this turn's
            // output.
            EngineHost.Log.Clear();
            Scene.Call(() =>
            {
                CardManager.Instance.TurnEnd();
                MapManager.Instance.ClearPreviousTiles();
                // The turn-ending steps run in one frame, and the state is the enemy turn right
                // after.
                GameManager.Instance.NextGameState();
            });
            Assert.Equal(GameManager.GameState.EnemyTurn, GameManager.Instance.CurrentGameState);
            Scene.Until(() => GameManager.Instance.CurrentGameState == GameManager.GameState.PlayerTurn, 10, "player turn");

            // The attacker's one hit costs one health and empties the third health point's sprite.
            Assert.Equal(player.MaxHealth - 1, player.CurrentHealth);
            Assert.Equal("Health empty", GameObject.Find("Health point 3").GetComponent<Image>().sprite.name);
            Assert.Equal(new Vector2Int(1, 0), attacker.CurrentMapTile.MapPosition);
            // The walker's Manhattan distance from (5, 4) must equal its move range exactly: it
            // went the full range and no further.
            Vector2Int walked = walker.CurrentMapTile.MapPosition - new Vector2Int(5, 4);
            Assert.Equal(walker.MoveRange, Mathf.Abs(walked.x) + Mathf.Abs(walked.y));
            Assert.NotEqual(new Vector2Int(5, 5), blocked.CurrentMapTile.MapPosition);
            Assert.Equal(new Vector2Int(5, 0), stuck.CurrentMapTile.MapPosition);

            string wave = Text("Debug text");
            Assert.Contains("tolerance: 2", wave);
            // Seven enemies remain (four that acted plus three obstacles), plus one when the debug
            // text reports a small wave.
            Assert.Equal(7 + (wave.Contains("STATE: small wave") ? 1 : 0), Object.FindObjectsOfType<EnemyCharacter>().Length);
            Assert.Contains(" + ", Commands.Show());
            // CardsShown counts the Card_show sounds since the log was cleared, so this waits for
            // a whole new hand.
            Scene.Until(() => CardsShown() == GameScene.HandSize, 2, "hand shown");
        }

        // J16: an enemy hit loses a health point, at zero it dies, frees its tile and drops coins that
        // count up; player hits empty health points and the player's death returns to the menu with the
        // run's coins saved.
        [Fact]
        public void DamageKillsEnemiesForCoinsAndPlayerDeathSavesThem()
        {
            StartPlayerTurn();
            EnemyCharacter enemy = Object.FindObjectsOfType<EnemyCharacter>().First();
            MapTile tile = enemy.CurrentMapTile;
            // Counts the enemy's active health points, searching inactive children too.
            int Points() => enemy.GetComponentsInChildren<EnemyHealthPoint>(true).Count(p => p.gameObject.activeSelf);
            Assert.Equal(2, Points());
            // The damage task is started without waiting, so the point count and sounds checked
            // next must change during the call itself.
            Scene.Call(() => enemy.TakeDamageAsync());
            Assert.Equal(1, Points());
            Assert.True(Scene.Printed("[sound] EnemyTakeDamage"));
            Assert.False(Scene.Printed("[sound] EnemyDie"));

            Scene.Call(() => enemy.TakeDamageAsync());
            Assert.Equal(0, Points());
            Assert.True(Scene.Printed("[sound] EnemyDie"));
            // The tile is freed right after the fatal hit, before the coins appear and before the
            // enemy object is removed.
            Assert.Null(tile.Content);
            Scene.Until(() => Object.FindObjectsOfType<CoinUI>().Length > 0, 2, "coins");
            // Coins appear, then every coin UI is gone and the enemy destroyed; the total in the
            // Coins text must then be between 25 and 81 inclusive.
            Scene.Until(() => enemy == null && Object.FindObjectsOfType<CoinUI>().Length == 0, 5, "coins counted");
            int coins = int.Parse(Text("Coins"));
            Assert.InRange(coins, 25, 81);

            PlayerCharacter player = PlayerManager.Instance.PlayerCharacter;
            var point = GameObject.Find("Health point 3").GetComponent<Image>();
            // The first player hit empties health point 3 within a second, while point 2 stays
            // full.
            Scene.Call(() => player.TakeDamageAsync());
            Scene.Until(() => point.sprite.name == "Health empty", 1, "empty health point");
            Assert.Equal("Health full", GameObject.Find("Health point 2").GetComponent<Image>().sprite.name);
            Scene.Call(() => player.TakeDamageAsync());
            // A hit after the fatal one in the same frame changes nothing: the coins are saved once.
            Scene.Call(() =>
            {
                player.TakeDamageAsync();
                player.TakeDamageAsync();
            });
            Scene.Until(() => Object.FindObjectOfType<MenuManager>() != null, 2, "menu");
            // The saved coins must equal the total counted on screen.
            Assert.Equal(coins, PlayerPrefs.GetInt("CoinsAmount"));
        }

        // J17: holding on an enemy's tile past the show delay scales the info panel up with the enemy's
        // name, move range, health and card; a quick release cancels it, a release after it showed keeps
        // it, leaving the tile hides it.
        [Fact]
        public void HoldingOnAnEnemyShowsItsInfoPanel()
        {
            StartPlayerTurn();
            EnemyCharacter enemy = Object.FindObjectsOfType<EnemyCharacter>().First();
            // One hit first makes current health differ from max, so the full-point count and the
            // total count check different things.
            Scene.Call(() => enemy.TakeDamageAsync());
            // Tile objects are named "Tile x,y", which the press and hover commands use.
            string tile = "Tile " + enemy.CurrentMapTile.MapPosition.x + "," + enemy.CurrentMapTile.MapPosition.y;
            Transform panel = Object.FindObjectOfType<EnemyInfoUI>().transform;
            // Counts the active images under the named part of the panel, or, when a sprite name
            // is given, only those showing it.
            int Shown(string root, string sprite = null) => panel.Find(root).GetComponentsInChildren<Image>()
                .Count(i => i.gameObject.activeSelf && (sprite == null || i.sprite.name == sprite));

            // A press released at once, followed by 0.8 of waiting, must leave the panel at scale
            // 0.
            Scene.Do("press " + tile);
            Scene.Do("release");
            Scene.Run(0.8f);
            Assert.Equal(0, panel.localScale.x, 2);

            // Held for a wait of 0.8, past the show delay, the panel scales up to about 1.
            Scene.Do("press " + tile);
            Scene.Do("wait 0.8");
            Scene.Until(() => panel.localScale.x > 0.99f, 1, "panel shown");
            Assert.Equal(enemy.EnemyName, Text("Enemy name"));
            Assert.Equal(enemy.MoveRange, Shown("Move range"));
            Assert.Equal(enemy.MaxHealth, Shown("Health"));
            Assert.Equal(enemy.CurrentHealth, Shown("Health", "Health full"));
            Assert.Equal(enemy.AttackCard.Name, panel.GetComponentInChildren<CardVisualUI>().Card.Name);
            // Releasing after the panel has shown leaves it at full scale 0.4 later.
            Scene.Do("release");
            Scene.Run(0.4f);
            Assert.Equal(1, panel.localScale.x, 2);

            // Hovers a tile in row 5, in column 0, or column 1 when the enemy is in column 0, so
            // the hovered tile is never the enemy's.
            Scene.Do("hover Tile " + (enemy.CurrentMapTile.MapPosition.x == 0 ? 1 : 0) + ",5");
            Scene.Until(() => panel.localScale.x < 0.01f, 1, "panel hidden");
        }

        private static void StartPlayerTurn()
        {
            // Loads build scene 1 and waits up to 8 for the player's turn with enemies placed,
            // then up to 2 for the full hand.
            Scene.Load(1);
            Scene.Until(() => GameManager.Instance.CurrentGameState == GameManager.GameState.PlayerTurn
                && Object.FindObjectsOfType<EnemyCharacter>().Length > 0, 8, "player turn");
            Scene.Until(() => CardsShown() == GameScene.HandSize, 2, "hand shown");
        }

        /// <summary>
        /// Counts every Card_show line in the log, so after a clear it counts only the cards shown
        /// since.
        /// </summary>
        private static int CardsShown() => EngineHost.Log.Count(line => line == "[sound] Card_show");

        /// <summary>
        /// Reads the text of the TMP_Text on the active object with this name; GameObject.Find
        /// looks only at active objects.
        /// </summary>
        private static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;
    }
}
