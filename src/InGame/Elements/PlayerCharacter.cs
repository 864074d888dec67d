/*
 * The player's turn. TurnStart asks the map manager for a tile choice within MoveRange, then
 * follows the pathfinding path to the chosen tile. Choices made during a move are ignored, and
 * cards are disabled until the move ends. TurnEnd advances the game state and calls
 * ClearPreviousTiles. Damage notifies the player manager, and death sends the game to the menu.
 * Pressing G plays the hurt animation.
 */
using Grad.InGame.Other;
using Grad.Util;

using System.Threading.Tasks;

namespace Grad.InGame.Elements
{
    public class PlayerCharacter : CharacterBase
    {
        private bool _isMoving;

        public override void TurnStart()
        {
            MapManager.Instance.GetPlayerTileMovementInput(CurrentMapTile, MoveRange, (MapTile tile) =>
            {
                _ = MoveAsync(tile);
            });
        }
        private void Update()
        {
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.G))
            {
                _commonStyle.TakeDamageAnimAsync();
            }
        }


        public override void TurnEnd()
        {
            GameManager.Instance.NextGameState();
            MapManager.Instance.ClearPreviousTiles();
        }

        private async Task MoveAsync(MapTile targetTile)
        {
            // The flag stops a second tile choice from starting a parallel move along another
            // path.
            if (_isMoving)
            {
                return;
            }
            ToggleMove(true);
            MapTile[] path = PathfindingHelper.GetPath(CurrentMapTile, targetTile);
            await _moveStyle.MoveAsync(this, path);
            ToggleMove(false);
        }

        private void ToggleMove(bool value)
        {
            _isMoving = value;

            CardManager.Instance.SetCardsActive(!value);
        }

        public override void OnTakeDamage()
        {
            PlayerManager.Instance.PlayerTakeDamage();
        }

        protected override Task DieAsync()
        {
            GameManager.Instance.GoToMenu();

            return Task.CompletedTask;
        }
    }
}
