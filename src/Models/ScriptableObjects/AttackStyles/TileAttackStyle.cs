/*
 * Plays the sound and creates a tile attack on each tile. It waits the offset before starting each
 * instance, so the attacks begin in sequence but run overlapping. It then awaits them all plus a
 * final TaskUtil delay.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Grad.InGame;
using Grad.InGame.Attacks;
using Grad.InGame.Elements;
using UnityEngine;

namespace Grad.Models.ScriptableObjects.AttackStyles
{
     [CreateAssetMenu(fileName = "TileAttackStyle", menuName = "Scriptable Objects/Styles/Attack/Tile attack",
          order = 0)]
     public class TileAttackStyle : AttackStyleBase
     {
          [SerializeField] [Min(0)] private float _attackInstantiationTimeOffset;
          [Space] [SerializeField] private TileAttackBase _tileAttackPrefab;

          public override async Task Attack(CharacterBase caster, MapTile[] tiles, MapTile centerTile = null)
          {
               PlaySound();
               
               var tasks = new List<Task>();

               foreach (var tile in tiles)
               {
                    var tileAttackInstance = _tileAttackPrefab.CreateInstance(caster, tile);
                    
                    // Tiles for which CreateInstance returns null are skipped without adding a
                    // delay.
                    if (tileAttackInstance != null)
                    {
                         // The wait also comes before the first instance. With three instances,
                         // they start after one, two and three offsets.
                         await TaskUtil.Delay(_attackInstantiationTimeOffset);

                         // Not awaited here, so each attack runs while later ones are still being
                         // scheduled.
                         tasks.Add(tileAttackInstance.AttackAsync());
                    }
               }
               
               await Task.WhenAll(tasks);
               await TaskUtil.Delay(1000);
          }
     }
}
