/*
 * Turns this card's blueprint into an attack for either the player or an enemy. For the player,
 * Execute gathers targets from map input according to the blueprint type, runs the attack style,
 * and advances the game state. For enemies, CanAttackAI tests whether the player's offset fits the
 * blueprint and reports a direction for directional blueprints. ExecuteAI then resolves tiles
 * around the enemy from that direction, or from the blueprint area when no direction is given, and
 * runs the same attack style.
 */
using System.Linq;
using System.Threading.Tasks;
using Grad.InGame;
using Grad.InGame.Elements;
using Grad.Util;
using Grad.Util.Enums;
using Grad.Util.Helpers;
using Grad.Util.Interfaces;
using UnityEngine;
using Vector2Int = UnityEngine.Vector2Int;


namespace Grad.Models.ScriptableObjects.Cards
{
     [CreateAssetMenu(fileName = "NewAttackCard", menuName = "Scriptable Objects/Cards/Attack card")]
     public class AttackCard : CardBase, IBlueprintUser
     {
          [SerializeField] private AttackStyleBase _attackStyle;
          
          /// <summary>
          /// Being async void, callers cannot await this. The card signals completion only through
          /// NextGameState at the end.
          /// </summary>
          public override async void Execute()
          {
               // The card turn ends before any target is chosen.
               ManagerBase<CardManager>.Instance.TurnEnd();

               // There is no default branch, so any other blueprint type skips the attack and goes
               // straight to NextGameState.
               switch (Blueprint.BlueprintType)
               {
                    case BlueprintType.Direction:
                    {
                         // The player picks a direction. The character turns to face it before the
                         // attack starts.
                         var (tiles, direction) =
                              await ManagerBase<MapManager>.Instance.GetTileDirectionInputAsync(
                                   Blueprint, PlayerManager.PlayerMapPosition);

                         await ManagerBase<PlayerManager>.Instance.PlayerCharacter.RotateToAnimAsync(direction);

                         await _attackStyle.Attack(ManagerBase<PlayerManager>.Instance.PlayerCharacter, tiles);
                         break;
                    }
                    case BlueprintType.Area:
                    {
                         var tiles = await ManagerBase<MapManager>.Instance.GetTileAreaInputAsync(
                              Blueprint, PlayerManager.PlayerMapPosition);

                         // Area attacks use the player's own tile as the centre tile.
                         await _attackStyle.Attack(ManagerBase<PlayerManager>.Instance.PlayerCharacter, tiles,
                              ManagerBase<PlayerManager>.Instance.PlayerCharacter.CurrentMapTile);
                         break;
                    }
                    case BlueprintType.Pattern:
                    {
                         // Pattern input also returns the chosen target tile, which becomes the
                         // attack's centre tile.
                         var (tiles, targetTile) = await ManagerBase<MapManager>.Instance.GetTilePatternInput(
                              Blueprint, PlayerManager.PlayerMapPosition);

                         await _attackStyle.Attack(ManagerBase<PlayerManager>.Instance.PlayerCharacter, tiles,
                              targetTile);
                         break;
                    }
               }
               
               ManagerBase<GameManager>.Instance.NextGameState();
          }

          public async Task ExecuteAI(EnemyCharacter caster, BlueprintDirection? direction)
          {
               if (direction != null)
               {
                    await caster.RotateToAnimAsync((BlueprintDirection) direction);                           

                    // Blueprint offsets for the direction are added to the enemy's tile. For
                    // example, offset (1,0) from an enemy at (3,4) gives tile (4,4). Null results
                    // are dropped.
                    MapTile[] directionTiles = Blueprint
                         .GetDirectionMapPositionGroup(  (BlueprintDirection) direction)
                         .Select(mapPos => ManagerBase<MapManager>.Instance.GetMapTile(mapPos + caster.CurrentMapTile.MapPosition))
                         .Where(tile => tile != null).ToArray();
                              
                    await _attackStyle.Attack(caster, directionTiles);
               }
               else
               {
                    var areaTiles = ManagerBase<MapManager>.Instance.GetTilesFromBlueprintArea(Blueprint, caster.CurrentMapTile);
                              
                    await _attackStyle.Attack(caster, areaTiles);
               }
          }

          public bool CanAttackAI(Vector2Int mapPosition, out BlueprintDirection? direction)
          {
               bool result = false;
               direction = null;
               
               // The offset runs from the given position to the player. With the player at (5,2)
               // and the enemy at (3,2), the offset (2,0) must appear in the blueprint.
               var relativeMapPosition = PlayerManager.PlayerMapPosition - mapPosition;

               if (Blueprint.BlueprintType == BlueprintType.Direction)
               {
                    var groupedPos = Blueprint.GetDirectionMapPositionGroups();

                    // All four groups are checked with no break, so when several contain the
                    // offset, the highest index wins. The index is cast directly to
                    // BlueprintDirection.
                    for (int i = 0; i < 4; i++)
                    {
                         if (groupedPos[i].Contains(relativeMapPosition))
                         {
                              direction = (BlueprintDirection) i;
                              result = true;
                         }
                    }
               }
               else
               {
                    // Non-directional blueprints leave direction null, and ExecuteAI uses that
                    // null to take the area path.
                    result = Blueprint.Positions.Contains(relativeMapPosition);
               }

               return result;
          }
     }
}
