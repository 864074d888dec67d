// Scene 1, the game, as the engine's scene file would hold it: what the scripts reference, nothing more.
using Cinemachine;
using Grad.InGame.UI;
using Grad.Models.ScriptableObjects.Cards;
using Grad.Util;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game scene's objects and wires their serialized references, using prefabs from
    /// Assets and from CreateAssets. CreateAssets has to run inside the host's asset scope before
    /// Create, which hands its coin prefab and health sprites to the UI. Create builds a 6 by 6 map
    /// with its camera, then audio and the progress and game managers. It goes on to the direction
    /// colliders and the player's health bar with its damage feedback. Last come the hand of
    /// HandSize card slots, the coin display and the enemy info panel. Each manager receives the
    /// objects it needs through Set as they are made.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Number of card slots BuildHand makes, named Card 1 to Card 4.
        /// </summary>
        public const int HandSize = 4;

        private static CoinUI _coinPrefab;
        private static Sprite _full, _empty;

        /// <summary>The game's own prefabs; called inside the host's asset scope.</summary>
        public static void CreateAssets()
        {
            _full = Build.Sprite("Health full");
            _empty = Build.Sprite("Health empty");
            var coin = Build.Ui("Coin", null, Vector2.zero, new Vector2(30, 30));
            // The coin's image ignores raycasts, so a falling coin does not catch pointer input.
            coin.gameObject.AddComponent<Image>().raycastTarget = false;
            _coinPrefab = coin.gameObject.AddComponent<CoinUI>().Set("_growTime", 0.2f).Set("_startFallDuration", 0.4f)
                .Set("_startFallSpeed", new Vector2(300, 400)).Set("_startFallSpeedRandomRange", 0.5f).Set("_gravity", 1500f)
                .Set("_moveSpeed", 6f).Set("_gravityFallback", 1.1f).Set("_rectTransformComponent", coin);
        }

        public static void Create()
        {
            MapManager map = Build.Map(6, 6);
            // The camera is centred from this map's size, so it has to be built after the map.
            Build.Camera(map);
            Build.Go("CM vcam").AddComponent<CinemachineVirtualCamera>();
            Build.Audio(Build.Go("AudioManager"), Assets.Sounds);
            Build.Go("ProgressManager").AddComponent<ProgressManager>();
            // A 1920 by 1080 canvas placed at half its size, putting its centre at (960, 540).
            var canvas = Build.Ui<Canvas>("Canvas", null, new Vector2(960, 540), new Vector2(1920, 1080));

            var debugText = Build.Ui<TextMeshProUGUI>("Debug text", canvas.transform, new Vector2(-700, 360), new Vector2(400, 200));
            // Input raycasts are limited to the MapTile layer, which MakeTile puts every tile on.
            Build.Go("GameManager").AddComponent<GameManager>().Set("_inputLayerMask", (LayerMask)LayerMask.GetMask("MapTile"))
                .Set("_enemyToleranceIncrement", 1f).Set("_bigWaveSizeIncrement", 0.25f).Set("_smallWaveChanceIncrement", 0.05f)
                .Set("_perRoundIncrementFraction", 0.5f).Set("_playerCharacterPrefab", Assets.Player)
                .Set("_enemyCharacterPrefabs", Assets.Enemies).Set("_debugGameStateText", debugText);

            DirectionInput();

            var healthBar = Build.Ui<PlayerHealthBar>("Health bar", canvas.transform, new Vector2(-760, 480), new Vector2(300, 60));
            // One point per unit of the player prefab's MaxHealth, placed 80 apart starting at
            // -80; with 3 health the points sit at x = -80, 0 and 80.
            for (int i = 0; i < Assets.Player.MaxHealth; i++)
            {
                var point = Build.Ui<Image>($"Health point {i + 1}", healthBar.transform, new Vector2(-80 + 80 * i, 0), new Vector2(60, 60));
                point.sprite = _full;
                Build.Feedback<MMFeedbackScale>(point.gameObject.AddComponent<MMFeedbacks>(), "Hit", 0, 0.2f);
                point.gameObject.AddComponent<PlayerHealthPoint>().Set("_healthFullSprite", _full).Set("_healthEmptySprite", _empty);
            }
            // A zero-size rectangle that only holds the flash sequence PlayerManager plays as its
            // take-damage feedback.
            var flash = Build.Ui("Damage flash", canvas.transform, Vector2.zero, Vector2.zero).gameObject.AddComponent<MMFeedbacks>();
            Build.Feedback<MMFeedbackScale>(flash, "Flash", 0, 0.2f);
            Build.Go("PlayerManager").AddComponent<PlayerManager>().Set("_playerHealthBar", healthBar).Set("_takeDamageFeedback", flash);

            BuildHand(canvas);
            BuildCoinsAndInfo(canvas);
        }

        /// <summary>The direction input: a colliders root with Right, Up, Left, Down (that order) on layer DirectionInput.</summary>
        public static DirectionInputManager DirectionInput()
        {
            var directions = Build.Go("DirectionInputManager").AddComponent<DirectionInputManager>();
            var colliders = Build.Go("Direction colliders", directions.transform);
            // Each collider is 3.6 long and 1.2 wide, centred 2.4 out from the origin, so it spans
            // 0.6 to 4.2 along its axis.
            Build.Box(Build.Go("Right", colliders.transform, new Vector3(2.4f, 0, 0), "DirectionInput"), new Vector3(3.6f, 0.5f, 1.2f));
            Build.Box(Build.Go("Up", colliders.transform, new Vector3(0, 0, 2.4f), "DirectionInput"), new Vector3(1.2f, 0.5f, 3.6f));
            Build.Box(Build.Go("Left", colliders.transform, new Vector3(-2.4f, 0, 0), "DirectionInput"), new Vector3(3.6f, 0.5f, 1.2f));
            Build.Box(Build.Go("Down", colliders.transform, new Vector3(0, 0, -2.4f), "DirectionInput"), new Vector3(1.2f, 0.5f, 3.6f));
            return directions.Set("_collidersRoot", colliders);
        }

        private static void BuildHand(Canvas canvas)
        {
            // Four slots 200 wide with 20 spacing take 4 * 200 + 3 * 20 = 860 of the container's
            // 1000 width.
            var container = Build.Ui("Cards", canvas.transform, new Vector2(0, -390), new Vector2(1000, 300));
            container.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            for (int i = 1; i <= HandSize; i++)
            {
                var slot = Build.Ui($"Card {i}", container, Vector2.zero, new Vector2(200, 300));
                var slotCanvas = slot.gameObject.AddComponent<Canvas>();
                var group = slot.gameObject.AddComponent<CanvasGroup>();
                // Each slot starts fully transparent, which Commands.Show reports as hidden.
                group.alpha = 0;
                var sound = slot.gameObject.AddComponent<AudioSource>();
                sound.clip = new AudioClip { name = "Card_show" };
                var dragPoint = Build.Ui("Drag point", slot, new Vector2(0, -250), new Vector2(10, 10));
                var visual = Build.CardVisual(slot, Vector2.zero);
                // The overlay starts off, so a card shown in the slot reads as active rather than
                // dark.
                visual.SetDarkOverlayActive(false);
                slot.gameObject.AddComponent<CardPlayerUI>().Set("_dragPoint", dragPoint).Set("_cardVisualUI", visual)
                    .Set("_cardShowAudioSource", sound).Set("_canvasComponent", slotCanvas).Set("_canvasGroupComponent", group);
            }
            var line = Build.Ui<Image>("Dividing line", canvas.transform, new Vector2(0, -200), new Vector2(1800, 8));
            line.raycastTarget = false;
            var lineGroup = line.gameObject.AddComponent<CanvasGroup>();
            var divider = line.gameObject.AddComponent<CardDividingLine>().Set("_lineScrollSpeed", 1f).Set("_lerpValue", 8f)
                .Set("_fadeMultiplier", 0.5f).Set("_material", new Material { name = "Dividing line" })
                .Set("_dividingLineImage", line).Set("_canvasGroupComponent", lineGroup);
            Build.Go("CardManager").AddComponent<CardManager>().Set("_cardsContainer", container.gameObject)
                .Set("_cardDividingLine", divider).Set("_cards", new CardBase[0]);
        }

        private static void BuildCoinsAndInfo(Canvas canvas)
        {
            var coinsText = Build.Ui<TextMeshProUGUI>("Coins", canvas.transform, new Vector2(840, 480), new Vector2(120, 60));
            coinsText.text = "0";
            var coinImage = Build.Ui<Image>("Coin image", canvas.transform, new Vector2(740, 480), new Vector2(50, 50));
            var coinSound = coinImage.gameObject.AddComponent<AudioSource>();
            coinSound.clip = new AudioClip { name = "Coin" };
            var coinUiImage = coinImage.gameObject.AddComponent<CoinUIImage>().Set("_animScale", 1.4f).Set("_animLerpTime", 10f)
                .Set("_audioSourceComponent", coinSound);

            var info = Build.Ui("Enemy info", canvas.transform, new Vector2(600, 100), new Vector2(420, 560));
            info.gameObject.AddComponent<Image>();
            var enemyName = Build.Ui<TextMeshProUGUI>("Enemy name", info, new Vector2(0, 240), new Vector2(380, 50));
            var preview = Build.CardVisual(info, new Vector2(0, 20));
            var moves = Build.Ui("Move range", info, new Vector2(0, -180), new Vector2(300, 40));
            // Three move icons placed 60 apart at x = -60, 0 and 60; below them, five health icons
            // run from -120 to 120.
            for (int i = 0; i < 3; i++)
                Build.Ui<Image>($"Move {i + 1}", moves, new Vector2(-60 + 60 * i, 0), new Vector2(40, 40));
            var health = Build.Ui("Health", info, new Vector2(0, -230), new Vector2(300, 40));
            for (int i = 0; i < 5; i++)
                Build.Ui<Image>($"Health {i + 1}", health, new Vector2(-120 + 60 * i, 0), new Vector2(40, 40));
            var infoUi = info.gameObject.AddComponent<EnemyInfoUI>().Set("_leanDuration", 0.25f).Set("_scale", 1f)
                .Set("_startShowDelay", 0.5f).Set("_enemyNameTitleText", enemyName).Set("_enemyCardPreview", preview)
                .Set("_moveRangeIconsRoot", moves).Set("_healthIconsRoot", health)
                .Set("_healthFullIconSprite", _full).Set("_healthEmptyIconSprite", _empty);

            // The coin prefab from CreateAssets reaches the game here, together with the count
            // text, the coin image and the enemy info panel.
            Build.Go("UIManager").AddComponent<UIManager>().Set("_rootCanvas", canvas).Set("_coinUIPrefab", _coinPrefab)
                .Set("_coinsText", coinsText).Set("_coinsImage", coinUiImage).Set("_cardEnemyPreviewUI", infoUi);
        }
    }
}
