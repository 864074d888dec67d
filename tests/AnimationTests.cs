/*
 * Checks the board's animation code from start to finish: walking along a path, the shared
 * take-damage, die and spawn animations, a feedback-driven attack, the enemy health bar and two
 * move effects. Each test rebuilds the board through Load, which leaves the started player and
 * slime in two static fields. A test then starts an async animation inside a frame with Begin and
 * advances frames until it finishes, with Complete or Scene.Until. Checks made while a task is
 * still running pin down what changes at once and what waits for later frames. Near and the angle
 * checks allow small float error in final poses.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Example;
using Grad.InGame;
using Grad.InGame.Elements;
using Grad.InGame.Other;
using Grad.InGame.Other.CommonStyleAnimations;
using Grad.Models.ScriptableObjects;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Models.ScriptableObjects.Effects;
using Grad.Util;
using MoreMountains.Feedbacks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class AnimationTests
    {
        /// <summary>
        /// Shared by all tests here; xUnit runs a class's tests one at a time, and each Load
        /// replaces both before a test reads them.
        /// </summary>
        private static PlayerCharacter _player;
        private static EnemyCharacter _enemy;

        /// <summary>The bare board with sounds, the player on (2, 2) and a slime on (3, 2), started.</summary>
        private static void Load(int enemyHealth = 2)
        {
            // The setup delegate receives the loaded board; MaxHealth is set on the instantiated
            // copy, not on Assets.Enemies[0], and Set hands back the enemy so the call chains.
            Scene.Load(Scene.Board, map =>
            {
                Build.Audio(new GameObject("AudioManager"), Assets.Sounds);
                _player = Object.Instantiate(Assets.Player);
                _player.Initialize(new Vector2Int(2, 2));
                _enemy = Object.Instantiate(Assets.Enemies[0]).Set("MaxHealth", enemyHealth);
                _enemy.Initialize(new Vector2Int(3, 2));
            });
            // Advances the scene by 0.05 before any test step, so each test begins after the first
            // frames rather than inside the load.
            Scene.Run(0.05f);
        }

        /// <summary>
        /// Tile at (x, y) from the loaded board's MapManager; for example, (3, 2) is the slime's
        /// tile.
        /// </summary>
        private static MapTile Tile(int x, int y) => MapManager.Instance.GetMapTile(new Vector2Int(x, y));

        /// <summary>
        /// The task is set only when Scene.Call has run the delegate by the time it returns;
        /// otherwise the result is null.
        /// </summary>
        private static Task Begin(Func<Task> call)
        {
            Task task = null;
            Scene.Call(() => task = call());
            return task;
        }

        /// <summary>
        /// Fails on a task that is already done when handed in, since then the animation took no
        /// frames; then waits up to timeout and requires no fault, as a faulted task has a non-null
        /// Exception.
        /// </summary>
        private static void Complete(Task task, float timeout, string what)
        {
            Assert.False(task.IsCompleted, what + " completed at once");
            Scene.Until(() => task.IsCompleted, timeout, what);
            Assert.Null(task.Exception);
        }

        /// <summary>
        /// Positions within 0.01 units count as equal, so interpolation error does not fail a
        /// check.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) =>
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");

        // J8's walk: the character turns to each step, moves tile by tile, and ends on the last
        // tile's stand point as its content; it holds no tile while walking.
        [Fact]
        public void MoveStyleWalksPathTurningToEachStep()
        {
            // The walk goes from (2, 2) up to (2, 3), then right to (3, 3), so each step faces a
            // new way.
            Load();
            MapTile start = Tile(2, 2), up = Tile(2, 3), end = Tile(3, 3);
            Task walk = Begin(() => Assets.WalkStyle.MoveAsync(_player, new[] { up, end }));
            // The start tile is freed as soon as the walk starts, before any frame has passed.
            Assert.Null(start.Content);

            // After the first step the player faces 180 for an upward move, and the last tile is
            // not yet claimed.
            Scene.Until(() => _player.CurrentMapTile == up, 2, "first step");
            Assert.Equal(180f, _player.RotationAngle);
            Assert.Null(end.Content);
            Complete(walk, 3, "walk");

            // At the end only the final tile holds the player, who faces 270 after the step right.
            Assert.Same(_player, end.Content);
            Assert.Null(up.Content);
            Assert.Equal(270f, _player.RotationAngle);
            Assert.True(Scene.Printed("[sound] Step"));
            // The pose is checked only after a further 0.3, so the model may still be settling
            // when the task completes.
            Scene.Run(0.3f);
            Near(end.StandPoint, _player.transform.position);
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 270, 0), _player.transform.rotation) < 0.5f);

            // Left then down: 90 and 0, the angles RotateAsync gives for Left and Down.
            Task back = Begin(() => Assets.WalkStyle.MoveAsync(_player, new[] { up, start }));
            // From (3, 3) back to (2, 3) is a step left, then (2, 3) to (2, 2) is a step down.
            Scene.Until(() => _player.CurrentMapTile == up, 2, "step left");
            Assert.Equal(90f, _player.RotationAngle);
            Complete(back, 3, "walk back");
            Assert.Equal(0f, _player.RotationAngle);
        }

        // J16: each character plays its own take-damage and die feedbacks on its model, and both complete.
        [Fact]
        public void CommonStyleTakeDamageAndDieComplete()
        {
            Load();
            // The style is read from the character's private field; NotSame shows that the
            // character holds its own copy rather than the asset.
            var style = (CommonStyle)_player.Get("_commonStyle");
            Assert.NotSame(Assets.CharacterStyle, style);
            Assert.Equal(3, _player.FeedbacksRoot.transform.childCount);
            Transform model = _player.ModelRoot.transform;

            Task hurt = Begin(style.TakeDamageAnimAsync);
            // An x scale above 1.05 shows that the bump played while the task was running; after
            // each animation the model must be back to scale one.
            Scene.Until(() => model.localScale.x > 1.05f, 1, "take-damage bump");
            Complete(hurt, 2, "take damage");
            Near(Vector3.one, model.localScale);

            Complete(Begin(style.DieAnimAsync), 2, "die");
            Near(Vector3.one, model.localScale);
        }

        // J13 (feedback style, the Slash card's): the hit lands at the "Deal damage" event, not at
        // once, with its sound and an effect per tile, and the attack completes.
        [Fact]
        public void FeedbackAttackDealsDamageAtItsEvent()
        {
            Load();
            var card = (AttackCard)Assets.PlayerCards.First(c => c.Name == "Slash");
            var style = (AttackStyleBase)card.Get("_attackStyle");
            // started is taken inside the frame that starts the attack, so the gap to the damage
            // is measured in scene time from that frame.
            float started = 0;
            Task attack = Begin(() =>
            {
                started = Time.time;
                return style.Attack(_player, new[] { Tile(3, 2), Tile(4, 2) });
            });
            // Health is unchanged right after the call, and still unchanged once the two effects
            // exist (one per target tile), so the effects come before the hit.
            Assert.Equal(2, _enemy.CurrentHealth);
            Scene.Until(() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "Effect(Clone)") == 2, 1, "effects");
            Assert.Equal(2, _enemy.CurrentHealth);

            Scene.Until(() => _enemy.CurrentHealth == 1, 2, "damage");
            // The hit must come at least 0.29 after the start; an immediate hit fails here.
            Assert.True(Time.time - started >= 0.29f, "damage dealt before its event");
            Assert.True(Scene.Printed("[sound] Attack_slash"));
            Assert.True(Scene.Printed("[sound] EnemyTakeDamage"));
            Complete(attack, 2, "attack");
            // The slime survives the single hit (2 to 1), so it keeps its tile.
            Assert.Same(_enemy, Tile(3, 2).Content);
        }

        // Enemy health bar: one point per health, hidden from the last on damage, the rest re-centred.
        [Fact]
        public void EnemyHealthBarHidesLastPointAndRecentres()
        {
            // With 3 points, the bar spaces them 1 apart around 0: -1, 0, 1.
            Load(enemyHealth: 3);
            EnemyHealthPoint[] points = _enemy.GetComponentsInChildren<EnemyHealthPoint>();
            Assert.Equal(new[] { -1f, 0f, 1f }, points.Select(p => p.transform.localPosition.x));

            // The task is not awaited, so hiding the last point and re-centring must happen before
            // the call returns; the two that remain move to -0.5 and 0.5, still 1 apart.
            Begin(_enemy.TakeDamageAsync);
            Assert.False(points[2].gameObject.activeSelf);
            Assert.True(points[0].gameObject.activeSelf && points[1].gameObject.activeSelf);
            Assert.Equal(new[] { -0.5f, 0.5f }, points.Take(2).Select(p => p.transform.localPosition.x));
            Assert.Equal(2, _enemy.CurrentHealth);
        }

        // J21: the teleport rises by its float height, moves over, lands at its start height and
        // calls back; the jump effect puts its feedbacks under the character.
        [Fact]
        public void MoveEffectsMoveAndPlaceFeedbacks()
        {
            MMFeedbacks prefab;
            // Built inside EngineHost.AssetScope before Load, as a prefab with take-off,
            // horizontal-move and landing position feedbacks; only the horizontal one has
            // RelativePosition off.
            using (EngineHost.AssetScope())
            {
                prefab = Build.Go("Teleport").AddComponent<MMFeedbacks>();
                Build.Feedback<MMFeedbackPosition>(prefab, "Take off", 0, 0.2f);
                Build.Feedback<MMFeedbackPosition>(prefab, "Horizontal move", 0.2f, 0.3f).RelativePosition = false;
                Build.Feedback<MMFeedbackPosition>(prefab, "Landing", 0.5f, 0.2f);
            }
            Load();
            var teleport = ScriptableObject.CreateInstance<TeleportMoveEffect>()
                .Set("_feedbackPrefab", prefab.transform).Set("_effectFloatHeight", 1f);
            Transform player = _player.transform;
            // The target is 5 above the tile's stand point, yet the test expects the end to keep
            // the start height, reaching only the target's x and z.
            Vector3 from = player.position, to = Tile(4, 4).StandPoint + Vector3.up * 5;
            int calls = 0;
            // highest is sampled each time the condition is polled, so it records the peak of the
            // rise, which must be 1 above the start to two decimals, the float height set above.
            float highest = from.y;
            Scene.Call(() =>
            {
                teleport.Initialize(player);
                teleport.MoveStart(player, to, () => calls++);
            });
            Scene.Until(() =>
            {
                highest = Mathf.Max(highest, player.position.y);
                return calls > 0;
            }, 3, "teleport call back");

            Assert.Equal(1f, highest - from.y, 2);
            Near(new Vector3(to.x, from.y, to.z), player.position);
            // After another 0.1, calls must still be 1, so the callback runs only once.
            Scene.Run(0.1f);
            Assert.Equal(1, calls);

            var jump = ScriptableObject.CreateInstance<JumpMoveEffect>().Set("_feedbackPrefab", prefab.transform);
            // The jump effect's Initialize must leave exactly one MMFeedbacks among the enemy's
            // direct children.
            Scene.Call(() => jump.Initialize(_enemy.transform));
            Assert.Single(_enemy.transform.Cast<Transform>(), t => t.GetComponent<MMFeedbacks>() != null);
        }

        // J22: CommonStyleAnim spawns its feedbacks under the character, initialised there, and
        // the character's spawn animation completes.
        [Fact]
        public void CommonStyleAnimAndSpawnAnim()
        {
            MMFeedbacks prefab;
            using (EngineHost.AssetScope())
                prefab = Build.Bump("Spawn effect", 0.3f);
            Load();
            // The anim lives on its own object; Initialize must put one MMFeedbacks under the
            // player whose first feedback is owned by that spawned copy, not by the prefab.
            var anim = new GameObject("Anim").AddComponent<CommonStyleAnim>().Set("_feedbacksPrefab", prefab);
            Scene.Call(() => anim.Initialize(_player));
            MMFeedbacks spawned = _player.transform.Cast<Transform>().Select(t => t.GetComponent<MMFeedbacks>()).Single(f => f != null);
            Assert.Same(spawned.gameObject, spawned.Feedbacks[0].Owner);

            // The spawn animation must scale the model above 1.05 before it completes.
            Task spawn = Begin(_player.SpawnAnimAsync);
            Scene.Until(() => _player.ModelRoot.transform.localScale.x > 1.05f, 1, "spawn bump");
            Complete(spawn, 2, "spawn");
        }
    }
}
