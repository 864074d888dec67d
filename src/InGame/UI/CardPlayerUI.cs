/*
 * Drives one card in the hand: it slides in and out of view, follows the pointer while dragged,
 * and on release either hands its card to the card manager or springs back. Start captures the
 * resting and hidden positions, Show and Hide tween between them, OnPointerDown starts a drag only
 * while active, Update moves the visual, and OnPointerUp decides the outcome.
 */
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;
using Grad.Util.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Grad.InGame.UI
{
	public class CardPlayerUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler,
		IPointerDownHandler
	{
		[SerializeField] private float _dragFollowOffsetY;

		[SerializeField] private RectTransform _dragPoint;

		[Space] [SerializeField] private CardVisualUI _cardVisualUI;

		[Space] [SerializeField] private AudioSource _cardShowAudioSource;

		[Space] [SerializeField] private Canvas _canvasComponent;
		[SerializeField] private CanvasGroup _canvasGroupComponent;

		private bool _isFollowing;

		private Vector3 _startPosition;
		private Vector3 _hidePosition;

		private int _siblingIndex;
		private bool _isActive;
		private bool _isPicked;

		private void Start()
		{
			_siblingIndex = transform.GetSiblingIndex();

			RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();
			// Rebuilding the parent layout first makes the anchored position read next the
			// laid-out resting spot.
			LayoutRebuilder.ForceRebuildLayoutImmediate(parentRectTransform);
			
			_startPosition = _cardVisualUI.RectTransformComponent.anchoredPosition;
			
			// Places the card just below the parent: a parent height of 300 and a card height of
			// 200 put y at -400.
			_hidePosition = new Vector2(_startPosition.x,
			-parentRectTransform.rect.height - _cardVisualUI.RectTransformComponent.rect.height / 2f);
			
			_dragFollowOffsetY = -_dragPoint.anchoredPosition.y;

			// After 0.1 seconds the visual drops to the hidden spot and turns opaque, so cards
			// wait off-screen until Show.
			LeanTween.delayedCall(0.1f, (() =>
			{
				_cardVisualUI.RectTransformComponent.anchoredPosition = _hidePosition;
				_canvasGroupComponent.alpha = 1f;
			}));
			
			
		}

		private void Update()
		{
			if (!_isFollowing)
				return;

			// The offset comes from the drag point's height, so the pointer sits at the drag point
			// rather than at the pivot.
			Vector3 mousePosition = Input.mousePosition + Vector3.up * _dragFollowOffsetY;

			// A factor of 30 × deltaTime, about 0.48 at 60 fps, closes roughly half the gap each
			// frame.
			_cardVisualUI.RectTransformComponent.position =
				Vector3.Lerp(_cardVisualUI.RectTransformComponent.position, mousePosition, 30f * Time.deltaTime);

			_cardVisualUI.RectTransformComponent.localScale =
				Vector3.Lerp(_cardVisualUI.RectTransformComponent.localScale, Vector3.one * 1.35f, 30f * Time.deltaTime);
		}

		public void Show()
		{
			_isActive = true;

			// Cards start one after another from their sibling index; index 3 waits 0.3 seconds,
			// and the show sound plays when the move begins.
			_cardVisualUI.RectTransformComponent.LeanMove(_startPosition, 0.5f).setEaseOutCubic()
				.setDelay(_siblingIndex * .1f).setOnStart(() => { _cardShowAudioSource.Play(); });
		}

		public void Hide()
		{
			_isActive = false;
			
			// A picked card resets itself when its fade completes, so it is left alone here.
			if (_isPicked)
				return;
			
			_cardVisualUI.RectTransformComponent.LeanMove(_hidePosition, 1f).setEaseOutCubic();
		}

		public void SetActive(bool value)
		{
			// An inactive card is darkened, and OnPointerDown ignores it.
			_cardVisualUI.SetDarkOverlayActive(!value);
			_isActive = value;
		}

		public void SetCard(CardBase card)
		{
			_cardVisualUI.SetCard(card);
		}

		public void SetSortOrder(int value)
		{
			_canvasComponent.sortingOrder = value;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!_isFollowing)
				return;

			ManagerBase<CardManager>.Instance.ShowDividingLine(false);

			_isFollowing = false;

			// A release above the drag offset height counts as playing the card; otherwise the
			// card returns.
			if (_cardVisualUI.RectTransformComponent.anchoredPosition.y > _dragFollowOffsetY)
			{
				_isPicked = true;
				
				// Raycasts stay off until the fade ends, so the card can't be grabbed again while
				// it fades.
				_canvasGroupComponent.blocksRaycasts = false;
				ManagerBase<CardManager>.Instance.PickCard(_cardVisualUI.Card);
				transform.LeanScale(transform.localScale + Vector3.one * 0.5f, 0.5f).setEaseOutCubic();
				
				// When the fade completes, the card is parked hidden, opaque and at unit scale,
				// ready for the next Show.
				_canvasGroupComponent.LeanAlpha(0f, 0.5f).setEaseOutCubic().setOnComplete((() =>
				{
					_isPicked = false;
					_canvasGroupComponent.blocksRaycasts = true;
					
					_cardVisualUI.RectTransformComponent.anchoredPosition = _hidePosition;
					_canvasGroupComponent.alpha = 1f;
					transform.localScale = Vector3.one;
				}));
			}
			else
			{
				_cardVisualUI.RectTransformComponent.LeanMove(_startPosition, 0.6f).setEaseOutCubic();
				_cardVisualUI.RectTransformComponent.LeanScale(Vector2.one, 0.6f).setEaseOutCubic();
				AudioManager.PlaySound("Card_return");
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!_isActive)
				return;
			
			ManagerBase<CardManager>.Instance.ShowDividingLine(true);

			// Cancelling the visual's tweens here stops a running Show or return move from fighting
			// the drag.
			LeanTween.cancel(_cardVisualUI.gameObject);

			_isFollowing = true;

			// Sorting order 100 draws the dragged card above the rest.
			_canvasComponent.sortingOrder = 100;
			ManagerBase<CardManager>.Instance.SetCardOrderPriority(this);
			AudioManager.PlaySound("Card_drag");
		}
	}
}
