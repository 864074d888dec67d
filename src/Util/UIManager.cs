/*
 * Updates the in-game UI: spawns coin icons where an enemy died, refreshes the coin label from
 * PlayerManager's run total, and forwards enemy preview show and hide calls to EnemyInfoUI. At
 * start it also computes the coin icon's position in canvas-local space and exposes it as
 * CoinDestinationPosition.
 */
using Grad.InGame.Elements;
using Grad.InGame.UI;
using Grad.Util.Helpers;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace Grad.Util
{
    /// <summary>
    /// Manager for acting changes to the game UI.
    /// </summary>
    public class UIManager : ManagerBase<UIManager>
    {
        [SerializeField]
        private Canvas _rootCanvas;

        [Header("Coins")]
        [SerializeField]
        private CoinUI _coinUIPrefab;
        [SerializeField]
        private TMP_Text _coinsText;
        [SerializeField]
        private CoinUIImage _coinsImage;

        [Header("Enemy card preview")]
        [SerializeField]
        private EnemyInfoUI _cardEnemyPreviewUI;
        private CardVisualUI _enemyCardInstance;
        /// <summary>
        /// Only stored here; other code reads and sets it through CanShowEnemyInfo.
        /// </summary>
        private bool _canShowEnemyInfo;

        [field: SerializeField]
        public Vector2 CoinDestinationPosition { get; private set; }

        public bool CanShowEnemyInfo { get => _canShowEnemyInfo; set => _canShowEnemyInfo = value; }

        private void Start()
        {
            // Converts the coin image's world position into the root canvas's local coordinates.
            CoinDestinationPosition = _rootCanvas.transform.InverseTransformPoint(_coinsImage.transform.position);
        }

        /// <summary>
        /// When enemy died drop coins.
        /// </summary>
        /// <param name="character"></param>
        public async void EnemyDropCoins(EnemyCharacter character)
        {
            int numberOfCoins = Random.Range(5, 10);
            // Every coin starts at the enemy's screen point, which matches canvas positions on a
            // screen-space overlay canvas.
            Vector3 spawnPos = GameManager.CameraMain.WorldToScreenPoint(character.CenterPoint);
            for (int i = 0; i < numberOfCoins; i++)
            {
                Transform coinUI = Instantiate(_coinUIPrefab, _rootCanvas.transform).transform;
                coinUI.position = spawnPos;
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Update number of coins text.
        /// </summary>
        public void UpdateCoinsText()
        {
            // Shows the run total from PlayerManager, not the saved total in ProgressManager.
            _coinsText.text = PlayerManager.Instance.CoinsAmount.ToString();
            _coinsImage.ObtainCoinEffect();
        }

        /// <summary>
        /// Show card info preview for enemy.
        /// </summary>
        /// <param name="enemyCharacter"></param>
        public void EnemyCardShow(EnemyCharacter enemyCharacter)
        {
            _cardEnemyPreviewUI.Show(enemyCharacter);
        }

        /// <summary>
        /// Hide card info preview for enemy.
        /// </summary>
        /// <param name="isDefinitive"></param>
        public void EnemyCardHide(bool isDefinitive)
        {
            _cardEnemyPreviewUI.Hide(isDefinitive);
        }
    }
}
