/*
 * Abstract asset base for movement visuals: Initialize binds it to a character, and MoveStart
 * moves toward a destination and then invokes a completion callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Grad.Models.ScriptableObjects.Effects
{
    public abstract class MoveEffectBase : ScriptableObject
    {
        [SerializeField]
        protected bool _isIgnoringObstacles;

        public abstract void Initialize(Transform character);

        public abstract void MoveStart(Transform character, Vector3 destination, UnityAction onComplete);

        public bool IsIgnoringObstacles => _isIgnoringObstacles;
    }
}
