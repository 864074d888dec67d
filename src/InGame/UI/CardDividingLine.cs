/*
 * Fades a dividing line's canvas group toward a target alpha, and scrolls its material texture
 * while the line is shown or still fading. Show sets the target and picks the approach rate, which
 * is the base lerp value when fading in and that value times the fade multiplier when fading out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Grad.InGame.UI
{
     public class CardDividingLine : MonoBehaviour
     {
          [SerializeField] private float _lineScrollSpeed;
          [SerializeField] private float _lerpValue;
          [SerializeField] private float _fadeMultiplier;

          [Space] [SerializeField] private Material _material;

          [Space] [SerializeField] private Image _dividingLineImage;
          [SerializeField] private CanvasGroup _canvasGroupComponent;

          private float _targetAlpha;
          private float _currentLerpValue;

          private float _alpha;
          private bool _isShowing;
          

          private void Start()
          {
               _canvasGroupComponent.alpha = 0;
          }

          private void Update()
          {
               var transit = _alpha != _targetAlpha;

               if (_isShowing || transit)
               {
                    // The offset grows with time, so the texture scrolls continuously. It stops
                    // once hidden and fully faded.
                    _material.SetTextureOffset("_MainTex", new Vector2(Time.time * _lineScrollSpeed, 0));
               }

               if (transit)
               {
                    // When alpha is within 0.0001 of the target, it snaps to 1 or 0. That value
                    // equals the target set by Show, so the next frame sees no transition.
                    if (Mathf.Abs(_targetAlpha - _alpha) < 0.0001f)
                    {
                         _alpha = _isShowing ? 1 : 0;
                    }
                    
                    // Each frame closes a fraction rate × deltaTime of the remaining gap. For
                    // example, a rate of 5 at 60 fps closes about 8% per frame. Lerp clamps the
                    // fraction at 1.
                    _alpha = Mathf.Lerp(_alpha, _targetAlpha, _currentLerpValue * Time.deltaTime);
                    _canvasGroupComponent.alpha = _alpha;
               }
          }

          public void Show(bool value)
          {
               _isShowing = value;

               if (value)
               {
                    _currentLerpValue = _lerpValue;
                    _targetAlpha = 1;
               }
               else
               {
                    _currentLerpValue = _lerpValue * _fadeMultiplier;
                    _targetAlpha = 0;
               }
          }
     }
}
