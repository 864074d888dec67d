/*
 * Animates a coin icon. It grows in from zero scale and falls under gravity for a set time, then
 * homes in on the UI manager's coin destination and destroys itself within 10 units of it.
 * Destruction credits the coin to the player manager.
 */
using Grad.Util;
using Grad.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Grad.InGame.UI
{
	public class CoinUI : MonoBehaviour
	{
		[SerializeField] private Vector2 _destinationPosition;
		
		[Header("Start")]
		[SerializeField] private float _growTime;
		[SerializeField] private float _startFallDuration;
		[SerializeField] private Vector2 _startFallSpeed;
		[SerializeField] [Range(0f, 1f)] private float _startFallSpeedRandomRange;
		[SerializeField] private float _gravity;

		[Header("Follow")]
		[SerializeField] private float _moveSpeed;
		[SerializeField] private float _gravityFallback;
		
		[Header("Components")]
		[SerializeField] private RectTransform _rectTransformComponent;

		private Vector2 _fallSpeed;
		private float _startFallTimer;

		private void Start()
		{
			_destinationPosition = ManagerBase<UIManager>.Instance.CoinDestinationPosition;
			transform.SetAsFirstSibling();
			// Picks left or right at random; with a random range of 0.5, each launch speed
			// component is scaled by a value from 0.5 to 1.
			float dirKoef = Random.value > .5f ? 1 : -1;
			_fallSpeed = new Vector2(
			_startFallSpeed.x * Random.Range(_startFallSpeedRandomRange, 1f) * dirKoef,
			_startFallSpeed.y * Random.Range(_startFallSpeedRandomRange, 1f));

			_startFallTimer = Time.time + _startFallDuration;
			transform.localScale = Vector3.zero;

			transform.LeanScale(Vector3.one, _growTime).setEaseInOutCirc();
		}
		private void Update()
		{
			if (Time.time > _startFallTimer)
			{
				CheckFinish();
				_rectTransformComponent.anchoredPosition =
					Vector2.Lerp(_rectTransformComponent.anchoredPosition, _destinationPosition,
						_moveSpeed * Time.deltaTime);
				
				// Dividing by a value above one every frame makes the leftover launch velocity
				// fade out while the coin homes in.
				_fallSpeed /= _gravityFallback;
			}
			else
			{
				_fallSpeed -= Vector2.up * (_gravity * Time.deltaTime);
			}
			
			_rectTransformComponent.anchoredPosition += _fallSpeed * Time.deltaTime;
		}
		
		private void OnDestroy()
		{
			// This runs on any destruction of the object, so the credit does not depend on
			// reaching the destination alone.
			ManagerBase<PlayerManager>.Instance.ObtainCoin();
		}

		private void CheckFinish()
		{
			if (Vector2.Distance(_rectTransformComponent.anchoredPosition, _destinationPosition) < 10f)
				Destroy(gameObject);
		}
	}
}
