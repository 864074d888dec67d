// The project's assets and prefabs, made in code in their plainest form: blank art, silent clips.
using System;
using System.Collections.Generic;
using System.Linq;
using Grad.InGame;
using Grad.InGame.Attacks;
using Grad.InGame.Elements;
using Grad.InGame.Other;
using Grad.Models.ScriptableObjects;
using Grad.Models.ScriptableObjects.AttackStyles;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util.Enums;
using AutoLayout3D;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using static Grad.Util.Helpers.Static;

namespace Example
{
    /// <summary>
    /// Builds the sprite, tile, characters, styles and cards that the scenes and managers read
    /// through static fields, once per Create call. Create clears PlayerCards and then, inside
    /// EngineHost.AssetScope, makes the pieces in dependency order. Blank and Effect come first
    /// because blueprints, cards and several styles point at them. WalkStyle and CharacterStyle
    /// come before any character, and the two scenes' own assets come last. Card, Draw and the
    /// style helpers return ScriptableObject instances set up through chained Set calls. The
    /// finished player cards are registered with EngineHost in name order after the scope closes.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// Passed whole to Build.Audio, which makes one clip per name and loops those starting with
        /// Soundtrack; every sound name given to the attack styles below is an entry here.
        /// </summary>
        public static readonly string[] Sounds =
        {
            "Soundtrack_Menu", "Soundtrack_Game", "Click_menu", "Click_menu_back", "Click_menu_start",
            "Click_menu_buySucess", "Click_menu_buyDecline", "Card_drag", "Card_play", "Card_return",
            "Spawn", "Step", "EnemyTakeDamage", "EnemyDie", "Attack_ice", "Attack_fire", "Attack_slash",
            "Attack_meteor", "Attack_skull", "Attack_quake",
        };

        /// <summary>
        /// Read by every card, blueprint and character made later, so Create must run before Card,
        /// Draw, the style helpers or MakeCharacter are called from elsewhere.
        /// </summary>
        public static Sprite Blank;
        public static MapTile Tile;
        public static PlayerCharacter Player;
        public static EnemyCharacter[] Enemies;
        /// <summary>
        /// Cleared at the start of each Create, so a second call replaces the list instead of
        /// adding a second copy of every card.
        /// </summary>
        public static List<CardBase> PlayerCards = new List<CardBase>();
        /// <summary>
        /// Used by MakeCharacter when no move style is given, and by the Dash card.
        /// </summary>
        public static MoveStyle WalkStyle;
        public static CommonStyle CharacterStyle;
        /// <summary>
        /// One shared empty object that serves as the attack prefab of the Area, Delay and Feedback
        /// styles and as the ending particles of non-delay tile attacks.
        /// </summary>
        public static GameObject Effect;

        public static void Create()
        {
            PlayerCards.Clear();
            // Everything up to the end of this block is made under the host's asset scope; the
            // registration loop runs only after the scope is disposed.
            using (EngineHost.AssetScope())
            {
                Blank = Build.Sprite("Blank");
                Effect = Build.Go("Effect");
                Tile = MakeTile();
                // Both styles must exist before MakeCharacter runs, because it always takes
                // CharacterStyle and falls back to WalkStyle.
                WalkStyle = MakeMoveStyle("Walk");
                CharacterStyle = MakeCommonStyle();
                Player = MakeCharacter<PlayerCharacter>("Player", new Color(0.3f, 0.8f, 0.3f), 3, 2);
                // Each enemy carries its own attack card: Line(1) lets the Slime hit only the next
                // tile, while the Archer's Line(3) reaches three tiles.
                Enemies = new[]
                {
                    MakeEnemy("Slime", 2, 2, Card<AttackCard>("Slime spit", Line(1), Delay("Attack_slash"))),
                    MakeEnemy("Archer", 2, 1, Card<AttackCard>("Archer shot", Line(3), Projectile("Attack_ice"))),
                };
                MakePlayerCards();
                MenuScene.CreateAssets();
                GameScene.CreateAssets();
            }
            // Sorted by name so the registration order does not follow the Add order: Dash, Flame
            // Ring, Ice Shot, Meteor, Quake, Skull Storm, Slash.
            foreach (CardBase card in PlayerCards.OrderBy(card => card.Name))
                EngineHost.RegisterResource("Cards/Player", card);
        }

