/*
 * Animates a character walking a tile path and turning to face directions. It uses LeanTween
 * tweens and makes them awaitable by releasing a SemaphoreSlim from each tween's completion
 * callback. MoveAsync moves one tile at a time, and each step turns first and then hops. The
 * character's CurrentMapTile, RotationAngle and transform parent are updated as it goes. Tile
 * occupancy is cleared before the walk and set on the final tile after it.
 */
using Grad.InGame;
using Grad.InGame.Elements;
using Grad.Util;
using Grad.Util.Enums;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.Models.ScriptableObjects
{
    [CreateAssetMenu(fileName = "NewMoveStyle", menuName = "Scriptable Objects/Styles/Move Style")]
    public class MoveStyle : ScriptableObject
    {
        #region Fields
        [Header("Move animation")]
        [SerializeField]
        protected float _moveAnimDuration;
        [SerializeField]
        protected AnimationCurve _moveAnimHorizontalCurve;

        [Space]
        [SerializeField]
        protected float _moveAnimVerticalIntensity;
        [SerializeField]
        protected AnimationCurve _moveAnimVerticalCurve;

        [Header("Rotate animation")]
        [SerializeField]
        protected float _rotateAnimDuration;
        [SerializeField]
        protected AnimationCurve _rotateAnimCurve;

        [Header("TakeDamage animation")]
        [SerializeField]
        protected float _takeDamageAnimDuration;
        [SerializeField]
        protected AnimationCurve _takeDamageAnimCurve;
        #endregion

        #region Properties
        public bool IsMuted { private get; set; }
        #endregion

        #region Public methods
        public async Task MoveAsync(CharacterBase character, MapTile[] path)
        {
            // While the character walks, no tile lists it as content; with an empty path it is put
            // back on the same tile.
            character.CurrentMapTile.Content = null;
            for (int i = 0; i < path.Length; i++)
            {
                var isLast = i == path.Length - 1;
                await MoveToAsync(character, path[i], isLast);
            }
            character.CurrentMapTile.Content = character;
        }

        public async Task RotateAsync(CharacterBase character, BlueprintDirection direction)
        {
            // Enum value 0 gives 270, 1 gives 180, 2 gives 90 and 3 gives 0.
            var rotationAngle = 360 - (((int)direction + 1) * 90);
            if (rotationAngle == character.RotationAngle)
            {
                return;
            }

            // A half turn, such as 270 to 90, gets twice the duration; 0 to 270 differs by 270 and
            // keeps the normal duration.
            var multipler = Mathf.Abs(rotationAngle - character.RotationAngle) == 180 ? 2 : 1;

            // The angle is stored before the tween runs, so it reads as the target while the turn
            // is still animating.
            character.RotationAngle = rotationAngle;

            // An initial count of 0 makes WaitAsync wait until the tween's completion releases it.
            using (var semaphore = new SemaphoreSlim(0, 1))
            {

                character.transform.LeanRotate(Vector3.up * rotationAngle, _rotateAnimDuration * multipler).setEase(_rotateAnimCurve).setOnComplete(() =>
                {
                    semaphore.Release();
                });
                await semaphore.WaitAsync();
            }
        }
        #endregion

        #region Internal methods

        private async Task MoveToAsync(CharacterBase character, MapTile targetTile, bool isLast)
        {
            await RotateToAsync(character, targetTile);

            character.CurrentMapTile = targetTile;
            // Parenting the character to the target tile makes it follow whatever the tile's
            // transform does during the land tween.
            character.transform.parent = targetTile.transform;

            var oldPos = character.transform.position;

            var targetPosRelative = targetTile.StandPoint - character.transform.position;

            using(var semaphore = new SemaphoreSlim(0, 1))
            {
                LeanTween.value(0, 1, _moveAnimDuration).setOnUpdate((float val) =>
                {
                    // The position is rebuilt from the start point on every update, so the
                    // vertical offset never accumulates: moving from (0, 0, 0) toward (1, 0, 0),
                    // curve values 0.5 and 1 with an intensity of 0.3 give (0.5, 0.3, 0).
                    character.transform.position = oldPos + targetPosRelative * _moveAnimHorizontalCurve.Evaluate(val);
                    character.transform.position += Vector3.up * _moveAnimVerticalIntensity * _moveAnimVerticalCurve.Evaluate(val);
                })
                .setOnComplete(() =>
                {
                    var ltDescr = targetTile.LandAnim();
                    if (isLast)
                    {
                        // Only the last step detaches the character, and it does so once the
                        // tile's land tween ends.
                        ltDescr.setOnComplete(() => {
                            character.transform.parent = null;
                        });
                    }
                    // The semaphore is released right away, so the step's task finishes before the
                    // land tween does; on the last step, MoveAsync finishes before it as well.
                    semaphore.Release();

                    if (!IsMuted)
                    {
                        AudioManager.PlaySound("Step");
                    }
                });
                await semaphore.WaitAsync();
            }
        }

        private async Task RotateToAsync(CharacterBase character, MapTile targetTile)
        {
            // Assumes steps of one tile; a delta of (1,0) gives 270, (-1,0) gives 90, (0,1) gives
            // 180 and (0,-1) gives 0, the angles RotateAsync gives for Right, Left, Up and Down.
            var travelDelta = targetTile.MapPosition - character.CurrentMapTile.MapPosition;

            float newRotation = 90f;
            newRotation += 90 - travelDelta.x * 90;
            newRotation += travelDelta.y != 1 ? 180 : 0;
            // The modulo folds 360 back to 0, which is how a step of (0, -1) ends at 0.
            newRotation %= 360;

            if (newRotation == character.RotationAngle)
            {
                return;
            }

            var multipler = Mathf.Abs(newRotation - character.RotationAngle) == 180 ? 2 : 1;
            character.RotationAngle = newRotation;

            using (var semaphore = new SemaphoreSlim(0, 1))
            {

                character.transform.LeanRotate(Vector3.up * newRotation, _rotateAnimDuration * multipler).setEase(_rotateAnimCurve).setOnComplete(() =>
                {
                    semaphore.Release();
                });
                await semaphore.WaitAsync();
            }
        }
        #endregion 
    }
}
