/*
 * A homing skull attack. It appears three units above the caster's tile, scales up from zero and
 * starts flying in a random, mostly upward direction. After _followDelay seconds it steers toward
 * its target character with a growing turn rate. It aims above the target's center and lowers that
 * aim over time, so it approaches in an arc. Hitting the target, or losing it, releases the
 * awaiting caller and destroys the skull. Every destruction spawns ending particles that are
 * removed after five seconds.
 */
using Grad.InGame.Elements;
using UnityEngine;

namespace Grad.InGame.Attacks
{
    [SelectionBase]
    public class TileAttackSkull : TileAttackBase
    {
        [SerializeField] private float _moveSpeed;

        [Header("Start")]
        [SerializeField] private float _followDelay;
        [SerializeField] private float _scaleDelay;
        [SerializeField] private float _randomDirectionRadius;
        [Header("Rotation")]
        [SerializeField] private float _rotationSpeed;
        [SerializeField] private float _rotationSpeedStartGain; // once rotation starts (after delay)
        [SerializeField] private float _rotationSpeedPernamentGain; // rotation speed will start scaling up overall
        [Header("Target Y offset")]
        [SerializeField] private float _targetOffsetY;
        [SerializeField] private float _targetOffsetYDecaySpeed; // once rotation starts (after delay)

        [Space]
        [SerializeField] private GameObject _endingParticles;

        private CharacterBase _characterToAttack;
        private float _followDelayTime;
        /// <summary>
        /// Starts at zero, so homing begins without turning and ramps up from there.
        /// </summary>
        private float _currentRotationSpeed;
        private float _currentTargetOffsetY;

        protected override void Initialize(CharacterBase caster, MapTile targetTile)
        {
            transform.localScale = Vector3.zero;
            transform.LeanScale(Vector3.one, _scaleDelay).setEase(LeanTweenType.easeInOutSine);

            transform.position = caster.CurrentMapTile.transform.position + Vector3.up * 3;
            _characterToAttack = targetTile.Content as CharacterBase;

            // Absolute time at which homing begins; Update compares it with Time.time.
            _followDelayTime = Time.time + _followDelay;
            // The circle offset tilts an upward vector. For example, radius 0.5 gives a start
            // direction within about 27 degrees of straight up, since the horizontal part is at
            // most 0.5 against a vertical part of 1.
            Vector2 randomDirectionInCircle = Random.insideUnitCircle * _randomDirectionRadius;
            Vector3 startDirection = new(randomDirectionInCircle.x, 1, randomDirectionInCircle.y);
            transform.rotation = Quaternion.LookRotation(startDirection);
        }

        private void Start()
        {
            // Runs before the first Update, so homing starts from the full configured aim offset.
            _currentTargetOffsetY = _targetOffsetY;
        }

        public override TileAttackBase CreateInstance(CharacterBase caster, MapTile targetTile)
        {
            // this one doesn't target empty maptiles
            if (targetTile.Content is CharacterBase character)
            {
                // A null result means no skull and nothing to await, so callers must check it
                // before calling AttackAsync.
                return base.CreateInstance(caster, targetTile);
            }

            return null;
        }

        private void Update()
        {
            transform.position += transform.forward * _moveSpeed * Time.deltaTime;

            //Rotate after the delay
            if (_followDelayTime < Time.time)
            {
                // A target destroyed before the skull reaches it ends the attack here.
                if (!_characterToAttack)
                {
                    Release();
                    Destroy(gameObject);
                    return;
                }

                // The turn rate grows by _rotationSpeedStartGain per second up to a cap, and the
                // cap itself rises every homing frame. For example, gain 90 and cap 180 reach the
                // cap after two seconds, after which the cap keeps growing.
                _currentRotationSpeed = Mathf.Min(_currentRotationSpeed + _rotationSpeedStartGain * Time.deltaTime, _rotationSpeed);
                _rotationSpeed += _rotationSpeedPernamentGain * Time.deltaTime;

                // The aim height falls linearly and stops at zero. For example, offset 2 with
                // decay 1 per second reaches the target's center after two seconds of homing.
                _currentTargetOffsetY = Mathf.Max(_currentTargetOffsetY - _targetOffsetYDecaySpeed * Time.deltaTime, 0);
                Vector3 worldTargetPos = _characterToAttack.CenterPoint + Vector3.up * _currentTargetOffsetY;
                // RotateTowards turns at most _currentRotationSpeed times the frame time in
                // degrees toward the aim point, so the skull curves instead of snapping.
                var targetRotation = Quaternion.LookRotation(worldTargetPos - transform.position);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, _currentRotationSpeed * Time.deltaTime);
            }
        }

        private void OnDrawGizmosSelected()
        {
            MyDebug.DrawCross(_characterToAttack.transform.position + Vector3.up * _currentTargetOffsetY, .3f, Color.red);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only the chosen target counts; any other character the skull touches is ignored.
            if (collision.gameObject.TryGetComponent(out CharacterBase character) && _characterToAttack == character)
            {
                character.TakeDamageAsync();
                // The attack ends when the skull hits, or when its target is gone (see Update).
                Release();
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // Runs on every destruction path, whether the skull hit its target or lost it, so the
            // particles appear at the skull's last position either way.
            Destroy(Instantiate(_endingParticles, transform.position, Quaternion.identity), 5f);
        }
    }
}