        /// <summary>
        /// Five cards are unlocked by default, Dash included through the default argument, and
        /// Skull Storm and Quake start locked. Dash is the only MoveCard and has no attack style.
        /// </summary>
        private static void MakePlayerCards()
        {
            PlayerCards.Add(Card<AttackCard>("Ice Shot", Line(3), Projectile("Attack_ice"), true));
            PlayerCards.Add(Card<AttackCard>("Flame Ring", Ring(), Area("Attack_fire"), true));
            PlayerCards.Add(Card<AttackCard>("Slash", Line(2), FeedbackAttack("Attack_slash"), true));
            PlayerCards.Add(Card<AttackCard>("Meteor", Pattern(), TileAttack<TileAttackDelay>("Attack_meteor"), true));
            PlayerCards.Add(Card<MoveCard>("Dash", Diamond(), null).Set("_moveStyle", WalkStyle));
            PlayerCards.Add(Card<AttackCard>("Skull Storm", Pattern(), TileAttack<TileAttackSkull>("Attack_skull"), false));
            PlayerCards.Add(Card<AttackCard>("Quake", Ring(), Delay("Attack_quake"), false));
        }

        /// <summary>
        /// Gives the asset name, the display name and EditorName the same text, and sets the
        /// illustration to the shared Blank sprite.
        /// </summary>
        public static T Card<T>(string name, Blueprint blueprint, AttackStyleBase style, bool unlocked = true) where T : CardBase
        {
            var card = ScriptableObject.CreateInstance<T>();
            card.name = name;
            card.Set("_name", name).Set("Illustration", Blank).Set("IsUnlockedByDefault", unlocked);
            ((CardBase)card).Blueprint = blueprint;
            card.EditorName = name;
            // A MoveCard's own Blueprint member is set as well, so it holds the same blueprint as
            // the CardBase one.
            if (card is MoveCard move)
                move.Blueprint = blueprint;
            // A null style, as for Dash, leaves _attackStyle untouched.
            if (style != null)
                card.Set("_attackStyle", style);
            return card;
        }

        /// <summary>A blueprint drawn as the blueprint editor would: cells ticked, then OnGuiChanged.</summary>
        public static Blueprint Draw(BlueprintType type, IEnumerable<Vector2Int> cells, params Vector2Int[] pattern)
        {
            var blueprint = ScriptableObject.CreateInstance<Blueprint>().Set("_blueprintType", type);
            blueprint.BlueprintVisualSprite = Blank;
            // The cells are indices into EditorPositionsMap, already shifted by Cells from centre
            // offsets. For example, Line(3) ticks offsets (1,0), (2,0) and (3,0), which become
            // (c+1,c), (c+2,c) and (c+3,c) with c = AREA_MAP_SIZE / 2.
            foreach (Vector2Int c in cells)
                blueprint.EditorPositionsMap[c.x, c.y] = true;
            // Pattern coordinates are used as raw indices into EditorPatternMap, not as centre
            // offsets.
            foreach (Vector2Int c in pattern)
                blueprint.EditorPatternMap[c.x, c.y] = true;
            // Runs once, after every position and pattern cell has been ticked.
            blueprint.OnGuiChanged();
            return blueprint;
        }

        /// <summary>The cells of the editor's grid whose offset (x, y) from its centre passes `ticked`.</summary>
        private static IEnumerable<Vector2Int> Cells(Func<int, int, bool> ticked) =>
            from x in Enumerable.Range(0, Blueprint.AREA_MAP_SIZE)
            from y in Enumerable.Range(0, Blueprint.AREA_MAP_SIZE)
            where ticked(x - Blueprint.AREA_MAP_SIZE / 2, y - Blueprint.AREA_MAP_SIZE / 2)
            select new Vector2Int(x, y);

        /// <summary>Direction: a line of n tiles to the right (rotated for the other directions).</summary>
        public static Blueprint Line(int n) => Draw(BlueprintType.Direction, Cells((x, y) => y == 0 && x >= 1 && x <= n));

        /// <summary>Area: the eight tiles around the centre.</summary>
        public static Blueprint Ring() => Draw(BlueprintType.Area, Cells((x, y) => Mathf.Max(Mathf.Abs(x), Mathf.Abs(y)) == 1));

        /// <summary>Area: every tile within two steps.</summary>
        public static Blueprint Diamond() => Draw(BlueprintType.Area, Cells((x, y) => Mathf.Abs(x) + Mathf.Abs(y) is > 0 and <= 2));

        /// <summary>Pattern: a plus of five tiles, aimed anywhere within three steps.</summary>
        public static Blueprint Pattern() => Draw(BlueprintType.Pattern, Cells((x, y) => Mathf.Abs(x) + Mathf.Abs(y) is > 0 and <= 3),
            new Vector2Int(1, 1), new Vector2Int(0, 1), new Vector2Int(2, 1), new Vector2Int(1, 0), new Vector2Int(1, 2));

