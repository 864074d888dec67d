/*
 * Moves a character by lifting it, sliding it horizontally at the raised height and setting it
 * down, all as position feedbacks from one spawned prefab. Initialize must run before MoveStart,
 * because MoveStart uses the feedback references that Initialize fills in.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.Events;

namespace Grad.Models.ScriptableObjects.Effects
{
    [CreateAssetMenu(fileName = "NewTeleportMoveEffect", menuName = "Scriptable Objects/Effects/Teleport move effect")]
    public class TeleportMoveEffect : MoveEffectBase
    {
        [SerializeField]
        private float _effectFloatHeight;

        [Space]
        [SerializeField]
        private Transform _feedbackPrefab;

        [SerializeField]
        private MMFeedbacks _feedbacks;
        
        private MMFeedbackPosition _takeOffFeedback;
        private MMFeedbackPosition _horizontalMoveFeedback;
        private MMFeedbackPosition _landingFeedback;

        public override void Initialize(Transform character)
        {
            _feedbacks = Instantiate(_feedbackPrefab, character).GetComponent<MMFeedbacks>();

            // The prefab must contain position feedbacks labelled exactly Take off, Horizontal
            // move and Landing; a missing one leaves its field null, and a later access to it
            // throws.
            _takeOffFeedback = (MMFeedbackPosition)_feedbacks.Feedbacks.Find(feedback => feedback.Label == "Take off");
            _horizontalMoveFeedback = (MMFeedbackPosition)_feedbacks.Feedbacks.Find(feedback => feedback.Label == "Horizontal move");
            _landingFeedback = (MMFeedbackPosition)_feedbacks.Feedbacks.Find(feedback => feedback.Label == "Landing");

            _feedbacks.Feedbacks.FindAll(feedback => feedback is MMFeedbackPosition).ForEach(feedback => 
            ((MMFeedbackPosition)feedback).AnimatePositionTarget = character.gameObject);

            _takeOffFeedback.DestinationPosition.y = _effectFloatHeight;
            _landingFeedback.DestinationPosition.y = -_effectFloatHeight;
        }

        public override void MoveStart(Transform character, Vector3 destination, UnityAction onComplete)
        {
            // Keeps the slide at float height: a character at y 0.5 with a height of 2 gets a
            // destination y of 2.5.
            destination.y = character.transform.position.y + _effectFloatHeight;

            _horizontalMoveFeedback.DestinationPosition = destination;

            _feedbacks.PlayFeedbacks();
            _feedbacks.Events.OnComplete.AddListener(onComplete);

            // Clears every completion listener once playback ends, so a later MoveStart does not
            // run this call's callback again.
            _feedbacks.Events.OnComplete.AddListener(() => _feedbacks.Events.OnComplete.RemoveAllListeners());
        }
    }
}
