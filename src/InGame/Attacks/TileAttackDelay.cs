/*
 * Places the attack on the target tile and releases its awaiting caller after _releaseDelay
 * seconds. Separately, after _dealDamageDelay seconds, it damages whichever character occupies the
 * tile at that moment.
 */
using Grad.InGame.Elements;
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.InGame.Attacks
{
    public class TileAttackDelay : TileAttackBase
    {
        [SerializeField] private float _releaseDelay;
        [SerializeField] private float _dealDamageDelay;

        protected override async void Initialize(CharacterBase caster, MapTile targetTile)
        {
            transform.position = targetTile.StandPoint;

            // release the calling method once the animation is done playing
            Task.Delay((int)(_releaseDelay * 1000)).GetAwaiter().OnCompleted(Release);

            // check the content after delay
            await Task.Delay((int)(_dealDamageDelay * 1000));

            // The tile is read only after the wait, so the hit lands on whoever occupies the tile
            // then, not at cast time.
            if (targetTile.Content is CharacterBase character)
            {
                character.TakeDamageAsync();
            }
        }
    }
}
