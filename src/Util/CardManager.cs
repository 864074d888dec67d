/*
 * Deals a hand of cards each player turn. TurnStart fills every card slot under the container with
 * a distinct random unlocked card and shows them. PickCard hides the hand, plays a sound, clears
 * MapManager's previous tiles and executes the card. Start must run before dealing, since it
 * gathers the slot UIs and replaces the card pool with ProgressManager's unlocked cards.
 */
using Grad.InGame.UI;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace Grad.Util
{
    public class CardManager : ManagerBase<CardManager>
    {
        /// <summary>
        /// When set, this card overwrites whatever the random draw put in the first slot.
        /// </summary>
        [SerializeField] private CardBase _cardOverrideDebug = null;


        [SerializeField, Space] private GameObject _cardsContainer;
        [SerializeField] private CardDividingLine _cardDividingLine;
        [SerializeField] private CardBase[] _cards;

        private CardPlayerUI[] _cardsUI;

        private void Start()
        {
            _cardsUI = _cardsContainer.GetComponentsInChildren<CardPlayerUI>();
            // Overwrites the serialized array, so inspector values for _cards matter only until
            // Start.
            _cards = ProgressManager.Instance.UnlockedCards.ToArray();
        }

        public void TurnStart()
        {
            GenerateCards();
            ShowCards();

            UIManager.Instance.CanShowEnemyInfo = true;
        }

        public void TurnEnd()
        {
            HideCards();
        }

        public void ShowCards()
        {
            foreach (CardPlayerUI cardOut in _cardsUI)
                cardOut.Show();
        }

        public void HideCards()
        {
            foreach (CardPlayerUI cardOut in _cardsUI)
                cardOut.Hide();
        }

        public void SetCardsActive(bool value)
        {
            foreach (CardPlayerUI cardOut in _cardsUI)
                cardOut.SetActive(value);
        }

        public void GenerateCards()
        {
            // Drawn cards are removed from this copy so each slot gets a different card while
            // _cards stays intact; there must be at least as many cards as slots, or the list
            // empties and indexing it throws.
            List<CardBase> highRestrictionCards = new(_cards);

            foreach (CardPlayerUI cardOut in _cardsUI)
            {
                // The integer overload excludes the upper bound: with 5 cards left it picks an
                // index from 0 to 4.
                int cardOutIndex = Random.Range(0, highRestrictionCards.Count);
                CardBase card = highRestrictionCards[cardOutIndex];
                highRestrictionCards.RemoveAt(cardOutIndex);
                cardOut.SetCard(card);
            }

            if (_cardOverrideDebug != null)
                _cardsUI[0].SetCard(_cardOverrideDebug);
        }

        public void PickCard(CardBase card)
		{
			UIManager.Instance.CanShowEnemyInfo = false;

			AudioManager.PlaySound("Card_play");
            TurnEnd();
            MapManager.Instance.ClearPreviousTiles();
            card.Execute();
        }

        public void ShowDividingLine(bool show)
        {
            _cardDividingLine.Show(show);
        }

        /// <summary>
        /// Every slot is reset to 0 before the target gets 100, so only the target has the higher
        /// sort value.
        /// </summary>
        public void SetCardOrderPriority(CardPlayerUI targetCardUI)
        {
            foreach (CardPlayerUI cardOut in _cardsUI)
                cardOut.SetSortOrder(0);

            targetCardUI.SetSortOrder(100);
        }
    }
}
