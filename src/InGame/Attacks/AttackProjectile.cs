/*
 * A projectile that moves each frame along its negative forward axis at _moveSpeed units per
 * second. On collision it damages a character only if that character is in the array passed to
 * Initialize. It destroys itself five seconds after Start.
 */
using UnityEngine;
using System.Linq;
using Grad.InGame.Elements;

namespace Grad.InGame.Attacks
{
    [SelectionBase]
    public class AttackProjectile : MonoBehaviour
    {
        [SerializeField] private float _moveSpeed;

        private CharacterBase[] _charactersToAttack;
        

        public void Initialize(CharacterBase caster, CharacterBase[] charactersToAttack)
        {
            _charactersToAttack = charactersToAttack;
        }

        private void Start()
        {
            Destroy(gameObject, 5);
        }

        protected virtual void Update()
        {
            transform.position += -transform.forward * _moveSpeed * Time.deltaTime;
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Initialize must have run before the first collision, because the character check
            // reads the stored array.
            if (collision.gameObject.TryGetComponent(out CharacterBase character) && _charactersToAttack.Contains(character))
            {
                character.TakeDamageAsync();
            }
        }
    }
}
