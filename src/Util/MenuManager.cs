/*
 * Drives the main menu: shows the saved coin total from ProgressManager, swaps between the main
 * panel and one sub-panel, and starts the game scene with its soundtrack. The debug handlers reset
 * card unlocks or add coins.
 */
using Grad.Models.ScriptableObjects.Cards;
using Grad.InGame.Menu;
using Grad.Util.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Grad.Util
{
    public class MenuManager : ManagerBase<MenuManager>
    {
        private enum MenuPanels { Cards, Guide }

        [SerializeField]
        private TMP_Text _coinsText;
        [SerializeField]
        private GameObject _mainPanel;
        [SerializeField]
        private CardsScrollViewportUI _cardsScrollViewportUI;
        /// <summary>
        /// The sub-panel opened by SetActivePanel. Back_OnClick hides it and needs it to be set.
        /// </summary>
        private GameObject _currentPanel;

        private void Start()
        {
            // Caps rendering at 60 frames per second.
            Application.targetFrameRate = 60;
            AudioManager.PlaySoundtrack("Soundtrack_Menu");
            UpdateCoinsText();
        }

        /// <summary>
        /// Records the panel so Back_OnClick can hide it. Opening another panel without going back
        /// replaces the record and leaves the first one visible.
        /// </summary>
        public void SetActivePanel(GameObject panel)
        {
            _currentPanel = panel;
            _currentPanel.SetActive(true);
            _mainPanel.SetActive(false);
            AudioManager.PlaySound("Click_menu");
        }

        public void UpdateCoinsText()
        {
            _coinsText.text = ProgressManager.Instance.CoinsAmount.ToString();
        }

        public void Start_OnClick()
        {
            // Cancels work through TaskUtil and every LeanTween tween before loading the scene at
            // build index 1.
            TaskUtil.Cancel();
            LeanTween.cancelAll();
            AudioManager.PlaySoundtrack("Soundtrack_Game");
            AudioManager.PlaySound("Click_menu_start");
            SceneManager.LoadScene(1);
        }

        public void Back_OnClick()
        {
            _currentPanel.SetActive(false);
            _currentPanel = null;
            _mainPanel.SetActive(true);
            AudioManager.PlaySound("Click_menu_back");
        }

        public void ResetCardDebug()
        {
            ProgressManager.Instance.ResetCardsProgressDebug();
            // The saved unlocks are reset first, so the card view refreshes against the rebuilt
            // lists.
            _cardsScrollViewportUI.ResetCardsDebug();
        }

        public void AddMoneyDebug()
        {
            // Adds 1000 coins to the saved total and refreshes the label.
            ProgressManager.Instance.AddCoins(1000);
            UpdateCoinsText();
        }
    }
}
