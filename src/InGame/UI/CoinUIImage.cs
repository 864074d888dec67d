/*
 * Each effect call sets the scale to the configured value and plays a sound, and Update then eases
 * the scale back to one.
 */
using Grad.Util.Helpers;
using UnityEngine;

namespace Grad.InGame.UI
{
	public class CoinUIImage : MonoBehaviour
	{
		[SerializeField] private float _animScale;
		[SerializeField] private float _animLerpTime;

		[Space]
		[SerializeField] private AudioSource _audioSourceComponent;
		
		private float _scale;

		public void ObtainCoinEffect()
		{
			_scale = _animScale;
			_audioSourceComponent.Play();
		}

		private void Update()
		{
			if (_scale == 1f)
				return;

			// Snaps to exactly 1 when close, so the equality check above stops further updates.
			if (_scale < 1.0001f)
				_scale = 1f;

			_scale = Mathf.Lerp(_scale, 1f, _animLerpTime * Time.deltaTime);
			transform.localScale = Vector3.one * _scale;
		}
	}
}
