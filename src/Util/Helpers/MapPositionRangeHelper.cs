/*
 * Builds the list of grid offsets within a diamond-shaped range by joining precomputed rings of
 * offsets. The caller adds the offsets to a center position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Grad.Util.Helpers
{
    /// <summary>
    /// Get a group of map positions based on a range.
    /// </summary>
    public static class MapPositionRangeHelper
    {
        #region Group ranges configurated
        /// <summary>
        /// Each inner array is one ring. Index 0 holds the origin and its four neighbours, index 1
        /// holds every offset at Manhattan distance 2, and index 2 those at distance 3, giving 5, 8
        /// and 12 entries.
        /// </summary>
        readonly static Vector2Int[][] RANGE_GROUPS = new Vector2Int[][]
        {
            new Vector2Int[] {
                new Vector2Int(0, 0),
                new Vector2Int(0, -1),
                new Vector2Int(1, 0),
                new Vector2Int(0, 1),
                new Vector2Int(-1, 0),
            },
            new Vector2Int[] {
                new Vector2Int(0, -2),
                new Vector2Int(1, -1),
                new Vector2Int(2, 0),
                new Vector2Int(1, 1),
                new Vector2Int(0, 2),
                new Vector2Int(-1, 1),
                new Vector2Int(-2, 0),
                new Vector2Int(-1, -1)
            },
            new Vector2Int[] {
                new Vector2Int(0, -3),
                new Vector2Int(1, -2),
                new Vector2Int(2, -1),
                new Vector2Int(3, 0),
                new Vector2Int(2, 1),
                new Vector2Int(1, 2),
                new Vector2Int(0, 3),
                new Vector2Int(-1, 2),
                new Vector2Int(-2, 1),
                new Vector2Int(-3, 0),
                new Vector2Int(-2, -1),
                new Vector2Int(-1, -2)
            }
        };
        #endregion

        /// <summary>
        /// Get a group of map positions based on a range.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Vector2Int[] GetRangeGroup(int range)
        {
            // The usable range is 1 to 3. Anything above 3 is clamped to 3, and 0 or negative is
            // clamped to 1, each with a warning.
            if (range > RANGE_GROUPS.Length)
            {
                Debug.LogWarning($"Group not defined for range {range}, clamping to {RANGE_GROUPS.Length}");
                range = RANGE_GROUPS.Length;
            }
            else if (range <= 0)
            {
                Debug.LogWarning($"Range must be greater that 0, clamping to 1");
                range = 1;
            }

            List<Vector2Int> mapPositions = new List<Vector2Int>();
            // Rings are joined in order. Example: range 2 joins rings 0 and 1, giving 13 offsets
            // with the origin first.
            for (int i = 0; i < range; i++)
            {
                mapPositions.AddRange(RANGE_GROUPS[i]);
            }

            return mapPositions.ToArray();
        }
    }
}
