/*
 * Abstract asset base for attack visuals, played as an awaitable animation at a world position
 * with a non-negative damage delay.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.Models.ScriptableObjects.Effects
{
    public abstract class AttackEffectBase : ScriptableObject
    {
        [field: SerializeField, Min(0)]
        public float DealDamageFrameDelay { get; private set; }

        public abstract Task AttackAnimAsync(Vector3 position);
    }
}