        // Attack styles.
        public static AreaAttackStyle Area(string sound) => Style<AreaAttackStyle>(sound)
            .Set("_releaseDelay", 0.5f).Set("_dealDamageDelay", 0.3f).Set("_attackPrefab", Effect).Set("_instantiateForAllDirections", true);

        /// <summary>
        /// Uses a 0.6 release delay, against Area's 0.5, with the same 0.3 damage delay and the
        /// shared Effect prefab, but no all-directions flag.
        /// </summary>
        public static DelayAttackStyle Delay(string sound) => Style<DelayAttackStyle>(sound)
            .Set("_releaseDelay", 0.6f).Set("_dealDamageDelay", 0.3f).Set("_attackPrefab", Effect);

        /// <summary>
        /// Each call makes a new ice cube object with a 0.4 box collider and a Rigidbody. The style
        /// refers to it through the component that GetComponent finds as AttackProjectile.
        /// </summary>
        public static ProjectileAttackStyle Projectile(string sound)
        {
            var go = Build.Go("Ice cube");
            Build.Box(go, Vector3.one * 0.4f);
            go.AddComponent<Rigidbody>();
            go.AddComponent<IceCubeAttackProjectile>().Set("_moveSpeed", 8f).Set("_rotationSpeed", 360f);
            return Style<ProjectileAttackStyle>(sound).Set("_projectilePrefab", go.GetComponent<AttackProjectile>());
        }

        /// <summary>
        /// A TileAttackDelay gets only its two delays. Any other tile attack, TileAttackSkull here,
        /// gets a collider, a Rigidbody, a set of motion values and the shared Effect as ending
        /// particles.
        /// </summary>
        public static TileAttackStyle TileAttack<T>(string sound) where T : TileAttackBase
        {
            var go = Build.Go(typeof(T).Name);
            T attack = go.AddComponent<T>();
            if (attack is TileAttackDelay)
                attack.Set("_releaseDelay", 0.5f).Set("_dealDamageDelay", 0.3f);
            else
            {
                Build.Box(go, Vector3.one * 0.4f);
                go.AddComponent<Rigidbody>();
                attack.Set("_moveSpeed", 8f).Set("_followDelay", 0.15f).Set("_scaleDelay", 0.1f).Set("_randomDirectionRadius", 0.5f)
                    .Set("_rotationSpeed", 720f).Set("_rotationSpeedStartGain", 4000f).Set("_rotationSpeedPernamentGain", 720f)
                    .Set("_targetOffsetY", 1f).Set("_targetOffsetYDecaySpeed", 4f).Set("_endingParticles", Effect);
            }
            // The 0.1 instantiation offset is set for both kinds of tile attack.
            return Style<TileAttackStyle>(sound).Set("_attackInstantiationTimeOffset", 0.1f).Set("_tileAttackPrefab", attack);
        }

        /// <summary>
        /// Three steps on one object: an Attack event at 0.1, a Deal damage event at 0.3, and a
        /// Swing scale lasting 0.5 that starts at once. The style is marked per tile and also
        /// carries Effect.
        /// </summary>
        public static FeedbackAttackStyle FeedbackAttack(string sound)
        {
            var go = Build.Go("Feedback attack");
            var feedbacks = go.AddComponent<MMFeedbacks>();
            Build.Feedback<MMFeedbackEvents>(feedbacks, "Attack", 0.1f, 0f);
            Build.Feedback<MMFeedbackEvents>(feedbacks, "Deal damage", 0.3f, 0f);
            Build.Feedback<MMFeedbackScale>(feedbacks, "Swing", 0f, 0.5f);
            return Style<FeedbackAttackStyle>(sound).Set("_feedbackAttackPrefab", feedbacks).Set("_attackPrefab", Effect).Set("_isPerTileAttack", true);
        }

        /// <summary>
        /// Every attack style goes through here, so each one gets its type name as asset name and
        /// the sound name it plays.
        /// </summary>
        private static T Style<T>(string sound) where T : AttackStyleBase
        {
            var style = ScriptableObject.CreateInstance<T>();
            style.name = typeof(T).Name;
            return style.Set("_soundName", sound);
        }

