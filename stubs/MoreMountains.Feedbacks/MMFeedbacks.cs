// Stand-in for MoreMountains.Feedbacks' MMFeedbacks player (own small replacement written from the callers in src/, not the vendor's code).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Feedbacks
{
    /// <summary>
    /// Only OnComplete is given here. The library's MMFeedbacksEvents has more events, such as
    /// OnPlay.
    /// </summary>
    [Serializable]
    public class MMFeedbacksEvents
    {
        public UnityEvent OnComplete = new UnityEvent();
    }

    // Plays its listed feedbacks, each after its own delay for its own duration, then raises
    // Events.OnComplete once (never during the PlayFeedbacks call itself).
    public class MMFeedbacks : MonoBehaviour
    {
        public List<MMFeedback> Feedbacks = new List<MMFeedback>();
        public MMFeedbacksEvents Events = new MMFeedbacksEvents();

        bool _initialized;
        bool _playing;
        float _startTime;
        int _startFrame;
        Run[] _runs = new Run[0];

        class Run
        {
            public MMFeedback Feedback;
            public bool Started;
            public bool Done;
        }

        public void Initialization()
        {
            Initialization(gameObject);
        }

        public void Initialization(GameObject owner)
        {
            _initialized = true;
            foreach (var feedback in Feedbacks)
            {
                if (feedback != null)
                {
                    feedback.Owner = owner;
                }
            }
        }

        /// <summary>
        /// Only the no-argument form is given here. The library also has PlayFeedbacks(Vector3
        /// position, float intensity).
        /// </summary>
        public void PlayFeedbacks()
        {
            if (!_initialized)
            {
                Initialization();
            }
            // A replay first brings the feedbacks still running to their end.
            foreach (var run in _runs)
            {
                if (run.Started && !run.Done && run.Feedback != null)
                {
                    EngineHost.Guard(() => run.Feedback.Animate(1f));
                }
            }
            _runs = Feedbacks.Where(feedback => feedback != null).Select(feedback => new Run { Feedback = feedback }).ToArray();
            _playing = true;
            _startTime = Time.time;
            _startFrame = Time.frameCount;
            Advance(0f);
        }

        void Update()
        {
            if (_playing && Time.frameCount != _startFrame)
            {
                Advance(Time.time - _startTime);
            }
        }

        void Advance(float elapsed)
        {
            var runs = _runs;
            bool allDone = true;
            foreach (var run in runs)
            {
                var feedback = run.Feedback;
                if (run.Done || feedback == null)
                {
                    continue;
                }
                if (!run.Started)
                {
                    if (elapsed < feedback.InitialDelay)
                    {
                        allDone = false;
                        continue;
                    }
                    run.Started = true;
                    EngineHost.Guard(feedback.Play);
                }
                float t = feedback.Duration > 0f ? Mathf.Clamp01((elapsed - feedback.InitialDelay) / feedback.Duration) : 1f;
                run.Done = t >= 1f;
                allDone &= run.Done;
                EngineHost.Guard(() => feedback.Animate(t));
                if (runs != _runs)
                {
                    return; // a callback restarted the sequence
                }
            }
            if (allDone && Time.frameCount != _startFrame)
            {
                _playing = false;
                EngineHost.Guard(Events.OnComplete.Invoke);
            }
        }
    }
}
