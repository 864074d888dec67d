// Stand-in for AutoLayout3D's XAxisLayoutGroup3D (own small replacement written from the callers in src/, not the vendor's code).
using System.Collections.Generic;
using UnityEngine;

namespace AutoLayout3D
{
    // Lines up the active children along local X, `spacing` apart, centred on 0; y and z are kept.
    public class XAxisLayoutGroup3D : MonoBehaviour
    {
        public float spacing = 1f;

        public void UpdateLayout()
        {
            var children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    children.Add(child);
                }
            }
            for (int i = 0; i < children.Count; i++)
            {
                var position = children[i].localPosition;
                position.x = (i - (children.Count - 1) / 2f) * spacing;
                children[i].localPosition = position;
            }
        }
    }
}
