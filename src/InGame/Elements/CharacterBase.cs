/*
 * Shared base for characters on the map. It holds a movement style, a common animation style,
 * health stats and a rotation angle, and it handles incoming damage. On Start it keeps the
 * rigidbody from sleeping, binds the common style to this character and fills health to the
 * maximum. Each TakeDamageAsync call removes one point, then either plays the hurt path or hands
 * off to the subclass's death.
 */
using Grad.Models.ScriptableObjects;
using Grad.Util;
using Grad.Util.Enums;

using System;
using System.Threading.Tasks;

using UnityEngine;

namespace Grad.InGame.Elements
{
    public abstract class CharacterBase : MapElement
    {
        [Header("Styles")]
        [SerializeField] protected MoveStyle _moveStyle;
        [SerializeField] protected CommonStyle _commonStyle;

        public float RotationAngle { get; set; }

        [field: Header("Character stats")]
        [field: SerializeField] public int MaxHealth { get; protected set; }
        [field: SerializeField] public int CurrentHealth { get; protected set; }
        [field: SerializeField] public int MoveRange { get; protected set; }

        protected override void Start()
        {
            base.Start();

            // A zero sleep threshold stops the physics engine from putting this body to sleep.
            GetComponent<Rigidbody>().sleepThreshold = 0;

            // The serialized style is replaced by the result of InitializeInstance for this
            // character, and every later animation call goes through that result.
            _commonStyle = _commonStyle.InitializeInstance(this);

            // Health is reset here, so any CurrentHealth value set in the inspector is overwritten
            // by MaxHealth.
            CurrentHealth = MaxHealth;
        }

        public virtual async Task RotateToAnimAsync(BlueprintDirection direction)
        {
            await _moveStyle.RotateAsync(this, direction);
        }

        public async Task TakeDamageAsync()
        {
            // A character already dead ignores further hits, so it dies only once.
            if (CurrentHealth <= 0)
            {
                return;
            }

            // Each hit costs one point; at zero the character dies and no hurt animation plays.
            if (--CurrentHealth <= 0)
            {
                await DieAsync();
            }
            else
            {
                OnTakeDamage();
                await _commonStyle.TakeDamageAnimAsync();
            }
        }

        public abstract void OnTakeDamage();

        protected abstract Task DieAsync();

        public virtual async Task SpawnAnimAsync()
        {
            await _commonStyle.SpawnAnimAsync();
        }
    }
}
