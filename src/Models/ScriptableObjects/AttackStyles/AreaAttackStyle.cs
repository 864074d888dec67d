/*
 * Plays the sound, spawns the attack prefab at the caster's centre, then applies base-class damage
 * after one delay while releasing the caller after a separate one.
 */
using System.Threading.Tasks;
using Grad.InGame;
using Grad.InGame.Elements;
using UnityEngine;

namespace Grad.Models.ScriptableObjects.AttackStyles
{
     [CreateAssetMenu(fileName = "AreaAttackStyle", menuName = "Scriptable Objects/Styles/Attack/Area attack")]
     public class AreaAttackStyle : AttackStyleBase
     {
          [SerializeField] private float _releaseDelay;
          [SerializeField] private float _dealDamageDelay;
          [Space] [SerializeField] private GameObject _attackPrefab;
          [SerializeField] private bool _instantiateForAllDirections;

          public override async Task Attack(CharacterBase caster, MapTile[] tiles, MapTile centerTile)
          {
               PlaySound();
               
               void InstantiateObject(Quaternion rotation)
               {
                    var obj = Instantiate(_attackPrefab, caster.CenterPoint, rotation);
                    // Each spawned effect removes itself after 10 seconds.
                    Destroy(obj, 10f);
               }

               if (_instantiateForAllDirections)
               {
                    for (int i = 0; i < 4; i++)
                    {
                         // Four copies are rotated 0, 90, 180 and 270 degrees about Y on top of
                         // the prefab's own rotation.
                         InstantiateObject(_attackPrefab.transform.rotation * Quaternion.Euler(0, 90 * i, 0));
                    }
               }
               else
               {
                    InstantiateObject(_attackPrefab.transform.rotation);
               }

               // The damage is scheduled but not awaited, so the returned task ends after the
               // release delay alone. With a release delay of 0.5 and a damage delay of 1.2,
               // damage lands 0.7 seconds after the caller resumes. Seconds are truncated to whole
               // milliseconds.
               Task.Delay((int) (_dealDamageDelay * 1000)).GetAwaiter().OnCompleted(() =>
               {
                    base.Attack(caster, tiles, centerTile);
               });

               await Task.Delay((int) (_releaseDelay * 1000));
          }
     }
}
