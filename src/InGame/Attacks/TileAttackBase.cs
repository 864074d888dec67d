/*
 * Base for attacks aimed at a tile. CreateInstance clones this prefab and runs the subclass's
 * Initialize on the clone. AttackAsync then lets a caller wait until the subclass calls Release.
 */
using Grad.InGame.Elements;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.InGame.Attacks
{
    [SelectionBase]
    public abstract class TileAttackBase : MonoBehaviour
    {
        private SemaphoreSlim _semaphore;

        protected abstract void Initialize(CharacterBase caster, MapTile targetTile);

        public virtual TileAttackBase CreateInstance(CharacterBase caster, MapTile targetTile)
        {
            TileAttackBase instance = Instantiate(this);
            instance.Initialize(caster, targetTile);
            return instance;
        }

        public async Task AttackAsync()
        {
            // Initial count 0 and maximum 1: the wait blocks until one Release, and a second
            // Release before another wait exceeds the maximum.
            _semaphore = new SemaphoreSlim(0, 1);

            await _semaphore.WaitAsync();
        }

        /// <summary>
        /// Release <see cref="AttackAsync"/> once it's time has completed.
        /// </summary>
        public void Release()
        {
            _semaphore.Release();
        }
    }
}
