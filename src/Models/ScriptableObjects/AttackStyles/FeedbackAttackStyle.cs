/*
 * Runs an attack through an MMFeedbacks sequence. The feedback prefab is spawned at the caster's
 * centre and initialized with the caster's model root. Its "Deal damage" event plays the sound and
 * applies base-class damage, and its "Attack" event spawns the visual prefabs. On completion, the
 * feedback object is scheduled for destruction after 3 seconds and a semaphore is released. Attack
 * awaits that semaphore, so its task finishes only when the whole sequence has played.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grad.InGame;
using Grad.InGame.Elements;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Grad.Models.ScriptableObjects.AttackStyles
{
     [CreateAssetMenu(fileName = "FeedbackAttackStyle", menuName = "Scriptable Objects/Styles/Attack/Feedback attack")]
     public class FeedbackAttackStyle : AttackStyleBase
     {
          [SerializeField] private MMFeedbacks _feedbackAttackPrefab;

          [Space] [SerializeField] private GameObject _attackPrefab;
          [SerializeField] private bool _isPerTileAttack;

          /// <summary>
          /// The prefab must contain MMFeedbackEvents entries labelled exactly with these two
          /// names. If one is missing, Find returns null and the following PlayEvents access
          /// throws.
          /// </summary>
          private const string DEAL_DAMAGE_FEEDBACK_NAME = "Deal damage";
          private const string ATTACK_FEEDBACK_NAME = "Attack";

          public override async Task Attack(CharacterBase caster, MapTile[] tiles, MapTile centerTile = null)
          {
               // The semaphore starts at zero with a maximum of one, so WaitAsync blocks until
               // OnComplete releases it once. The using block disposes it only after that wait.
               using (var semaphore = new SemaphoreSlim(0, 1))
               {
                    var feedbackInstance = Instantiate(_feedbackAttackPrefab, caster.CenterPoint,
                         _feedbackAttackPrefab.transform.rotation);

                    feedbackInstance.Initialization(caster.ModelRoot);

                    void ReleaseSemaphore() => semaphore.Release();

                    void DestroyFeedback() => Destroy(feedbackInstance.gameObject, 3f);

                    ((MMFeedbackEvents) feedbackInstance.Feedbacks.Find(e => e.Label == DEAL_DAMAGE_FEEDBACK_NAME))
                         .PlayEvents.AddListener(() =>
                         {
                              PlaySound();
                              base.Attack(caster, tiles, centerTile);
                         });

                    ((MMFeedbackEvents) feedbackInstance.Feedbacks.Find(e => e.Label == ATTACK_FEEDBACK_NAME))
                         .PlayEvents.AddListener(() => { AttackEffect(tiles, centerTile); });
                    
                    feedbackInstance.Events.OnComplete.AddListener(DestroyFeedback);
                    feedbackInstance.Events.OnComplete.AddListener(ReleaseSemaphore);

                    // All listeners are attached before playing, so every event in the sequence
                    // reaches them.
                    feedbackInstance.PlayFeedbacks();

                    await semaphore.WaitAsync();
               }
          }
          
          /// <summary>
          /// Per-tile mode spawns one effect on each tile's stand point. Otherwise a single effect
          /// goes on centerTile, which must then be non-null.
          /// </summary>
          private void AttackEffect(MapTile[] tiles, MapTile centerTile)
          {
               if (_isPerTileAttack)
               {
                    foreach (var tile in tiles)
                    {
                         var obj = Instantiate(_attackPrefab, tile.StandPoint, _attackPrefab.transform.rotation);
                         Destroy(obj, 10f);
                    }
                    
                    return;
               }

               var attackInstance = Instantiate(_attackPrefab, centerTile.StandPoint, _attackPrefab.transform.rotation);
               Destroy(attackInstance, 10f);
          } 
     }   
     
}
