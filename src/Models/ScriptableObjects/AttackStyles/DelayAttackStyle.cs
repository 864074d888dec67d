/*
 * Spawns the attack prefab, schedules base-class damage after one delay without awaiting it, and
 * returns after the release delay.
 */
using System.Threading.Tasks;
using Grad.InGame;
using Grad.InGame.Elements;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Grad.Models.ScriptableObjects.AttackStyles
{
     [CreateAssetMenu(fileName = "DelayAttackStyle", menuName = "Scriptable Objects/Styles/Attack/Delay attack")]
     public class DelayAttackStyle : AttackStyleBase
     {
          [SerializeField] private float _releaseDelay;
          [SerializeField] private float _dealDamageDelay;
          [Space] [SerializeField] private GameObject _attackPrefab;

          public override async Task Attack(CharacterBase caster, MapTile[] tiles, MapTile centerTile)
          {
               GameObject attack;

               if (centerTile != null)
               {
                    // With a centre tile, the effect appears at its stand point with the prefab's
                    // rotation. Otherwise it appears at the caster's centre facing the caster's
                    // way.
                    attack = Instantiate(_attackPrefab, centerTile.StandPoint, _attackPrefab.transform.rotation);
               }
               else
               {
                    attack = Instantiate(_attackPrefab, caster.CenterPoint, caster.transform.rotation);
               }

               Destroy(attack, 10f);

               TaskUtil.Delay(_dealDamageDelay).GetAwaiter().OnCompleted(() =>
               {
                    // Base damage always receives null as the centre tile, whatever was passed in.
                    base.Attack(caster, tiles, null);
               });

               await TaskUtil.Delay(_releaseDelay);
          }
     }
}
