/*
 * Sets the y scale to one plus a sine of time every frame. For example, intensity 0.1 swings it
 * between 0.9 and 1.1, overriding any other y scale.
 */
using UnityEngine;

namespace Grad.InGame.Menu
{
    public class EnemyWobble : MonoBehaviour
    {
        [SerializeField] private float _wobbleIntensity;
        [SerializeField] private float _wobbleSpeed;

        private void Update()
        {
            Vector3 scale = transform.localScale;
            scale.y = 1 + (Mathf.Sin(Time.time * _wobbleSpeed) * _wobbleIntensity);
            transform.localScale = scale;
        }
    }
}
