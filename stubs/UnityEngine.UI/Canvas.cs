// Stand-in for the Unity engine's Canvas and CanvasGroup: sort order, alpha and the raycast flag only (plain engine stand-in, not Unity's code).
namespace UnityEngine
{
    // Draw order only: the nearest parent Canvas's sortingOrder ranks UI hits.
    public class Canvas : Behaviour
    {
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;

        // False when an enabled CanvasGroup on the object or a parent turns off raycasts.
        internal static bool Allows(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                    return false;
            }
            return true;
        }
    }
}
