// Scene 0, the menu, as the engine's scene file would hold it: what the scripts reference, nothing more.
using Grad.InGame.Menu;
using Grad.InGame.UI;
using Grad.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class MenuScene
    {
        /// <summary>
        /// These prefabs are made once by CreateAssets and reused on each Create. Create does not
        /// check them, so if CreateAssets has not run it passes nulls into the spawner and card
        /// list.
        /// </summary>
        private static CardMenuUI _cardMenuPrefab;
        private static MenuCharacter _walkerPrefab;
        private static GameObject[] _modelPrefabs;

        /// <summary>The menu's prefabs; called inside the host's asset scope.</summary>
        public static void CreateAssets()
        {
            var root = Build.Ui("CardMenuUI", null, Vector2.zero, new Vector2(220, 320));
            var visual = Build.CardVisual(root, Vector2.zero);
            // The CardMenuUI is added before the Buy button is built, because the button binds its
            // click to this very instance's BuyButton_OnClick.
            _cardMenuPrefab = root.gameObject.AddComponent<CardMenuUI>();
            var buy = Build.Button("Buy", root, new Vector2(0, -130), _cardMenuPrefab, nameof(CardMenuUI.BuyButton_OnClick));
            // These names are the scripts' serialized fields. A misspelt one throws
            // ArgumentException from Host.Field while the assets are being built.
            _cardMenuPrefab.Set("_cardVisualUI", visual).Set("_buyButton", buy.gameObject).Set("_unlockAnimCurve", Build.Linear());

            _walkerPrefab = Build.Go("Menu walker").AddComponent<MenuCharacter>().Set("_moveStyle", Assets.MakeMoveStyle("Menu walk"));
            _modelPrefabs = new GameObject[2];
            // The spawner receives this whole array as _characterPrefabs, so adding entries here
            // adds more models to it.
            for (int i = 0; i < _modelPrefabs.Length; i++)
            {
                _modelPrefabs[i] = Build.Go("Walker model " + (i + 1), null, new Vector3(0, 0.5f, 0));
                Build.Model(_modelPrefabs[i], Color.white);
                _modelPrefabs[i].AddComponent<EnemyWobble>().Set("_wobbleIntensity", 0.1f).Set("_wobbleSpeed", 6f);
            }
        }

        public static void Create()
        {
            // The camera is built from the map, so the map has to be created first.
            MapManager map = Build.Map(6, 6);
            Build.Camera(map);
            Build.Audio(Build.Go("AudioManager"), Assets.Sounds);
            Build.Go("ProgressManager").AddComponent<ProgressManager>();
            Build.Go("MenuCharacterSpawner").AddComponent<MenuCharacterSpawner>()
                .Set("_characterSpawnTimeRange", new Vector2(0.5f, 1.5f)).Set("_menuCharacterPrefab", _walkerPrefab)
                .Set("_characterPrefabs", _modelPrefabs);

            var canvas = Build.Ui<Canvas>("Canvas", null, new Vector2(960, 540), new Vector2(1920, 1080));
            // MenuManager is added before any button so that the buttons below can bind their
            // clicks to it.
            var menu = canvas.gameObject.AddComponent<MenuManager>();
            var coins = Build.Ui<TextMeshProUGUI>("Coins", canvas.transform, new Vector2(800, 480), new Vector2(200, 60));

            var main = Build.Ui("Main panel", canvas.transform, Vector2.zero, new Vector2(1920, 1080));
            var title = Build.Ui<TextMeshProUGUI>("Title", main, new Vector2(0, 320), new Vector2(800, 120));
            title.text = "Grid Cards";
            title.gameObject.AddComponent<MenuGameHeaderTextUI>().Set("_floatIntensity", 12f).Set("_floatSpeed", 2f)
                .Set("_rectTransformComponent", title.transform);

            var panel = Build.Ui("Cards panel", canvas.transform, Vector2.zero, new Vector2(1920, 1080));
            var list = Build.Ui<CardsScrollViewportUI>("Card list", panel, new Vector2(0, 80), new Vector2(1800, 400));
            list.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            var toggle = Build.Ui<Toggle>("Only unowned", panel, new Vector2(-300, -380), new Vector2(240, 60));
            toggle.gameObject.AddComponent<Image>();
            // The listener is bound by method name, as the inspector's event list would do it. The
            // name must match a public method on CardsScrollViewportUI.
            toggle.onValueChanged.AddPersistentListener(list, nameof(CardsScrollViewportUI.ShowOnlyUnownedToggle_OnValueChanged));
            list.Set("_showOnlyUnownedToggle", toggle).Set("_cardMenuUIPrefab", _cardMenuPrefab).Set("_rectTransformComponent", list.transform);
            Build.Button("Back", panel, new Vector2(300, -380), menu, nameof(MenuManager.Back_OnClick));
            // The cards panel is hidden only after its children are built. At load only the main
            // panel shows, until the Cards button opens this one.
            panel.gameObject.SetActive(false);

            // The main panel's buttons step 100 down from y 120: Start at 120, Cards at 20, Add
            // money at -80 and Reset cards at -180.
            Build.Button("Start", main, new Vector2(0, 120), menu, nameof(MenuManager.Start_OnClick));
            // The extra argument is handed to SetActivePanel on each click; here it is the cards
            // panel's GameObject.
            Build.Button("Cards", main, new Vector2(0, 20), menu, nameof(MenuManager.SetActivePanel), panel.gameObject);
            Build.Button("Add money", main, new Vector2(0, -80), menu, nameof(MenuManager.AddMoneyDebug));
            Build.Button("Reset cards", main, new Vector2(0, -180), menu, nameof(MenuManager.ResetCardDebug));
            // MenuManager's fields are set last, once the coins text, main panel and card list all
            // exist.
            menu.Set("_coinsText", coins).Set("_mainPanel", main.gameObject).Set("_cardsScrollViewportUI", list);
        }
    }
}
