/*
 * While the flag is set, resets this object's world rotation to identity in each LateUpdate, after
 * the normal updates have run.
 */
using UnityEngine;

namespace Grad.InGame.Other
{
    public class FixedRoot : MonoBehaviour
    {
        [SerializeField] private bool _overrideRotation = true;

        private void LateUpdate()
        {
            if (_overrideRotation)
                transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
