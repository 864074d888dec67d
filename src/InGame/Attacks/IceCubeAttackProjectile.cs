/*
 * Keeps the base projectile movement and adds a spin around its own forward axis of _rotationSpeed
 * degrees per second.
 */
using UnityEngine;
using Grad.InGame.Elements;

namespace Grad.InGame.Attacks
{
    [SelectionBase]
    public class IceCubeAttackProjectile : AttackProjectile
    {
        [SerializeField] private float _rotationSpeed;

        protected override void Update()
        {
            base.Update();
            transform.rotation *= Quaternion.Euler(Vector3.forward * _rotationSpeed * Time.deltaTime);
        }
    }
}
