// Stand-in for Unity UI's horizontal layout group (plain engine stand-in, not Unity's code): lines up
// the active child RectTransforms left to right in sibling order, centred, after each frame's Update
// and when LayoutRebuilder.ForceRebuildLayoutImmediate asks.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
        public float spacing;

        private void LateUpdate() => Layout();

        internal void Layout()
        {
            float width = -spacing;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform rect)
                    width += rect.rect.width + spacing;
            float x = -width / 2;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf && child is RectTransform rect)
                {
                    rect.anchoredPosition = new Vector2(x + rect.rect.width / 2, 0);
                    x += rect.rect.width + spacing;
                }
            }
        }
    }
}
