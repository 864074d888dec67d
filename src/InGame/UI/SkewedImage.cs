/*
 * An Image drawn as a single quad whose corners are offset by a skew vector; SkewAmount marks the
 * vertices dirty to rebuild it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Grad.InGame.UI
{
    public class SkewedImage : Image
    {
        [SerializeField] private Vector2 _skew;

        public Vector2 SkewAmount
        {
            set
            {
                _skew = value;
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            Rect pixelAdjustedRect = GetPixelAdjustedRect();
            var v = new Vector4(pixelAdjustedRect.x, pixelAdjustedRect.y, pixelAdjustedRect.x + pixelAdjustedRect.width,
                pixelAdjustedRect.y + pixelAdjustedRect.height);
            Color32 color32 = color;
            // Only the rect is kept from the base mesh; a single quad replaces it, with UVs from 0
            // to 1 across the whole sprite.
            vh.Clear();
            // With rect (0,0,100,50) and skew (10,0), the corners are (-10,0), (10,50), (110,50)
            // and (90,0), so the top edge sits 20 further right than the bottom.
            vh.AddVert(new Vector3(v.x - _skew.x, v.y - _skew.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x + _skew.x, v.w - _skew.y), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z + _skew.x, v.w + _skew.y), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z - _skew.x, v.y + _skew.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
