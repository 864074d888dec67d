// Stand-in for MoreMountains.Feedbacks' feedback components (own small replacements written from the callers in src/, not the vendor's code).
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Feedbacks
{
    // One step of an MMFeedbacks sequence: starts InitialDelay seconds after play and lasts Duration.
    public class MMFeedback : MonoBehaviour
    {
        public string Label = "";
        public float InitialDelay;
        public float Duration;

        // The object the sequence was initialised for; feedbacks without a target animate it.
        public GameObject Owner { get; internal set; }

        internal virtual void Play()
        {
        }

        // t: 0..1 through the duration; 1 sets the end value.
        internal virtual void Animate(float t)
        {
        }
    }

    public class MMFeedbackEvents : MMFeedback
    {
        public UnityEvent PlayEvents = new UnityEvent();

        internal override void Play()
        {
            PlayEvents.Invoke();
        }
    }

    // Moves the target's world position linearly to DestinationPosition (added to the start when
    // RelativePosition).
    public class MMFeedbackPosition : MMFeedback
    {
        public GameObject AnimatePositionTarget;
        public Vector3 DestinationPosition;
        public bool RelativePosition = true;

        Transform _target;
        Vector3 _start;
        Vector3 _end;

        internal override void Play()
        {
            var target = AnimatePositionTarget != null ? AnimatePositionTarget : Owner;
            _target = target != null ? target.transform : null;
            if (_target == null)
            {
                return;
            }
            _start = _target.position;
            _end = RelativePosition ? _start + DestinationPosition : DestinationPosition;
        }

        internal override void Animate(float t)
        {
            if (_target != null)
            {
                _target.position = t >= 1f ? _end : _start + (_end - _start) * t;
            }
        }
    }

    // Only its target is set (by src); no prefab here uses it, so it does nothing.
    public class MMFeedbackRotation : MMFeedback
    {
        public Transform AnimateRotationTarget;
    }

    // Multiplies the target's start scale by a bump 1 -> 1.2 -> 1, and restores it at the end.
    public class MMFeedbackScale : MMFeedback
    {
        public Transform AnimateScaleTarget;

        Transform _target;
        Vector3 _start;

        internal override void Play()
        {
            _target = AnimateScaleTarget != null ? AnimateScaleTarget : Owner != null ? Owner.transform : null;
            if (_target != null)
            {
                _start = _target.localScale;
            }
        }

        internal override void Animate(float t)
        {
            if (_target != null)
            {
                _target.localScale = t >= 1f ? _start : _start * (1f + 0.2f * Mathf.Sin(Mathf.PI * t));
            }
        }
    }
}
