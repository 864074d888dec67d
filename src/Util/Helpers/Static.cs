/*
 * Static helpers and constants: lazy lookups that fill a caller's backing field on first use and
 * warn when nothing is found, plus shared layer masks, colours and asset or menu paths. Each
 * lookup takes the field by ref and runs its search only while the field is null. It then returns
 * the field, so later calls reuse the cached reference.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Grad.Util.Helpers
{
    //https://docs.unity3d.com/ScriptReference/Events.UnityAction.html
    [System.Diagnostics.DebuggerStepThrough]
    public static class Static
    {
        #region Constants
        public const float LERP_TOLERATION = 0.0001f;
        #endregion

        #region Scene helpers
        /// <summary>
        /// Finds an active loaded object of type T the first time and caches it in the given field.
        /// </summary>
        public static T GetInstanceProperty<T>(ref T instanceVariable)
            where T : MonoBehaviour
            => 
                GetProperty(ref instanceVariable, () => Object.FindObjectOfType<T>(), $"{nameof(GetInstanceProperty)}() instance (singleton) of type {typeof(T)} was not found.");

        /// <summary>
        /// The setter action has to assign the same field that is passed here; no warning is
        /// logged, because no message is given.
        /// </summary>
        public static T GetSetterProperty<T>(ref T componentVariable, UnityAction setterAction) =>
            GetProperty(ref componentVariable, () => setterAction.Invoke());

        /// <summary>
        /// GameObject.Find returns null when no active object has that name; the result is then
        /// null and a warning is logged.
        /// </summary>
        public static T GetObjectByNameProperty<T>(ref T componentVariable, string gameObjectName)
            where T : Component => 
            GetProperty(ref componentVariable, () => GameObject.Find(gameObjectName)?.GetComponent<T>(), $"{nameof(GetObjectByNameProperty)}() instance (singleton) of name " +
                $"{gameObjectName} was not found.");
        /// <summary>
        /// GameObject overload: it caches the found object itself rather than a component on it.
        /// </summary>
        public static GameObject GetObjectByNameProperty(ref GameObject componentVariable, string gameObjectName)
            => GetProperty(ref componentVariable, () => GameObject.Find(gameObjectName), $"{nameof(GetObjectByNameProperty)}() instance (singleton) of name " +
                $"{gameObjectName} was not found.");

        #region Helpers
        /// <summary>
        /// UnityAction overload: the action returns nothing, so the result is read back through the
        /// ref after the action runs.
        /// </summary>
        static T GetProperty<T>(ref T referedVariable, UnityAction getPropertyAction, string errorMessage = "")
        {
            if (referedVariable == null)
            {
                getPropertyAction();

                // Warns only when a message was supplied.
                if (referedVariable == null && !string.IsNullOrEmpty(errorMessage))
                {
                    Debug.LogWarning(errorMessage);
                }
            }
            return referedVariable;
        }
        /// <summary>
        /// Lambdas that return a value bind to this Func overload, which stores the result in the
        /// field itself.
        /// </summary>
        static T GetProperty<T>(ref T referedVariable, System.Func<T> getPropertyAction, string errorMessage = "")
        {
            if (referedVariable == null)
            {
                referedVariable = getPropertyAction();

                if (referedVariable == null && !string.IsNullOrEmpty(errorMessage))
                {
                    Debug.LogWarning(errorMessage);
                }
            } 
            return referedVariable;
        }
        #endregion
        #endregion

        public static class LayerMasks
        {
            /// <summary>
            /// Computed once, in the nested class's static initialization.
            /// </summary>
            public static readonly int DIRECTION_INPUT = LayerMask.GetMask("DirectionInput");
        }

        public static class Colors
        {
            #region TILE
            /// <summary>
            /// Colours are RGBA bytes, and every alpha in this class is 255, which is fully opaque.
            /// </summary>
            public static readonly Color32 TILE_DEFAULT = new(255, 190, 34, 255);
            public static readonly Color32 TILE_CHOOSE = new(232, 251, 255, 255);
            public static readonly Color32 TILE_HIGHLIGHT = new(255, 248, 32, 255);
            public static readonly Color32 TILE_ATTACK = new(222, 29, 29, 255);
            #endregion

            public static class BlueprintVisual
            {
                public static readonly Color32 ATTACK = new(230, 76, 59, 255);
                public static readonly Color32 HIGHLIGHT = new(255, 236, 99, 255);
                public static readonly Color32 PLAYER = new(101, 200, 69, 255);
            }
        }

        public static class Paths
        {
            public static class Assets
            {
                /// <summary>
                /// Project-relative folders end in a slash, so a file name can be appended
                /// directly.
                /// </summary>
                public const string CARDS = "Assets/Instances/Cards/";
                public const string BLUEPRINTS = "Assets/Instances/Blueprints/";
                public const string BLUEPRINTS_VISUALS = "Assets/Graphics/Sprites/BlueprintVisuals/";
                public const string BLUEPRINT_TILE_SPRITE = "Assets/Graphics/Util/BlueprintTile.psd";
            }
            public static class ScriptableObjects
            {
                /// <summary>
                /// Menu prefixes that match the CreateAssetMenu paths; for example, the Styles
                /// prefix matches the style assets' menu names.
                /// </summary>
                public const string ROOT = "Scriptable Objects/";
                public const string SETTINGS = "Scriptable Objects/Settings/";
                public const string CARDS = "Scriptable Objects/Cards/";
                public const string EFFECTS = "Scriptable Objects/Effects/";

                public const string STYLES_ROOT = "Scriptable Objects/Styles/";
                public const string STYLES_ATTACK = "Scriptable Objects/Styles/Attack/";
                public const string STYLES_COMMON_ANIM = "Scriptable Objects/Styles/Common Style Animations/";
            }
        }
    } 
}
