/*
 * An enemy's turn. If its attack card reports the player in range, it attacks; otherwise it walks
 * toward the player. Either way it then passes the turn to the next enemy through the game
 * manager. To move, it collects paths to every blueprint offset around the player, walks at most
 * MoveRange tiles of the shortest one, and is skipped when no path exists. On death it reports to
 * the game manager, frees its tile, drops coins shortly after, plays its death animation and
 * destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Grad.InGame.Other;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;
using Grad.Util.Enums;

using UnityEngine;

namespace Grad.InGame.Elements
{
    public class EnemyCharacter : CharacterBase
    {
        [field: SerializeField] public string EnemyName { get; private set; }

        [SerializeField] private AttackCard _attackCard;
        public AttackCard AttackCard => _attackCard;

        [Space]
        [SerializeField] private EnemyHealthBar _healthBar;

        protected override void Start()
        {
            base.Start();

            _healthBar.Initialize(MaxHealth);
        }

        /// <summary>
        /// Async void because it overrides a void method, so callers cannot await it; TurnEnd runs
        /// only after the attack or move has finished.
        /// </summary>
        public async override void TurnStart()
        {
            if (_attackCard.CanAttackAI(CurrentMapTile.MapPosition, out BlueprintDirection? direction))
            {
                // player is in the attack range
                await AttackAsync(direction);
            }
            else
            {
                // find player and move to him
                // find path to player
                await MoveAsync();
            }

            TurnEnd();
        }

        public override void TurnEnd()
        {
            GameManager.Instance.NextEnemyTurn();
        }

        public override void OnTakeDamage()
        {
            _healthBar.TakeDamage();

            AudioManager.PlaySound("EnemyTakeDamage");
        }

        private async Task AttackAsync(BlueprintDirection? direction)
        {
            await _attackCard.ExecuteAI(this, direction);
        }

        private async Task MoveAsync()
        {
            MapTile[] path = GetPath();

            if (path != null)
            {
                // Keeps only the first MoveRange tiles. For example, a 5-tile path with MoveRange
                // 3 walks 3 tiles, while a path shorter than the range is walked whole.
                path = path.Take(MoveRange).ToArray();

                await _moveStyle.MoveAsync(this, path);
            }
            else
            {
                // When no candidate tile is reachable the enemy is skipped; TurnStart still calls
                // TurnEnd afterwards.
                GameManager.Instance.SkipEnemy(this);
            }
        }

        protected override async Task DieAsync()
        {
            // The death path does not call OnTakeDamage, so the final health bar decrement happens
            // here.
            _healthBar.TakeDamage();
            
            GameManager.Instance.EnemyDie(this);

            // The tile reports no content from this point, while the death animation is still
            // playing.
            CurrentMapTile.Content = null;

            // The coin drop is scheduled 200 ms later and not awaited, so the death animation
            // starts right away.
            Task.Delay(200).GetAwaiter().OnCompleted(() => 
            {
                UIManager.Instance.EnemyDropCoins(this);
            }
            );

            AudioManager.PlaySound("EnemyDie");

            await _commonStyle.DieAnimAsync();

            // The object is destroyed only once the death animation has finished.
            Destroy(gameObject);
        }

        private MapTile[] GetPath()
        {
            // get the shortest path to player
            MapTile[] shortestPath = null;

            // The direction blueprint keeps its positions in four direction groups, so they are
            // flattened first.
            IEnumerable<Vector2Int> allBlueprintPositions = _attackCard.Blueprint.BlueprintType == BlueprintType.Direction
                ? _attackCard.Blueprint.GetDirectionMapPositionGroups().SelectMany(el => el)
                : _attackCard.Blueprint.Positions;

            foreach (Vector2Int pos in allBlueprintPositions)
            {
                // Each candidate destination is the player's position shifted by one blueprint
                // offset.
                Vector2Int playerPos = PlayerManager.PlayerMapPosition + pos;
                MapTile[] path = PathfindingHelper.GetPath(CurrentMapTile, playerPos);

                if (path != null)
                {
                    if (shortestPath == null)
                    {
                        shortestPath = path;
                    }
                    else if (path.Length < shortestPath.Length)
                    {
                        shortestPath = path;
                    }
                }
            }

            return shortestPath;
        }
    }
}
