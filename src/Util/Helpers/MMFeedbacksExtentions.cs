/*
 * Extensions for MMFeedbacks: one awaits a feedback sequence, and the other points every position,
 * rotation and scale feedback at one target object.
 */
using MoreMountains.Feedbacks;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Grad.Util.Helpers
{
    public static class MMFeedbacksExtentions
    {
        public static async Task PlayFeedbacksAsync(this MMFeedbacks feedbacks)
        {
            using (var semaphore = new SemaphoreSlim(0, 1))
            {
                UnityAction listener = () =>
                {
                    semaphore.Release();
                };
                // The listener is subscribed before playing, so a completion raised during
                // PlayFeedbacks still releases the semaphore.
                feedbacks.Events.OnComplete.AddListener(listener);

                feedbacks.PlayFeedbacks();

                await semaphore.WaitAsync();

                // Removes only this listener and leaves any other subscribers in place.
                feedbacks.Events.OnComplete.RemoveListener(listener);
            }
        }

        public static void SetAnimateTarget(this MMFeedbacks feedbacks, GameObject target)
        {
            Set<MMFeedbackPosition>(x => x.AnimatePositionTarget = target);
            Set<MMFeedbackRotation>(x => x.AnimateRotationTarget = target.transform);
            Set<MMFeedbackScale>(x => x.AnimateScaleTarget = target.transform);

            void Set<T>(System.Action<T> setAction)
                where T : MMFeedback
            {
                // OfType filters the feedback list to type T, so each setter touches only its own
                // kind of feedback.
                var currencies = feedbacks.Feedbacks.OfType<T>();
                foreach (T t in currencies)
                {
                    setAction(t);
                }
            }
        }
    }
}
