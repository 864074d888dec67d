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

        internal static float Evaluate(AnimationCurve curve, float t, float fallback)
        {
            return curve != null ? curve.Evaluate(t) : fallback;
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

    // Moves the target's world position to DestinationPosition (added to the start when
    // RelativePosition), following Curve (0 = start, 1 = destination; linear when null).
    public class MMFeedbackPosition : MMFeedback
    {
        public GameObject AnimatePositionTarget;
        public Vector3 DestinationPosition;
        public bool RelativePosition = true;
        public AnimationCurve Curve;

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
            float f = Evaluate(Curve, t, t);
            if (_target != null)
            {
                _target.position = t >= 1f && f == 1f ? _end : _start + (_end - _start) * f;
            }
        }
    }

    // Turns the target by RotationOffset (local euler degrees) scaled by Curve, and back to its
    // start rotation at the end (Curve null: a sine bump 0 -> 1 -> 0).
    public class MMFeedbackRotation : MMFeedback
    {
        public Transform AnimateRotationTarget;
        public Vector3 RotationOffset;
        public AnimationCurve Curve;

        Transform _target;
        Quaternion _start;

        internal override void Play()
        {
            _target = AnimateRotationTarget != null ? AnimateRotationTarget : Owner != null ? Owner.transform : null;
            if (_target != null)
            {
                _start = _target.localRotation;
            }
        }

        internal override void Animate(float t)
        {
            if (_target != null)
            {
                _target.localRotation = t >= 1f ? _start : _start * Quaternion.Euler(RotationOffset * Evaluate(Curve, t, Mathf.Sin(Mathf.PI * t)));
            }
        }
    }

    // Multiplies the target's start scale by ScaleCurve, and restores it at the end
    // (ScaleCurve null: a bump 1 -> 1.2 -> 1).
    public class MMFeedbackScale : MMFeedback
    {
        public Transform AnimateScaleTarget;
        public AnimationCurve ScaleCurve;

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
                _target.localScale = t >= 1f ? _start : _start * Evaluate(ScaleCurve, t, 1f + 0.2f * Mathf.Sin(Mathf.PI * t));
            }
        }
    }
}
