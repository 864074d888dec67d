/*
 * Lazily looks up a component and caches it in the caller's backing field: on the object itself,
 * or on a direct child found by name through Transform.Find. Later calls return the cached value
 * without searching again.
 */
using UnityEngine;

namespace Grad.Util.Helpers
{
    public static class GameObjectExtentions
    {
        public static T GetComponentProperty<T>(this GameObject sender, ref T componentVariable) where T : Component
        {
            // Unity's overloaded bool conversion is false for null and for destroyed objects, so a
            // destroyed cached component is looked up again.
            if (!componentVariable)
            {
                componentVariable = sender.GetComponent<T>();
            }
            return componentVariable;
        }

        public static T GetComponentProperty<T>(this GameObject sender, ref T componentVariable, string childObjectName) where T : Component
        {
            if (!componentVariable)
            {
                // Transform.Find matches a direct child by name, or a slash-separated path; if
                // nothing matches it returns null and the chained call throws.
                componentVariable = sender.transform.Find(childObjectName).GetComponent<T>();
            }
            return componentVariable;
        }

        public static GameObject GetGameObjectProperty(this GameObject sender, ref GameObject gameObjectVariable, string childObjectName)
        {
            if (!gameObjectVariable)
            {
                gameObjectVariable = sender.transform.Find(childObjectName).gameObject;
            }
            return gameObjectVariable;
        }
    }
}
