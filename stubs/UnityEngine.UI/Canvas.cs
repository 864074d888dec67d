// Stand-in for the Unity engine's Canvas and CanvasGroup: sort order, alpha and raycast/interaction flags only (plain engine stand-in, not Unity's code).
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
        [field: SerializeField] public bool interactable { get; set; } = true;

        // False when an enabled CanvasGroup on the object or a parent turns off raycasts (or interaction).
        internal static bool Allows(Transform t, bool raycasts)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !(raycasts ? group.blocksRaycasts : group.interactable))
                    return false;
            }
            return true;
        }
    }
}
