using System.Linq;
using Example;
using Grad.InGame;
using Grad.InGame.Attacks;
using Grad.InGame.Elements;
using Grad.InGame.UI;
using Grad.Models.ScriptableObjects.AttackStyles;
using Grad.Util;
using Grad.Util.Enums;
using UnityEngine;
using Xunit;
using static Grad.Util.Helpers.Static;

namespace Tests
{
    public class InputTests
    {
        /// <summary>Tile choice (J8): a tile set for action lights up, takes the choose colour under the
        /// pointer, goes back on exit, and reports itself when released on.</summary>
        [Fact]
        public void TileSetForActionHoversAndReportsRelease()
        {
            MapTile tile = null;
            Scene.Load(Scene.Board, map =>
            {
                tile = map.MapTiles[1, 1];
                // MapTile hides the enemy panel on every exit, so the board needs a UIManager.
                var info = Build.Go("Enemy info");
                info.SetActive(false);
                Build.Go("UIManager").AddComponent<UIManager>().Set("_rootCanvas", info.AddComponent<Canvas>())
                    .Set("_coinsImage", info.AddComponent<CoinUIImage>()).Set("_cardEnemyPreviewUI", info.AddComponent<EnemyInfoUI>());
            });
            MapTile chosen = null;
            Scene.Run(0.05f);
            Scene.Call(() => tile.SetForAction(t => chosen = t));
            Color32 Shown() => tile.MeshRendererComponent.materials[0].color;

            Assert.Equal(Colors.TILE_HIGHLIGHT, Shown());
            Scene.Do("hover Tile 1,1");
            Assert.Equal(Colors.TILE_CHOOSE, Shown());
            Scene.Do("hover Tile 3,3");
            Assert.Equal(Colors.TILE_HIGHLIGHT, Shown());
            Assert.Null(chosen);
            Scene.Do("press Tile 1,1");
            Scene.Do("release");
            Assert.Same(tile, chosen);
        }

        /// <summary>Direction input (J10): a release only arms the hovered direction, moving to another
        /// direction disarms it, and the second release over the same one gives its tiles.</summary>
        [Fact]
        public void DirectionResolvesOnSecondReleaseOverSameDirection()
        {
            Scene.Load(Scene.Board, map =>
            {
                Object.Instantiate(Assets.Player).Initialize(new Vector2Int(2, 2));
                GameScene.DirectionInput();
            });
            Scene.Run(0.05f);
            MapTile[] tiles = null;
            BlueprintDirection? direction = null;
            Scene.Call(async () =>
                (tiles, direction) = await MapManager.Instance.GetTileDirectionInputAsync(Assets.Line(2), new Vector2Int(2, 2)));
            // The first direction hovered lights its tiles, Up as well.
            Scene.Do("hover Up");
            Assert.Equal(Colors.TILE_ATTACK, (Color32)MapManager.Instance.GetMapTile(new Vector2Int(2, 4)).MeshRendererComponent.materials[0].color);

            Scene.Do("click Right");
            Scene.Do("click Up");
            Assert.Null(tiles);
            Scene.Do("click Up");
            Scene.Until(() => tiles != null, 2, "direction chosen");

            Assert.Equal(BlueprintDirection.Up, direction);
            Assert.Equal(new[] { new Vector2Int(2, 3), new Vector2Int(2, 4) }, tiles.Select(t => t.MapPosition));
        }

        /// <summary>Projectile (J13): it hurts the listed character it flies through, not its caster.</summary>
        [Fact]
        public void ProjectileHurtsListedTargetsNotCaster()
        {
            PlayerCharacter player = null;
            EnemyCharacter enemy = null;
            Scene.Load(Scene.Board, map =>
            {
                Build.Audio(Build.Go("AudioManager"), Assets.Sounds);
                player = Object.Instantiate(Assets.Player);
                player.Initialize(new Vector2Int(1, 4));
                enemy = Object.Instantiate(Assets.Enemies[0]);
                enemy.Initialize(new Vector2Int(4, 4));
            });
            var style = (ProjectileAttackStyle)Assets.PlayerCards.First(c => c.Name == "Ice Shot").Get("_attackStyle");
            var prefab = (AttackProjectile)style.Get("_projectilePrefab");
            Scene.Run(0.05f);
            // Fired Right: the caster turns to yaw 270 first, as the attack does.
            Scene.Call(() => _ = player.RotateToAnimAsync(BlueprintDirection.Right));
            Scene.Until(() => player.transform.rotation == Quaternion.Euler(0, 270, 0), 3, "caster turned");

            Scene.Call(() => Object.Instantiate(prefab, player.transform.position, player.transform.rotation)
                .Initialize(player, new CharacterBase[] { enemy }));
            Scene.Until(() => enemy.CurrentHealth == enemy.MaxHealth - 1, 3, "enemy hit");
            Scene.Run(0.3f);

            Assert.Equal(enemy.MaxHealth - 1, enemy.CurrentHealth);
            Assert.Equal(player.MaxHealth, player.CurrentHealth);
        }

        /// <summary>J20: the card's BlueprintVisualRoot skews its SkewedImage into a sheared quad.</summary>
        [Fact]
        public void BlueprintVisualRootShearsTheImage()
        {
            SkewedImage image = null;
            Scene.Load(Scene.Board, map =>
            {
                var canvas = Build.Ui<Canvas>("Canvas", null, new Vector2(960, 540), new Vector2(1920, 1080));
                image = (SkewedImage)Build.CardVisual(canvas.transform, Vector2.zero).Get("_blueprintVisualImage");
            });
            Scene.Run(0.1f);

            Assert.Equal(new[] { new Vector3(-80, -40), new Vector3(-40, 40), new Vector3(80, 40), new Vector3(40, -40) },
                image.BuiltMesh.Positions);
            Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, image.BuiltMesh.Indices);
        }
    }
}
