/*
 * Move effect whose Initialize spawns its feedback prefab as a child of the character and stores
 * that copy's MMFeedbacks in the asset's own field.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.Events;

namespace Grad.Models.ScriptableObjects.Effects
{
    public class JumpMoveEffect : MoveEffectBase
    {
        [SerializeField]
        private Transform _feedbackPrefab;

        [SerializeField]
        private MMFeedbacks _feedbacks;

        public override void Initialize(Transform character)
        {
            _feedbacks = Instantiate(_feedbackPrefab, character).GetComponent<MMFeedbacks>();
        }

        public override void MoveStart(Transform character, Vector3 destination, UnityAction onComplete)
        {
        }
    }
}
