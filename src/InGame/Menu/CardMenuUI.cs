/*
 * One card entry in the menu. It shows a card and, while the card is locked, a buy button and a
 * dark overlay. A purchase goes through when the coin balance is at least UNLOCK_PRICE. It then
 * unlocks the card in the progress data, switches the entry to unlocked, refreshes the coin text
 * and plays a success sound with a short scale tween. Otherwise only a decline sound plays.
 */
using Grad.InGame.UI;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;
using UnityEngine;

namespace Grad.InGame.Menu
{
    public class CardMenuUI : MonoBehaviour
    {
        public const int UNLOCK_PRICE = 1000;

        [SerializeField] private AnimationCurve _unlockAnimCurve;

        [Space]
        [SerializeField] private CardVisualUI _cardVisualUI;
        [SerializeField] private GameObject _buyButton;

        public bool IsUnlocked { get; private set; }
        public string Name => _cardVisualUI.Card.Name;

        public void SetCard(CardBase card, bool isUnlocked)
        {
            _cardVisualUI.SetCard(card);

            SetUnlocked(isUnlocked);
        }

        public void SetUnlocked(bool value)
        {
            IsUnlocked = value;
            _buyButton.SetActive(!value);

            _cardVisualUI.SetDarkOverlayActive(!value);
        }

        public void BuyButton_OnClick()
        {
            // The comparison is inclusive: exactly 1000 coins is enough, 999 is not.
            if (ProgressManager.Instance.CoinsAmount >= UNLOCK_PRICE)
            {
                ProgressManager.Instance.UnlockCard(_cardVisualUI.Card);

                SetUnlocked(true);

                MenuManager.Instance.UpdateCoinsText();

                AudioManager.PlaySound("Click_menu_buySucess");

                _cardVisualUI.transform.LeanScale(_cardVisualUI.transform.localScale * 1.1f, 0.2f)
                    .setEase(_unlockAnimCurve);
            }
            else
            {
                AudioManager.PlaySound("Click_menu_buyDecline");
            }
        }
    }
}
