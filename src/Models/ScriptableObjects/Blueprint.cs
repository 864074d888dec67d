/*
 * Asset describing a card shape, with a 9-wide positions grid and a 3-wide pattern grid edited in
 * the inspector. OnGuiChanged rebuilds the cached offsets of these grids according to the
 * blueprint type. Positions and Pattern return those cached arrays, so they show edits only after
 * OnGuiChanged has run. For direction blueprints, the offsets can be rotated into four facings
 * with the table of rotation functions.
 */
using Grad.InGame;
using Grad.Util.Enums;
using System;
using UnityEngine;

namespace Grad.Models.ScriptableObjects
{
    [CreateAssetMenu(fileName = "NewBlueprint", menuName = "Scriptable Objects/Blueprint")]
    public class Blueprint : ScriptableObject
    {
        public const int DIRECTION_MAP_SIZE = 5;
        public const int AREA_MAP_SIZE = 9;
        public const int PATTERN_MAP_SIZE = 7;

        public const int PATTERN_SIZE = 3;

        #region InspectorFields
        [SerializeField]
        private BlueprintType _blueprintType;

        [SerializeField]
        private Sprite _blueprintVisual;
        #endregion

        #region Fields

        [HideInInspector]
        [SerializeField]
        private MapEditor _positionsMap = new MapEditor(AREA_MAP_SIZE);

        [HideInInspector]
        [SerializeField]
        private MapEditor _patternMap = new MapEditor(PATTERN_SIZE);

        /// <summary>
        /// Index 0 keeps an offset, 1 turns it a quarter turn from (x, y) to (-y, x), 2 turns it a
        /// half turn and 3 the other quarter turn; so (1, 0) becomes (1, 0), (0, 1), (-1, 0) and
        /// (0, -1).
        /// </summary>
        private readonly Func<Vector2Int, Vector2Int>[] _directionPositionCalculates = new Func<Vector2Int, Vector2Int>[]
        {
            (Vector2Int position) => new Vector2Int(position.x, position.y),
            (Vector2Int position) => new Vector2Int(-position.y, position.x),
            (Vector2Int position) => new Vector2Int(-position.x, -position.y),
            (Vector2Int position) => new Vector2Int(position.y, -position.x),
        };
        #endregion

        #region Properties
        public BlueprintType BlueprintType => _blueprintType;
        public Vector2Int[] Positions => _positionsMap.RelativeMapPositions;
        public Vector2Int[] Pattern => _patternMap.RelativeMapPositions;

        public Sprite BlueprintVisualSprite { get => _blueprintVisual; set => _blueprintVisual = value; }

        public MapEditor EditorPositionsMap => _positionsMap;
        public MapEditor EditorPatternMap => _patternMap;
        #endregion

        #region Public functions
        public void OnGuiChanged()
        {
            // A type not listed here leaves both cached arrays unchanged.
            switch (_blueprintType)
            {
                case BlueprintType.Direction:
                    _positionsMap.UpdateRelativePositionsDirection();
                    break;
                case BlueprintType.Area:
                    _positionsMap.UpdateRelativePositionsArea();
                    break;
                // Pattern blueprints rebuild both grids with the centred area layout.
                case BlueprintType.Pattern:
                    _patternMap.UpdateRelativePositionsArea();
                    _positionsMap.UpdateRelativePositionsArea();
                    break;
            }
        }
        public Vector2Int[][] GetDirectionMapPositionGroups()
        {
            var positionGroups = new Vector2Int[4][];

            // There is one group per entry of the rotation table, each the same length as
            // Positions and in the same order.
            for (int i = 0; i < 4; i++)
            {
                positionGroups[i] = new Vector2Int[Positions.Length];
                for (int j = 0; j < Positions.Length; j++)
                {
                    positionGroups[i][j] = _directionPositionCalculates[i].Invoke(Positions[j]);
                }
            }

            return positionGroups;
        }
        public Vector2Int[] GetDirectionMapPositionGroup(BlueprintDirection direction)
        {
            var positions = new Vector2Int[Positions.Length];
            // The enum's numeric value indexes the table, so it must be 0 to 3 or the lookup
            // throws IndexOutOfRangeException.
            var calc = _directionPositionCalculates[(int)direction];
            for (int j = 0; j < Positions.Length; j++)
            {
                positions[j] = calc.Invoke(Positions[j]);
            }
            return positions;
        }
        #endregion
    }
}
