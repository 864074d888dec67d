/*
 * Builds the menu's card list and keeps it ordered. Start creates an entry for each unlocked card,
 * then for each locked card, rebuilds the layout and shifts the content so its x matches the last
 * entry. Later, OnEnable and toggle changes sort the entries, unlocked first and then by name, and
 * reorder them in the hierarchy so the layout follows. The toggle either hides unlocked entries or
 * shows them all.
 */
using System.Linq;
using System.Threading.Tasks;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;

using UnityEngine;
using UnityEngine.UI;

namespace Grad.InGame.Menu
{
    public class CardsScrollViewportUI : MonoBehaviour
    {
        [SerializeField] private Toggle _showOnlyUnownedToggle;

        [SerializeField] private CardMenuUI _cardMenuUIPrefab;

        [Space]
        [SerializeField] private RectTransform _rectTransformComponent;

        private CardMenuUI[] _cardsMenuUIs;

        private async void Start()
        {
            // Yields before reading progress data, so the rest of the setup resumes later on
            // Unity's main thread instead of inside this Start call.
            await Task.Yield();

            CardBase[] unlockedCards = ProgressManager.Instance.UnlockedCards.ToArray();
            CardBase[] lockedCards = ProgressManager.Instance.LockedCards.ToArray();

            int cardsAmount = unlockedCards.Length + lockedCards.Length;

            _cardsMenuUIs = new CardMenuUI[cardsAmount];

            for (int i = 0; i < unlockedCards.Length; i++)
            {
                _cardsMenuUIs[i] = Instantiate(_cardMenuUIPrefab, transform);
                _cardsMenuUIs[i].SetCard(unlockedCards[i], true);
            }

            for (int i = 0; i < lockedCards.Length; i++)
            {
                _cardsMenuUIs[i + unlockedCards.Length] = Instantiate(_cardMenuUIPrefab, transform);
                _cardsMenuUIs[i + unlockedCards.Length].SetCard(lockedCards[i], false);
            }

            // Forces the layout pass now so that entry positions are final before the last entry's
            // position is read below.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransformComponent);

            Vector3 pos = transform.position;
            // Indexes the last entry, so this step requires at least one card.
            pos.x = _cardsMenuUIs[^1].transform.position.x;
            transform.position = pos;
        }

        /// <summary>
        /// Sorting runs each time the panel is shown, so cards bought since the last visit move
        /// into place; the first time, Start has not built the cards yet and builds them in order.
        /// </summary>
        private void OnEnable()
        {
            if (_cardsMenuUIs != null)
            {
                SortCards();
            }
        }

        public void ShowOnlyUnownedToggle_OnValueChanged()
        {
            if (_showOnlyUnownedToggle.isOn)
            {
                foreach (CardMenuUI card in _cardsMenuUIs)
                {
                    if (card.IsUnlocked)
                    {
                        card.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (CardMenuUI card in _cardsMenuUIs)
                {
                    card.gameObject.SetActive(true);
                }
            }

            SortCards();
        }

        public void SortCards()
        {
            // False sorts before true, so unlocked entries come first. For example, unlocked B,
            // locked A and unlocked A end up as unlocked A, unlocked B, locked A.
            _cardsMenuUIs = _cardsMenuUIs
                .OrderBy(card => !card.IsUnlocked)
                .ThenBy(card => card.Name)
                .ToArray();

            for (int i = 0; i < _cardsMenuUIs.Length; i++)
            {
                // Moving each entry to the end in sorted order leaves the children in that order;
                // hidden entries are reordered too.
                _cardsMenuUIs[i].transform.SetAsLastSibling();
            }
        }

        public void ResetCardsDebug()
        {
            if (transform.childCount == 0)
            {
                return;
            }

            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }

            // Runs Start again to rebuild every entry from the current progress data and replace
            // the array.
            Start();
        }
    }
}
