/*
 * Holds the grid of map tiles and turns blueprint offsets or movement ranges into the tiles the
 * player may pick. Each input method adds its tiles to _actionSetMapTiles and arms them with
 * click, hover and hover-exit callbacks through SetForAction. It then waits on a
 * TaskCompletionSource, a SemaphoreSlim or DirectionInputManager until a choice is made, and
 * resets the armed tiles through ClearPreviousTiles. Offsets are added to a center position, and
 * positions outside width and height are dropped. The grid itself is built from the children of
 * the map parent by SetMapTilesProperty.
 */
using Grad.InGame;
using Grad.InGame.Elements;
using Grad.InGame.Other;
using Grad.Models.ScriptableObjects;
using Grad.Util.Enums;
using Grad.Util.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.Util
{
    /// <summary>
    /// Entry point for logic of everything related with map.
    /// </summary>
    public class MapManager : ManagerBase<MapManager>
    {
        /// <summary>
        /// Grid width and height in tiles. SetMapTilesProperty maps child i of _mapParent to a
        /// cell, so the child count must not exceed width × height.
        /// </summary>
        [Range(1, 10)]
        [SerializeField]
        private int _mapWidth = 1;
        [Range(1, 10)]
        [SerializeField]
        private int _mapHeight = 1;
        [Range(0, 5)]
        [SerializeField]
        private float _mapTilesOffset = 1f;
        [Space]
        [SerializeField]
        private MapTile _mapTilePrefab;
        [SerializeField]
        private GameObject _mapParent;

        /// <summary>
        /// Indexed [x, y]. Awake clears it and SetMapTilesProperty fills it, so it is never taken
        /// from the inspector.
        /// </summary>
        [SerializeField]
        private MapTile[,] _mapTiles;
        /// <summary>
        /// Tiles currently shown as a hover preview, kept so the next hover or the hover-exit can
        /// clear exactly those tiles.
        /// </summary>
        private MapTile[] _patternHighlightedTiles;

        /// <summary>
        /// Every tile armed since the last ClearPreviousTiles. That method calls CleanupAfterAction
        /// on each entry and empties the list.
        /// </summary>
        private List<MapTile> _actionSetMapTiles = new List<MapTile>();

        /// <summary>
        /// Shared by the single-tile inputs, and each request replaces it. Armed tiles complete
        /// whichever source is current.
        /// </summary>
        private TaskCompletionSource<MapTile> _tileTCS;

        public int MapWidth { get => _mapWidth; set => _mapWidth = value; }
        public int MapHeight { get => _mapHeight; set => _mapHeight = value; }
        public float MapTilesOffset => _mapTilesOffset;

        public MapTile MapTilePrefab => _mapTilePrefab;
        public GameObject MapParent { get => _mapParent; set => _mapParent = value; }
        /// <summary>
        /// Reads go through Static.GetSetterProperty, with SetMapTilesProperty passed as the
        /// builder for _mapTiles.
        /// </summary>
        public MapTile[,] MapTiles => Static.GetSetterProperty(ref _mapTiles, SetMapTilesProperty);

        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first so Instance is set, then the grid is dropped so
            // SetMapTilesProperty builds it from the current children.
            _mapTiles = null;
        }

        /// <summary>
        /// Get the tile in a given position of the map.
        /// </summary>
        /// <param name="mapPosition"></param>
        /// <returns></returns>
        public MapTile GetMapTile(Vector2Int mapPosition)
        {
            // Positions off the grid return null instead of throwing an index exception.
            if (mapPosition.x >= 0 && mapPosition.x < MapWidth && mapPosition.y >= 0 && mapPosition.y < MapHeight)
            {
                return MapTiles[mapPosition.x, mapPosition.y];
            }
            return null;
        }

        /// <summary>
        /// Set the tiles that the player can select for a movement.
        /// </summary>
        /// <param name="centerMapPosition"></param>
        /// <param name="range"></param>
        /// <param name="onTileChoose"></param>
        public void GetPlayerTileMovementInput(Vector2Int centerMapPosition, int range, Action<MapTile> onTileChoose)
        {
            // Nothing is awaited here. The tiles stay armed after a choice until the caller runs
            // ClearPreviousTiles.
            MapTile[] tiles = GetTilesFromRangeForMove(centerMapPosition, range);
            _actionSetMapTiles.AddRange(tiles);
            foreach (MapTile t in tiles)
            {
                t.SetForAction(onTileChoose, null, null);
            }
        }

        /// <summary>
        /// Get the selected tile in the map according to a pattern's area.
        /// </summary>
        /// <param name="blueprint"></param>
        /// <param name="centerMapPosition"></param>
        /// <returns></returns>
        public async Task<MapTile> GetTileInputAsync(Vector2Int centerMapPosition, Blueprint blueprint)
        {
            MapTile[] tiles = GetTilesFromBlueprintArea(blueprint, centerMapPosition);
            return await GetTileInputAsync(tiles);
        }

        /// <summary>
        /// Set a group of tiles to get the one that will be selected.
        /// </summary>
        /// <param name="tiles"></param>
        /// <returns></returns>
        private async Task<MapTile> GetTileInputAsync(MapTile[] tiles)
        {
            _actionSetMapTiles.AddRange(tiles);
            // A new source is created for each request. Every armed tile completes it with itself,
            // because the lambda parameter shadows the loop variable.
            _tileTCS = new TaskCompletionSource<MapTile>();

            foreach (MapTile tile in tiles)
            {
                tile.SetForAction(tile =>
                {
                    _tileTCS.SetResult(tile);
                }, null, null);
            }

            MapTile result = await _tileTCS.Task;
            // Clears the highlight on the offered tiles, then resets every armed tile.
            ClearPreviousTiles(tiles);

            return result;
        }

        /// <summary>
        /// Get the selected direction input from the player according to a pattern.
        /// </summary>
        /// <param name="blueprint"></param>
        /// <param name="centerMapPosition"></param>
        /// <returns></returns>
        public async Task<(MapTile[] selectedTiles, BlueprintDirection direction)> GetTileDirectionInputAsync(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            // Four slots, one per direction. A slot is null when none of that direction's
            // positions lies on the grid, which is why the loop skips null groups.
            MapTile[][] tiles = GetTilesFromBlueprintDirection(blueprint, centerMapPosition);

            foreach (MapTile[] tilesGroup in tiles)
            {
                if (tilesGroup != null)
                {
                    _actionSetMapTiles.AddRange(tilesGroup);
                    foreach (MapTile t in tilesGroup)
                    {
                        // These tiles are only highlighted, not armed with SetForAction.
                        // DirectionInputManager handles the choice among the groups.
                        t.HighlightSetBlueprint();
                    }
                }
            }

            (MapTile[] selectedTiles, BlueprintDirection direction) = await DirectionInputManager.Instance.GetDirectionInput(tiles);

            // Resets every tile added above through CleanupAfterAction.
            ClearPreviousTiles();

            return (selectedTiles, direction);
        }

        /// <summary>
        /// Get the area of tiles from a pattern
        /// where it will be the hit area.
        /// </summary>
        /// <param name="blueprint"></param>
        /// <param name="centerMapPosition"></param>
        /// <returns></returns>
        public async Task<MapTile[]> GetTileAreaInputAsync(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            MapTile[] tiles = GetTilesFromBlueprintArea(blueprint, centerMapPosition);
            _actionSetMapTiles.AddRange(tiles);

            // The semaphore starts at 0 with a maximum of 1, so WaitAsync blocks until a tile
            // click releases it. It is disposed when the method returns.
            using var semaphore = new SemaphoreSlim(0, 1);

            foreach (MapTile tile in tiles)
            {
                tile.SetForAction(tile =>
                {
                    semaphore.Release();
                },
                mapPosition =>
                {
                    // Hovering any tile highlights the whole area, not only the hovered tile.
                    foreach (MapTile tile in tiles)
                    {
                        tile.Highlight();
                    }
                    _patternHighlightedTiles = tiles;
                },
                () =>
                {
                    if (_patternHighlightedTiles != null)
                    {
                        foreach (MapTile tile in _patternHighlightedTiles)
                        {
                            tile.HighlightClear();
                        }
                        _patternHighlightedTiles = null;
                    }
                });
            }

            // The clicked tile is not kept. The caller receives the whole area.
            await semaphore.WaitAsync();
            ClearPreviousTiles();
            return tiles;
        }

        /// <summary>
        /// Get the pattern as a group of tiles when the target
        /// is a characcter and get the position of the chosen target.
        /// </summary>
        /// <param name="blueprint"></param>
        /// <param name="centerMapPosition"></param>
        /// <returns></returns>
        public async Task<(MapTile[] selectedPositions, MapTile targetTile)> GetTilePatternInput(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            MapTile[] tilesFromArea = GetTilesFromBlueprintArea(blueprint, centerMapPosition);
            _actionSetMapTiles.AddRange(tilesFromArea);

            // Click selects the target, hover previews the blueprint pattern around the hovered
            // tile, and hover-exit does nothing.
            _tileTCS = new TaskCompletionSource<MapTile>();

            foreach (MapTile tile in tilesFromArea)
            {
                tile.SetForAction(tile =>
                {
                    _tileTCS.SetResult(tile);
                },
                mapPosition =>
                {
                    // Clear previous highlighted tiles cause it enter for every turn
                    if (_patternHighlightedTiles != null)
                    {
                        foreach (MapTile tile in _patternHighlightedTiles)
                        {
                            tile.HighlightClear();
                        }
                        _patternHighlightedTiles = null;
                    }

                    // The pattern is re-centred on the hovered position. If none of its offsets
                    // lands on the grid, GetTiles returns null.
                    MapTile[] tiles = GetTiles(blueprint.Pattern, (Vector2Int)mapPosition);
                    _patternHighlightedTiles = tiles;
                    foreach (MapTile tile in tiles)
                    {
                        tile.Highlight();
                    }
                },
                () => { });
            }

            MapTile result = await _tileTCS.Task;
            // The pattern is recomputed around the chosen tile, so it matches the last preview
            // shown for that tile.
            MapTile[] resultTiles = GetTilesFromBlueprintPattern(blueprint, (Vector2Int)result);
            // Clears the last preview, then resets every armed area tile.
            ClearPreviousTiles(_patternHighlightedTiles);
            return (resultTiles, result);
        }

        /// <summary>
        /// Get the characters that will be inside
        /// the affected pattern area (a group of tiles).
        /// </summary>
        /// <param name="blueprint"></param>
        /// <param name="targetMapPosition"></param>
        /// <returns></returns>
        public List<CharacterBase> GetCharactersForAttack(Blueprint blueprint, Vector2Int targetMapPosition)
        {
            // Example: pattern offsets (0,0) and (1,0) at target (2,3) check tiles (2,3) and
            // (3,3). Each tile holding a character adds it once.
            MapTile[] tiles = GetTilesFromBlueprintPattern(blueprint, targetMapPosition);
            List<CharacterBase> characters = new List<CharacterBase>();

            foreach (MapTile tile in tiles)
            {
                if (tile.TryGetCharacter(out CharacterBase character))
                {
                    characters.Add(character);
                }
            }

            return characters;
        }

        private MapTile[][] GetTilesFromBlueprintDirection(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            Vector2Int[][] blueprintGroups = blueprint.GetDirectionMapPositionGroups();
            // The array always has four slots, whatever the group count. With fewer groups the
            // trailing slots stay null.
            MapTile[][] result = new MapTile[4][];
            for (int i = 0; i < blueprintGroups.Length; i++)
            {
                result[i] = GetTiles(blueprintGroups[i], centerMapPosition);
            }
            return result;
        }

        public MapTile[] GetTilesFromBlueprintArea(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            // Positions gives the tiles that can be aimed at. Pattern, used by the other helpers,
            // gives the tiles affected around a target.
            return GetTiles(blueprint.Positions, centerMapPosition);
        }

        private MapTile[] GetTilesFromBlueprintPattern(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            return GetTiles(blueprint.Pattern, centerMapPosition);
        }

        public MapTile[] GetTilesFromRangeForMove(Vector2Int centerMapPosition, int range)
        {
            List<MapTile> tiles = new List<MapTile>();
            // Paths are measured from the player's tile, while the offsets are taken from
            // centerMapPosition.
            MapTile currentCharacterTile = PlayerManager.Instance.PlayerCharacter.CurrentMapTile;

            foreach (Vector2Int positionRange in MapPositionRangeHelper.GetRangeGroup(range))
            {
                MapTile tile = GetMapTile(centerMapPosition + positionRange);
                if (tile != null && tile.IsWalkable)
                {
                    // A tile inside the diamond is kept only if PathfindingHelper finds a path of
                    // at most range steps, so tiles reached only by detouring around obstacles are
                    // left out.
                    MapTile[] pathTiles = PathfindingHelper.GetPath(currentCharacterTile, (Vector2Int)tile);
                    if (pathTiles != null && pathTiles.Length <= range)
                    {
                        tiles.Add(tile);
                    }
                }
            }

            // The player's tile is appended unconditionally, so the result is never empty. It
            // appears twice if its own (0,0) offset also passed the checks.
            tiles.Add(currentCharacterTile);

            return tiles.ToArray();
        }

        /// <summary>
        /// Adds each offset to the center and keeps only the tiles on the grid, in offset order.
        /// Example: center (0,0) with offset (-1,0) is dropped. It returns null rather than an
        /// empty array when nothing remains.
        /// </summary>
        private MapTile[] GetTiles(Vector2Int[] mapPositions, Vector2Int centerMapPosition)
        {
            List<MapTile> tiles = new List<MapTile>();
            foreach (Vector2Int positionRange in mapPositions)
            {
                Vector2Int newPosition = centerMapPosition + positionRange;
                if (newPosition.x >= 0 && newPosition.x < _mapWidth && newPosition.y >= 0 && newPosition.y < _mapHeight)
                {
                    tiles.Add(MapTiles[newPosition.x, newPosition.y]);
                }
            }

            return tiles.Count != 0 ? tiles.ToArray() : null;
        }

        public void ClearPreviousTiles(MapTile[] tiles)
        {
            foreach (MapTile tile in tiles)
            {
                tile.HighlightClear();
            }
            ClearPreviousTiles();
        }

        /// <summary>
        /// Rebuilds the pattern around the center so that callers which did not keep the tile array
        /// can clear its highlight.
        /// </summary>
        public void ClearPreviousTiles(Blueprint blueprint, Vector2Int centerMapPosition)
        {
            MapTile[] tiles = GetTilesFromBlueprintPattern(blueprint, centerMapPosition);
            foreach (MapTile tile in tiles)
            {
                tile.HighlightClear();
            }
            ClearPreviousTiles();
        }

        public void ClearPreviousTiles()
        {
            // Each entry is cleaned once, so a tile added twice is cleaned twice.
            _actionSetMapTiles.ForEach(tile => tile.CleanupAfterAction());
            _actionSetMapTiles.Clear();
        }

        /// <summary>
        /// Choose a tile in the map where an enemy will spawn.
        /// </summary>
        /// <param name="notNextToPlayer"></param>
        /// <returns></returns>
        public MapTile GetMapTileForSpawn(bool notNextToPlayer = true)
        {
            List<MapTile> mapTiles = new List<MapTile>();

            MapTile[,] tiles = MapTiles;
            // GetUpperBound gives the last index, not the length, hence the inclusive loops.
            int xLenght = tiles.GetUpperBound(0);
            int yLenght = tiles.GetUpperBound(1);

            for (int x = tiles.GetLowerBound(0); x <= xLenght; x++)
            {
                for (int y = tiles.GetLowerBound(1); y <= yLenght; y++)
                {
                    MapTile tile = tiles[x, y];
                    mapTiles.Add(tile);
                }
            }

            if (notNextToPlayer)
            {
                // Removes the tiles the player can reach within range 1, which include the
                // player's own tile.
                MapTile[] tilesNextToPlayer = GetTilesFromRangeForMove(PlayerManager.PlayerMapPosition, 1);
                mapTiles = mapTiles.Where(tile => !tilesNextToPlayer.Contains(tile)).ToList();
            }

            mapTiles = mapTiles.Where(tile => tile.IsWalkable).ToList();

            // Random.Range with int arguments excludes the maximum, so the index stays in bounds.
            // An empty list still fails at the indexer.
            int randomIndex = UnityEngine.Random.Range(0, mapTiles.Count);
            return mapTiles[randomIndex];
        }

        private void SetMapTilesProperty()
        {
            // Children fill the grid column by column: child i goes to x = i / height, y = i %
            // height. Example: with height 3, child 7 lands at (2,1).
            _mapTiles = new MapTile[_mapWidth, _mapHeight];
            int count = _mapParent.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                int x = i / _mapHeight;
                int y = i % _mapHeight;
                _mapTiles[x, y] = _mapParent.transform.GetChild(i).GetComponent<MapTile>();
            }
        }
    }
}
