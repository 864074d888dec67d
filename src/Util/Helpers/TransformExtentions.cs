/*
 * Copies world position, world rotation and local scale from another component's transform onto
 * this one, so parent scales can still make world sizes differ.
 */
using UnityEngine;

namespace Grad.Util.Helpers
{
    public static class TransformExtentions
    {
        public static void CopyValuesFrom(this Transform sender, Component copyComponent)
        {
            sender.position = copyComponent.transform.position;
            sender.rotation = copyComponent.transform.rotation;
            sender.localScale = copyComponent.transform.localScale;
        }
    }
}
