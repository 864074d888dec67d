/*
 * Asks the map for a target tile reachable from the player's current tile under this card's
 * blueprint, then calls ClearPreviousTiles. It moves the player there with the move style and
 * advances the game state.
 */
using Grad.Util;
using Grad.Util.Helpers;
using Grad.Util.Interfaces;
using UnityEngine;
using Vector2Int = UnityEngine.Vector2Int;

namespace Grad.Models.ScriptableObjects.Cards
{
     [CreateAssetMenu(fileName = "NewMoveCard", menuName = "Scriptable Objects/Cards/Move card")]
     public class MoveCard : CardBase, IBlueprintUser
     {
          /// <summary>
          /// Because this property hides CardBase.Blueprint, code holding a CardBase reference
          /// reads the base field instead of this one.
          /// </summary>
          [SerializeField] private Blueprint _blueprint;
          [SerializeField] private MoveStyle _moveStyle;

          public Blueprint Blueprint
          {
               get => _blueprint;
               set => _blueprint = value;
          }

          public override async void Execute()
          {
               var targetTile = await ManagerBase<MapManager>.Instance.GetTileInputAsync(
                    ManagerBase<PlayerManager>.Instance.PlayerCharacter.CurrentMapTile, Blueprint);

               ManagerBase<MapManager>.Instance.ClearPreviousTiles();

               // The move style receives a path containing only the chosen tile.
               await _moveStyle.MoveAsync(ManagerBase<PlayerManager>.Instance.PlayerCharacter, new[] { targetTile });
               ManagerBase<GameManager>.Instance.NextGameState();
          }
     }
}
