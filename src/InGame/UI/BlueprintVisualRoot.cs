/*
 * Copies the inspector skew into the image's horizontal skew every frame, in edit mode too, so
 * changes show live.
 */
using UnityEngine;

namespace Grad.InGame.UI
{
     [ExecuteInEditMode]
     public class BlueprintVisualRoot : MonoBehaviour
     {
          [Range(0, 150)] [SerializeField] private float _skew;

          [SerializeField] private SkewedImage _skewedImage;

          private void Update()
          {
               _skewedImage.SkewAmount = new Vector2(_skew, 0);
          }
     }
}
