/*
 * Shows one card's name, illustration and blueprint sprite, and keeps the card so that
 * CardPlayerUI can pass it on when it is played.
 */
using Grad.Models.ScriptableObjects.Cards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Grad.InGame.UI
{
	[SelectionBase]
	public class CardVisualUI : MonoBehaviour
	{
		public CardBase Card { get; private set; }
		
		[field: Space]
		[field: SerializeField] public RectTransform RectTransformComponent { get; private set; }
		
		[SerializeField] public Image _illustrationImage;
		[SerializeField] public Image _blueprintVisualImage;
		[SerializeField] public TMP_Text _titleText;

		[SerializeField] private RectTransform _darkOverlay;

		public void SetCard(CardBase card)
		{
			Card = card;

			_titleText.text = card.Name;
			_illustrationImage.sprite = card.Illustration;
			// The card's Blueprint must be set, because its sprite is read here.
			_blueprintVisualImage.sprite = card.Blueprint.BlueprintVisualSprite;
		}

		public void SetDarkOverlayActive(bool value)
		{
			_darkOverlay.gameObject.SetActive(value);
		}
	}
}
