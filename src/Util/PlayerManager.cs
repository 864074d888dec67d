/*
 * Scene manager for the player: exposes the player character and its grid position, plays damage
 * feedback, and counts coins gathered during a run. AddCoinsToProgress later adds that count to
 * ProgressManager's saved total.
 */
using Grad.InGame.Elements;
using Grad.InGame.UI;
using Grad.Util.Helpers;
using MoreMountains.Feedbacks;
using System;
using UnityEngine;

namespace Grad.Util
{
    /// <summary>
    /// Manager for player actions and posiitons.
    /// </summary>
    public class PlayerManager : ManagerBase<PlayerManager>
    {
        [SerializeField]
        private PlayerHealthBar _playerHealthBar;
        [SerializeField]
        private MMFeedbacks _takeDamageFeedback;
        [SerializeField]
        private PlayerCharacter _playerCharacter;
        [SerializeField]
        public int CoinsAmount;

        /// <summary>
        /// A static shortcut through Instance that needs the player to be standing on a tile.
        /// </summary>
        public static Vector2Int PlayerMapPosition { get { return Instance.PlayerCharacter.CurrentMapTile.MapPosition; } }
        public PlayerCharacter PlayerCharacter => Static.GetInstanceProperty(ref _playerCharacter);

        public void PlayerTakeDamage()
        {
            _playerHealthBar.TakeDamageAnim();
            _takeDamageFeedback.PlayFeedbacks();
        }

        public void ObtainCoin()
        {
            // Random.Range with ints excludes the maximum, so each pickup adds 5 to 9 coins.
            CoinsAmount += UnityEngine.Random.Range(5, 10);
            UIManager.Instance.UpdateCoinsText();
        }

        public void AddCoinsToProgress()
        {
            // CoinsAmount is not reset, so a second call adds the same run total again.
            ProgressManager.Instance.AddCoins(CoinsAmount);
        }
    }
}
