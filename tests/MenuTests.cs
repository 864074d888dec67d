/*
 * Drives the menu scene (build index 0) through typed commands and checks what `show` prints,
 * which sounds were logged and what PlayerPrefs holds. Open loads the scene with a chosen coin
 * count and, optionally, one card saved as owned, then lets it run briefly before the test clicks.
 * Shown and Key are the shared checks: Shown keeps the printed lines with a prefix in their
 * printed order, and Key gives the PlayerPrefs key under which a card's ownership is stored.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Grad.InGame.Menu;
using Grad.Util;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The listing expected with nothing bought: five owned, then two locked. Tests slice it,
        /// for example Skip(5) leaves just the two locked lines and Take(4) the first four owned
        /// ones.
        /// </summary>
        private static readonly string[] AllCards =
        {
            "card Dash: owned", "card Flame Ring: owned", "card Ice Shot: owned", "card Meteor: owned", "card Slash: owned",
            "card Quake: locked, dark, Buy", "card Skull Storm: locked, dark, Buy",
        };

        /// <summary>
        /// Printed order is kept, so Assert.Equal against these lines checks the order as well as
        /// the content.
        /// </summary>
        private static string[] Shown(string prefix) => Commands.Show().Split('\n').Where(l => l.StartsWith(prefix)).ToArray();

        /// <summary>
        /// Single throws when no card or more than one card has that name.
        /// </summary>
        private static string Key(string card) => Assets.PlayerCards.Single(c => c.Name == card).EditorName;

        private static void Open(int coins = 0, string owned = null)
        {
            // Scene.Load wipes PlayerPrefs before calling `saved`, so only these values exist when
            // the menu starts.
            Scene.Load(0, saved: () =>
            {
                PlayerPrefs.SetInt("CoinsAmount", coins);
                // An owned card is saved as 1 under its EditorName.
                if (owned != null)
                    PlayerPrefs.SetInt(Key(owned), 1);
            });
            // Gives the menu 0.2 s to start before any command is typed.
            Scene.Run(0.2f);
        }

        /// <summary>J1: saved coins shown, menu soundtrack, the title floats, walkers cross one row silently and go.</summary>
        [Fact]
        public void MenuOpens()
        {
            Open(2500);
            Assert.Equal(new[] { "Canvas/Coins: 2500" }, Shown("Canvas/Coins"));
            Assert.True(Scene.Printed("[sound] Soundtrack_Menu"));

            var title = (RectTransform)Commands.Find("Title").transform;
            Vector2 first = title.anchoredPosition;
            Scene.Until(() => title.anchoredPosition != first, 2, "the title to float");

            MenuCharacter walker = null;
            // The assignment inside the condition keeps the walker that was found for the loop
            // below.
            Scene.Until(() => (walker = Object.FindObjectOfType<MenuCharacter>()) != null, 3, "a walker");
            var tiles = new HashSet<Vector2Int>();
            // Records every tile the walker stands on; the HashSet drops repeats from frames spent
            // on the same tile, and the wait ends once Unity's null check reports the walker
            // destroyed.
            Scene.Until(() =>
            {
                if (walker != null)
                    tiles.Add(walker.CurrentMapTile.MapPosition);
                return walker == null;
            }, 6, "the walker to go");
            int row = tiles.First().y;
            Assert.InRange(row, 1, 5);
            // Sorted by x, the tiles must be exactly (0, row) through (5, row): the walker crossed
            // the whole six-wide row and left it.
            Assert.Equal(Enumerable.Range(0, 6).Select(x => new Vector2Int(x, row)), tiles.OrderBy(t => t.x));
            Assert.False(Scene.Printed("[sound] Step"));
        }

        /// <summary>J2: the cards panel lists unlocked then locked cards by name, locked ones dark with Buy; Back returns.</summary>
        [Fact]
        public void CardsPanel()
        {
            Open();
            Scene.Do("click Cards");
            Assert.False(Scene.Printed("[error]"));
            Assert.Equal(AllCards, Shown("card "));
            Assert.Empty(Shown("Canvas/Main panel/Title"));

            Scene.Do("click Back");
            Assert.True(Scene.Printed("[sound] Click_menu_back"));
            Assert.Empty(Shown("card "));
            Assert.Single(Shown("Canvas/Main panel/Title"));
        }

        /// <summary>J3: `Only unowned` hides the owned cards; turned off, all show again in order.</summary>
        [Fact]
        public void OnlyUnownedToggle()
        {
            Open();
            Scene.Do("click Cards");
            Scene.Do("click Only unowned");
            // Only the two locked cards remain.
            Assert.Equal(AllCards.Skip(5), Shown("card "));
            Scene.Do("click Only unowned");
            Assert.Equal(AllCards, Shown("card "));
        }

        /// <summary>J4: buying costs 1000 and is saved under the card's EditorName; short of coins it is declined.</summary>
        [Fact]
        public void BuyCard()
        {
            Open(1500);
            Scene.Do("click Cards");
            Scene.Do("click Quake/Buy");
            Assert.True(Scene.Printed("[sound] Click_menu_buySucess"));
            Assert.Equal(1, PlayerPrefs.GetInt(Key("Quake")));
            // 1500 coins minus the 1000 price leaves 500.
            Assert.Equal(500, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal(new[] { "Canvas/Coins: 500" }, Shown("Canvas/Coins"));

            Scene.Do("click Skull Storm/Buy");
            Assert.True(Scene.Printed("[sound] Click_menu_buyDecline"));
            // With 500 coins the 1000 price is declined; GetInt returns 0 for a key never written.
            Assert.Equal(0, PlayerPrefs.GetInt(Key("Skull Storm")));
            Assert.Equal(500, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal(new[] { "Canvas/Coins: 500" }, Shown("Canvas/Coins"));

            Scene.Do("click Back");
            Scene.Do("click Cards");
            // Once bought, Quake is listed among the owned cards by name, between Meteor and
            // Slash, and only Skull Storm stays locked.
            Assert.Equal(AllCards.Take(4).Append("card Quake: owned").Append("card Slash: owned").Append(AllCards[6]), Shown("card "));
        }

        /// <summary>J5: `Add money` adds and saves 1000; `Reset cards` locks a bought card again and saves it.</summary>
        [Fact]
        public void AddMoneyAndResetCards()
        {
            Open(owned: "Quake");
            Scene.Do("click Add money");
            // Starting from 0 coins, one click gives 1000.
            Assert.Equal(1000, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal(new[] { "Canvas/Coins: 1000" }, Shown("Canvas/Coins"));

            Scene.Do("click Cards");
            Assert.Contains("card Quake: owned", Shown("card "));
            Scene.Do("click Back");
            Scene.Do("click Reset cards");
            Assert.Equal(0, PlayerPrefs.GetInt(Key("Quake")));
            Scene.Do("click Cards");
            Assert.Equal(AllCards, Shown("card "));
        }

        /// <summary>J6: `Start` loads the game; the kept managers survive and the new scene's copies remove themselves.</summary>
        [Fact]
        public void StartLoadsGame()
        {
            Open();
            // Kept before Start so the checks after loading can show these very instances
            // survived.
            AudioManager audio = AudioManager.Instance;
            ProgressManager progress = ProgressManager.Instance;
            Scene.Do("click Start");
            Scene.Until(() => Object.FindObjectOfType<GameManager>() != null, 3, "the game scene");
            // Lets the game scene's duplicate managers remove themselves before counting them.
            Scene.Run(0.1f);
            Assert.Null(Object.FindObjectOfType<MenuManager>());
            Assert.Same(audio, Object.FindObjectsOfType<AudioManager>().Single());
            Assert.Same(progress, Object.FindObjectsOfType<ProgressManager>().Single());
            Assert.True(Scene.Printed("[sound] Soundtrack_Game"));
        }
    }
}
