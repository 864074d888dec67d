/*
 * Keeps meta-progress across scenes: the coin total and card unlock flags live in PlayerPrefs, and
 * the cards under Resources/Cards/Player are split into unlocked and locked lists. Only the
 * current Instance survives; any other copy destroys itself in Awake before loading anything.
 */
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace Grad.Util
{
    /// <summary>
    /// Manager for player progress as cards and coins.
    /// </summary>
    public class ProgressManager : ManagerBase<ProgressManager>
    {
        public int CoinsAmount { get; private set; }
        public List<CardBase> UnlockedCards { get; } = new List<CardBase>();
        public List<CardBase> LockedCards { get; } = new List<CardBase>();

        protected override void Awake()
        {
            // Singlenton
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            // DontDestroyOnLoad applies to root objects, so the object is detached from its parent
            // first.
            transform.parent = null;
            DontDestroyOnLoad(gameObject);

            // GetInt returns 0 for a missing key, so a first run starts with no coins.
            CoinsAmount = PlayerPrefs.GetInt("CoinsAmount");
            LoadUnlockedCards();
        }

        public void UnlockCard(CardBase card)
        {
            // The card's EditorName is its PlayerPrefs key, and 1 marks it as unlocked.
            PlayerPrefs.SetInt(card.EditorName, 1);
            UnlockedCards.Add(card);
            LockedCards.Remove(card);
            int cardCost = 1000;
            // Every unlock costs a flat 1000 coins. Nothing here checks the balance, so the total
            // can go negative.
            AddCoins(-cardCost);
        }

        public void AddCoins(int addedAmount)
        {
            CoinsAmount += addedAmount;
            // Saved on every change, including negative amounts.
            PlayerPrefs.SetInt("CoinsAmount", CoinsAmount);
        }

        /// <summary>
        /// Reset cards locked unlocked cards.
        /// </summary>
        public void ResetCardsProgressDebug()
        {
            foreach (CardBase card in UnlockedCards)
            {
                // Only cards unlocked through a PlayerPrefs flag are reset. Default cards stay
                // unlocked.
                if (!card.IsUnlockedByDefault && PlayerPrefs.GetInt(card.EditorName) == 1)
                {
                    PlayerPrefs.SetInt(card.EditorName, 0);
                }
            }
            // The lists are rebuilt from resources, so the flags just written take effect at once.
            UnlockedCards.Clear();
            LockedCards.Clear();
            LoadUnlockedCards();
        }

        private void LoadUnlockedCards()
        {
            CardBase[] cards = Resources.LoadAll<CardBase>("Cards/Player");
            foreach (CardBase card in cards)
            {
                if (card.IsUnlockedByDefault || PlayerPrefs.GetInt(card.EditorName) == 1)
                {
                    UnlockedCards.Add(card);
                }
                else
                {
                    LockedCards.Add(card);
                }
            }
        }
    }
}