        /// <summary>
        /// Movement and taking damage use the Hop curve, which peaks at half time, with a vertical
        /// intensity of 0.3. Horizontal movement and rotation are linear, lasting 0.25 and 0.1.
        /// </summary>
        public static MoveStyle MakeMoveStyle(string name)
        {
            var style = ScriptableObject.CreateInstance<MoveStyle>();
            style.name = name;
            return style.Set("_moveAnimDuration", 0.25f).Set("_moveAnimHorizontalCurve", Build.Linear())
                .Set("_moveAnimVerticalIntensity", 0.3f).Set("_moveAnimVerticalCurve", Build.Hop())
                .Set("_rotateAnimDuration", 0.1f).Set("_rotateAnimCurve", Build.Linear())
                .Set("_takeDamageAnimDuration", 0.2f).Set("_takeDamageAnimCurve", Build.Hop());
        }

        /// <summary>Take damage, die and spawn: each a feedback sequence that takes time and completes.</summary>
        private static CommonStyle MakeCommonStyle()
        {
            var style = ScriptableObject.CreateInstance<CommonStyle>();
            // The three bumps go in take damage, die, spawn order and last 0.3, 0.5 and 0.4.
            style.Initialize(Build.Bump("Take damage", 0.3f), Build.Bump("Die", 0.5f), Build.Bump("Spawn", 0.4f));
            return style;
        }

        /// <summary>
        /// The tile is on layer MapTile, the layer GameScene gives the GameManager as its input
        /// mask, so pointer input hits this box. The stand point is 0.1 up, the top face of the 0.2
        /// high box.
        /// </summary>
        private static MapTile MakeTile()
        {
            var go = Build.Go("Tile", layer: "MapTile");
            Build.Box(go, new Vector3(1, 0.2f, 1));
            var renderer = Build.Model(go, Colors.TILE_DEFAULT);
            var standPoint = Build.Go("StandPoint", go.transform, new Vector3(0, 0.1f, 0));
            var text = Build.Go("DebugPositionText", go.transform).AddComponent<TextMeshPro>();
            return go.AddComponent<MapTile>().Set("_standPoint", standPoint.transform).Set("_debugPositionText", text)
                .Set("_meshRendererComponent", renderer).Set("_landAnimMoveIntensity", 0.1f).Set("_landAnimDuration", 0.2f)
                .Set("_landAnimCurve", Build.Hop());
        }

        /// <summary>A character: model with a renderer, feedbacks root, rigidbody, box collider and styles.</summary>
        public static T MakeCharacter<T>(string name, Color color, int health, int moveRange, MoveStyle moveStyle = null) where T : CharacterBase
        {
            // Layer Character, with a 0.6 by 1 by 0.6 box raised by 0.5 so that its bottom rests
            // at the object's origin; the model sits at the same height.
            var go = Build.Go(name, layer: "Character");
            go.AddComponent<Rigidbody>();
            Build.Box(go, new Vector3(0.6f, 1, 0.6f), new Vector3(0, 0.5f, 0));
            var model = Build.Go("Model", go.transform, new Vector3(0, 0.5f, 0));
            Build.Model(model, color);
            var feedbacksRoot = Build.Go("Feedbacks", go.transform);
            // Current health starts equal to max health. A null moveStyle falls back to WalkStyle,
            // which must already have been made.
            return go.AddComponent<T>().Set("_moveStyle", moveStyle ?? WalkStyle).Set("_commonStyle", CharacterStyle)
                .Set("MaxHealth", health).Set("CurrentHealth", health).Set("MoveRange", moveRange)
                .Set("FeedbacksRoot", feedbacksRoot).Set("ModelRoot", model);
        }

        /// <summary>
        /// All enemies share one colour. The health point is a separate root object used as the
        /// bar's point prefab, and the bar floats 1.3 above the enemy and lays its points out along
        /// x.
        /// </summary>
        private static EnemyCharacter MakeEnemy(string name, int health, int moveRange, AttackCard card)
        {
            var enemy = MakeCharacter<EnemyCharacter>(name, new Color(0.8f, 0.3f, 0.3f), health, moveRange);
            var point = Build.Go("Health point").AddComponent<EnemyHealthPoint>();
            var bar = Build.Go("Health bar", enemy.transform, new Vector3(0, 1.3f, 0));
            var layout = bar.AddComponent<XAxisLayoutGroup3D>();
            bar.AddComponent<FixedRoot>();
            var healthBar = bar.AddComponent<EnemyHealthBar>().Set("_enemyHealthPointPrefab", point).Set("_layoutGroup3D", layout);
            // EnemyName repeats the object name; Commands.Show prints it as "enemy Slime" or
            // "enemy Archer".
            return enemy.Set("EnemyName", name).Set("_attackCard", card).Set("_healthBar", healthBar);
        }
    }
}
