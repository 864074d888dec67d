using System.Linq;
using Example;
using Grad.InGame;
using Grad.InGame.Other;
using Grad.Models.ScriptableObjects;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;
using Grad.Util.Enums;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BoardTests
    {
        private static MapManager LoadBoard(Vector2Int? player, params Vector2Int[] enemies)
        {
            MapManager board = null;
            Scene.Load(Scene.Board, map =>
            {
                board = map;
                if (player is Vector2Int p)
                    Object.Instantiate(Assets.Player).Initialize(p);
                foreach (Vector2Int e in enemies)
                    Object.Instantiate(Assets.Enemies[0]).Initialize(e);
            });
            return board;
        }

        private static Vector2Int V(int x, int y) => new Vector2Int(x, y);

        /// <summary>Pathfinding: the path leaves out the start, steps tile by tile around occupied tiles
        /// to the target, and a walled-off target gives null.</summary>
        [Fact]
        public void PathGoesAroundOccupiedTilesAndUnreachableIsNull()
        {
            MapManager map = LoadBoard(null, V(1, 0), V(1, 1), V(4, 5), V(5, 4));

            MapTile[] path = PathfindingHelper.GetPath(map.GetMapTile(V(0, 0)), V(3, 0));

            Assert.Equal(7, path.Length);
            Assert.Equal(V(3, 0), path[^1].MapPosition);
            Vector2Int previous = V(0, 0);
            foreach (MapTile tile in path)
            {
                Assert.True(tile.IsWalkable);
                Assert.Equal(1, Mathf.Abs(tile.MapPosition.x - previous.x) + Mathf.Abs(tile.MapPosition.y - previous.y));
                previous = tile.MapPosition;
            }
            Assert.Null(PathfindingHelper.GetPath(map.GetMapTile(V(0, 0)), V(5, 5)));
        }

        /// <summary>Move range (J8): tiles within range by path length; an occupied tile and a tile of the
        /// diamond whose way round is too long are dropped; the player's own tile is offered.</summary>
        [Fact]
        public void MoveRangeCountsPathLengthAndOffersPlayerTile()
        {
            MapManager map = LoadBoard(V(0, 0), V(1, 0));

            MapTile[] tiles = map.GetTilesFromRangeForMove(V(0, 0), 2);

            Assert.Equal(new[] { V(0, 0), V(0, 1), V(0, 2), V(1, 1) },
                tiles.Select(t => t.MapPosition).OrderBy(p => p.x).ThenBy(p => p.y));
        }

        /// <summary>J19: the editor grids become offsets (Direction reads the 5x5 window right of the
        /// centre, Area and Pattern centre their grids, row 0 on top), and a Direction blueprint turns
        /// into the four groups in BlueprintDirection order Right, Up, Left, Down.</summary>
        [Fact]
        public void BlueprintEditingAndRotationGroups()
        {
            Blueprint direction = Assets.Draw(BlueprintType.Direction, new[] { V(5, 4), V(6, 3), V(0, 0) });
            Assert.Equal(new[] { V(2, 1), V(1, 0) }, direction.Positions);
            Vector2Int[][] groups = direction.GetDirectionMapPositionGroups();
            Assert.Equal(new[] { V(2, 1), V(1, 0) }, groups[(int)BlueprintDirection.Right]);
            Assert.Equal(new[] { V(-1, 2), V(0, 1) }, groups[(int)BlueprintDirection.Up]);
            Assert.Equal(new[] { V(-2, -1), V(-1, 0) }, groups[(int)BlueprintDirection.Left]);
            Assert.Equal(new[] { V(1, -2), V(0, -1) }, groups[(int)BlueprintDirection.Down]);

            Blueprint area = Assets.Draw(BlueprintType.Area, new[] { V(0, 8), V(4, 3), V(6, 4) });
            Assert.Equal(new[] { V(-4, -4), V(0, 1), V(2, 0) }, area.Positions);
            // A copy, as the engine loads or clones the asset, keeps its grid's size.
            Blueprint copy = Object.Instantiate(area);
            copy.OnGuiChanged();
            Assert.Equal(area.Positions, copy.Positions);

            Blueprint pattern = Assets.Draw(BlueprintType.Pattern, new[] { V(4, 1) }, V(1, 0), V(2, 1));
            Assert.Equal(new[] { V(0, 3) }, pattern.Positions);
            Assert.Equal(new[] { V(0, 1), V(1, 0) }, pattern.Pattern);
        }

        /// <summary>Enemy AI (J15): a Direction card reports the direction the player lies in; a
        /// non-direction card matches its raw offsets only, with no direction.</summary>
        [Fact]
        public void CanAttackAIPicksTheDirection()
        {
            LoadBoard(V(2, 2));
            var line = Assets.Card<AttackCard>("Line", Assets.Line(2), null);
            BlueprintDirection? direction;
            foreach (var (from, expected) in new[] { (V(0, 2), BlueprintDirection.Right), (V(2, 0), BlueprintDirection.Up),
                (V(4, 2), BlueprintDirection.Left), (V(2, 4), BlueprintDirection.Down) })
            {
                Assert.True(line.CanAttackAI(from, out direction));
                Assert.Equal(expected, direction);
            }
            Assert.False(line.CanAttackAI(V(0, 0), out direction));
            Assert.Null(direction);

            var poke = Assets.Card<AttackCard>("Poke", Assets.Draw(BlueprintType.Area, new[] { V(5, 4) }), null);
            Assert.True(poke.CanAttackAI(V(1, 2), out direction));
            Assert.Null(direction);
            Assert.False(poke.CanAttackAI(V(3, 2), out direction));
        }
    }
}
