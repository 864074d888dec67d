/*
 * Asset describing an attack: it picks the opposing characters that stand on a set of tiles and
 * makes them all take damage at once, and it can play a named sound separately.
 */
using Grad.InGame;
using Grad.InGame.Elements;
using Grad.Util;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.Models.ScriptableObjects
{
    [CreateAssetMenu(fileName = "NewAttackStyle", menuName = "Scriptable Objects/Styles/Atack Style")]
    public class AttackStyleBase : ScriptableObject
    {
        [SerializeField]
        private string _soundName;

        public virtual async Task Attack(CharacterBase caster, MapTile[] tiles, MapTile centerTile = null)
        {
            var charactersToAttack = GetCharactersToAttack(caster, tiles);

            if (charactersToAttack.Length == 0)
            {
                return;
            }

            var takeDamageTasks = new Task[charactersToAttack.Length];

            for (int i = 0; i < charactersToAttack.Length; i++)
            {
                // Each damage task is started without being awaited, so all targets react
                // together; WhenAll then waits for the slowest one.
                takeDamageTasks[i] = charactersToAttack[i].TakeDamageAsync();
            }

            await Task.WhenAll(takeDamageTasks);
        }

        public CharacterBase[] GetCharactersToAttack(CharacterBase caster, MapTile[] tiles)
        {
            // An enemy caster targets players, and any other caster targets enemies.
            var targetCharacterType = caster is EnemyCharacter ? typeof(PlayerCharacter) : typeof(EnemyCharacter);
            // Skips the caster's own tile; empty tiles drop out because IsInstanceOfType returns
            // false for null.
            return tiles
                .Where(tile => tile.MapPosition != caster.CurrentMapTile.MapPosition)
                .Select(tile => tile.Content)
                .Where(character => targetCharacterType.IsInstanceOfType(character))
                .Cast<CharacterBase>()
                .ToArray();
        }

        public void PlaySound()
        {
            if (!string.IsNullOrEmpty(_soundName))
            {
                AudioManager.PlaySound(_soundName);
            }
        }
    }
}
