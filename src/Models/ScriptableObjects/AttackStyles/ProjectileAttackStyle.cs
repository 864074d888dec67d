/*
 * Spawns a projectile at the caster's position and rotation and gives it the caster plus the
 * characters found on the target tiles. It optionally applies base-class damage after a delay,
 * then waits a further fixed TaskUtil delay before returning.
 */
using System.Threading.Tasks;
using Grad.InGame;
using Grad.InGame.Attacks;
using Grad.InGame.Elements;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Grad.Models.ScriptableObjects.AttackStyles
{
     [CreateAssetMenu(fileName = "NewProjectileAttackStyle", menuName = "Scriptable Objects/Styles/Attack/Projectile")]
     public class ProjectileAttackStyle : AttackStyleBase
     {
          [SerializeField] private bool _dealDamage;
          [SerializeField] private float _dealDamageDelay;
          [SerializeField] private AttackProjectile _projectilePrefab;

          public override async Task Attack(CharacterBase caster, MapTile[] tiles, MapTile centerTile = null)
          {
               var projectile =
                    Instantiate(_projectilePrefab, caster.transform.position, caster.transform.rotation);
               
               var charactersToAttack = GetCharactersToAttack(caster, tiles);
               
               projectile.Initialize(caster, charactersToAttack); 
               
               // When this flag is off, the method applies no base damage itself.
               if (_dealDamage)
               {
                    await Task.Delay((int)(_dealDamageDelay * 1000));
                    // Unlike the other styles, damage here is awaited, so the returned task
                    // includes both delays.
                    await base.Attack(caster, tiles);
               }

               await TaskUtil.Delay(1f);
          }
     }
}
