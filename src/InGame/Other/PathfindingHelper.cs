/*
 * Finds a path over a grid of tiles with an A*-style search that uses four-way neighbours fetched
 * from the map manager. GetPath keeps open and closed lists of per-search MapTileMeta records. It
 * keeps expanding the record with the lowest steps-plus-Manhattan-distance score, and once the
 * destination is reached it follows the Previous links back. Each step costs one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Grad.Util;
using Grad.Util.Helpers;
using UnityEngine;

namespace Grad.InGame.Other
{
    public static class PathfindingHelper
    {
        [DebuggerDisplay("MapTileMeta, MapPosition = {MapTile.MapPosition}")]
        private class MapTileMeta
        {
            public MapTile MapTile { get; set; }
            public MapTileMeta Previous { get; set; }
    
            public int Cost { get; set; }
            public int Distance { get; private set; }

            public int CostDistance => Cost + Distance;

            public void SetDistance(Vector2Int targetMapPosition)
            {
                // Manhattan distance: tile (2,3) to target (5,1) gives 3 + 2 = 5.
                Distance = Mathf.Abs(targetMapPosition.x - MapTile.MapPosition.x) + Mathf.Abs(targetMapPosition.y - MapTile.MapPosition.y);
            }
        }

        public static MapTile[] GetPath(MapTile startMapTile, Vector2Int destinationMapPosition)
        {
            List<MapTile> path = new List<MapTile>();
    
            List<MapTileMeta> openList = new List<MapTileMeta>() {new MapTileMeta(){MapTile = startMapTile}};
            List<MapTileMeta> closeList = new List<MapTileMeta>();

            while (openList.Any())
            {
                // OrderBy is stable, so among equal scores the earliest-added record wins; the
                // shuffled neighbour order varies which record that is.
                MapTileMeta lowest = openList.OrderBy(tile => tile.CostDistance).First();
                
                if (lowest.MapTile.MapPosition == destinationMapPosition)
                {
                    // The walk stops at the start record, whose Previous is null, so the result
                    // leaves out the start tile but includes the destination; a start equal to the
                    // destination gives an empty array.
                    for (MapTileMeta meta = lowest; meta.Previous != null; meta = meta.Previous)
                    {
                        path.Add(meta.MapTile);
                    }
                    path.Reverse();
                    
                    return path.ToArray();
                }
    
                closeList.Add(lowest);
                openList.Remove(lowest);
    
                MapTileMeta[] walkableNeighbours = GetWalkableNeighbours(lowest, destinationMapPosition);
    
                for (int i = 0; i < walkableNeighbours.Length; i++)
                {
                    MapTileMeta neighbour = walkableNeighbours[i];
                    
                    if (closeList.Any(meta => meta.MapTile.MapPosition == neighbour.MapTile.MapPosition))
                        continue;
    
                    if (openList.Any(meta => meta.MapTile.MapPosition == neighbour.MapTile.MapPosition))
                    {
                        MapTileMeta item = openList.First(tile => tile.MapTile.MapPosition == neighbour.MapTile.MapPosition);
                        // Both records are for the same tile and so have the same distance, so
                        // this keeps whichever route to it took fewer steps.
                        if (item.CostDistance > neighbour.CostDistance)
                        {
                            openList.Remove(item);
                            openList.Add(neighbour);
                        }
                    }
                    else
                    {
                        openList.Add(neighbour);
                    }
                }
            }
            // Null means the open list ran out before reaching the destination over walkable
            // tiles.
            return null;
        }
    
        private static MapTileMeta[] GetWalkableNeighbours(MapTileMeta currentMeta, Vector2Int destinationMapPosition)
        {
            Vector2Int[] positions = {Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right};
            List<MapTileMeta> neighbours = new List<MapTileMeta>();
            foreach (Vector2Int position in positions)
            {
                // Each accepted neighbour becomes a new record, one step costlier than the current
                // one and linked back to it.
                MapTile tile = ManagerBase<MapManager>.Instance.GetMapTile(currentMeta.MapTile.MapPosition + position);
                if(tile != null && tile.IsWalkable)
                    neighbours.Add(new MapTileMeta(){MapTile = tile, Previous = currentMeta, Cost = currentMeta.Cost+1});
            }

            neighbours.ForEach(tile => tile.SetDistance(destinationMapPosition));

            // Random.value is read once per element as its sort key, which gives the neighbours a
            // random order.
            return neighbours.OrderBy(tile => UnityEngine.Random.value).ToArray();
        }
    }
}
