/*
 * Stores a square grid of on/off cells as a flat row-major bool array and turns the set cells into
 * a cached array of offsets. Callers edit cells through the indexer and then call one of the
 * Update methods. RelativeMapPositions starts empty and keeps the last computed array until
 * another Update runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Grad.Models
{
    [System.Serializable]
    public class MapEditor
    {
        [SerializeField]
        private bool[] _map;

        /// <summary>
        /// Serialized with the map, so a loaded or copied editor keeps its size.
        /// </summary>
        [SerializeField]
        private int _mapSize;

        [SerializeField]
        private Vector2Int[] _mapRelativeMapPositions = new Vector2Int[0];
        public Vector2Int[] RelativeMapPositions => _mapRelativeMapPositions;

        public bool this[int x, int y] 
        {
            // Row-major index: on a 9-wide map, cell (2, 1) is element 1 * 9 + 2 = 11, so x must
            // stay below the size or the access lands in the next row.
            get => _map[y * _mapSize + x]; 
            set => _map[y * _mapSize + x] = value; 
        }
        public MapEditor(int mapSize) 
        {
            _map = new bool[mapSize * mapSize];
            _mapSize = mapSize;
        }
        public void UpdateRelativePositionsArea()
        {
            var tempPositions = new List<Vector2Int>();

            var halfSize = _mapSize / 2;
            for (int x = 0; x < _mapSize; x++)
            {
                for (int y = 0; y < _mapSize; y++)
                {
                    if (this[x, y])
                    {
                        // Centres the grid and flips y so that row 0 is the top: on a 9-wide map,
                        // cell (4, 4) gives (0, 0) and cell (0, 0) gives (-4, 4).
                        var position = new Vector2Int(x - halfSize, _mapSize - y - halfSize - 1);
                        tempPositions.Add(position);
                    }
                }
            }
            _mapRelativeMapPositions = tempPositions.ToArray();
        }

        public void UpdateRelativePositionsDirection()
        {
            var tempPositions = new List<Vector2Int>();

            var size = 5;
            var halfSize = size / 2;
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Reads a 5 by 5 window at columns 4 to 8 and rows 2 to 6, so the map must be
                    // at least 9 wide; map cell (4, 4) gives offset (0, 0) and map cell (8, 2)
                    // gives (4, 2).
                    if (this[x + size - 1, y + halfSize])
                    {
                        var position = new Vector2Int(x, -(y - halfSize));
                        tempPositions.Add(position);
                    }
                }
            }
            _mapRelativeMapPositions = tempPositions.ToArray();
        }
    }
}
