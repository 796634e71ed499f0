/*
 * Drives the garage through its public click handlers and checks money, ownership, equipment and
 * UI text after each step. Every test calls Menu to reset the statics and set the starting gold
 * and silver, builds the windows it needs, steps the engine, then asserts, mostly as tuples so one
 * failure shows all the values. Most tests end with NoErrors, so an exception the engine logged
 * and went past still fails them. Ownership is read in two places: OwnsRobot tests a bit in the
 * profile's opened-robots int, and Owns reads a shop data's OpenedItems bit array.
 */
using System;
using System.Linq;
using ProfileServises;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VideoStatsUpgrade;
using Xunit;

namespace Game.Tests
{
    public partial class GarageTests : GameTest
    {
        /// <summary>
        /// True when the bit at the item id is set in the shop's owned-item bits.
        /// </summary>
        static bool Owns(ItemsShopData shop, int id) => Get<System.Collections.BitArray>(shop, "OpenedItems").Get(id);

        /// <summary>
        /// Robot ids are bit positions, e.g. 0b1011 owns robots 0, 1 and 3 but not 2.
        /// </summary>
        static bool OwnsRobot(int id) => (ProfileServicesDataHandler.GetInt(BotsShopData.OPENED_BOTS_PREFS_KEY) & (1 << id)) != 0;

        [Fact]
        public void RobotShopShowsBuysAndEquipsRobots()
        {
            // 310 gold and 7000 silver cover the Driller after an exchange and then the Destroyer,
            // but leave too little for the Arsonist.
            var player = Menu(gold: 310, silver: 7000);
            var g = Garage();
            var showcase = Spawn<CameraScaleForMenu>(("RotatePivot", Go("pivot").transform), ("RobotsVariants", Go("robots").transform),
                ("CameraPositions", new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.forward })); // by robot id
            // One step lets the shop's start-up code fill the labels before the first check: the
            // starting Minibot is shown with no buy button.
            Engine.Step(0.02f);
            var viewer = Get<BotsShopViewer>(g.bots, "Viewer");
            Assert.Equal(("MINIBOT [1/4]", "Rank 1", false), (Text(viewer, "BotName"), Text(viewer, "Leauge"), Get<GameObject>(viewer, "BuyButton").activeSelf));

            // Shop order: league, then silver before gold, then price: Minibot, Driller, Destroyer, Arsonist.
            g.bots.OnSelectBotButtonClick(true);
            Assert.Equal(("DRILLER [2/4]", "7500", true), (Text(viewer, "BotName"), Text(viewer, "Price.Price"), Get<GameObject>(viewer, "BuyButton").activeSelf));
            g.bots.OnBuyButtonClick();
            // 500 silver short at 100 silver a gold: the exchange asks 5 gold, then the purchase goes through.
            Assert.Equal((true, "5", "500"), (g.exchange.gameObject.activeSelf, g.exchange.GoldText.text, g.exchange.SilverText.text));
            // Confirming the exchange finishes the pending purchase without a second buy click.
            g.exchange.OnExchangeButtonClick();
            Assert.True(OwnsRobot(3) && !g.exchange.gameObject.activeSelf && !Get<GameObject>(viewer, "BuyButton").activeSelf);
            // 7000 silver plus 5 × 100 exchanged makes 7500, so silver ends at 0 in both the
            // player and PlayerPrefs, and gold at 310 − 5 = 305. The Driller, id 3, becomes
            // selected.
            Assert.Equal((0, 0, 305, 3), (player.Silver, PlayerPrefsHelper.GetInt("SilverMoney"), player.Gold, BotsShopData.SelectedItemId));

            g.bots.OnSelectBotButtonClick(true);
            Assert.Equal(("DESTROYER [3/4]", "225"), (Text(viewer, "BotName"), Text(viewer, "Price.Price")));
            Assert.Equal(3, BotsShopData.SelectedItemId); // a locked robot is only shown
            g.bots.OnBuyButtonClick();
            // 305 − 225 leaves 80 gold, and the Destroyer's id 1 becomes selected.
            Assert.Equal((80, 1), (player.Gold, BotsShopData.SelectedItemId));

            g.bots.OnSelectBotButtonClick(true);
            Assert.Equal("250", Text(viewer, "Price.Price"));
            g.bots.OnBuyButtonClick();
            // 250 gold is more than 80, so the buy click switches the menu to the in-app shop;
            // robot 2 stays locked and gold is untouched.
            Assert.Equal((MainMenuState.Inapp, false, 80), (MainMenuController.CurrentState, OwnsRobot(2), player.Gold));

            g.bots.OnSelectBotButtonClick(false);
            g.bots.OnSelectBotButtonClick(false);
            // Going back twice from the Arsonist passes the Destroyer and reaches the owned
            // Driller, which is selected again as id 3.
            Assert.Equal(3, BotsShopData.SelectedItemId);
            // Half a second lets the showcase camera settle; id 3 picks CameraPositions[3], which
            // is Vector3.forward.
            Engine.Run(0.5f);
            Assert.Equal(Vector3.forward, showcase.transform.localPosition); // the showcase camera moved to the Driller
            // Driller: 400 body points, its 200-point starting armour and a drill of 40 per second.
            Assert.Equal(("400", "200", "40"), (Text(g.stats, "HealthValue"), Text(g.stats, "ArmorValue"), Text(g.stats, "DamageValue")));
            // Bars scale as value over maximum, checked to three decimals.
            Assert.Equal(400f / InitRobotStats.maxHealth, Get<RectTransform>(g.stats, "HealthSlider").localScale.x, 3);
            Assert.Equal(200f / InitRobotStats.maxArmor, Get<RectTransform>(g.stats, "ArmorSlider").localScale.x, 3);
            NoErrors();
        }

        [Fact]
        public void GoldIsExchangedForSilverAtTheBalanceRateButNotAboveTheGoldHeld()
        {
            // 10 gold caps every exchange in this test at 10 × 100 silver.
            var player = Menu(gold: 10);
            var go = Inactive("silverShop");
            var shop = Add<SilverShop>(go, ("GoldText", Part(typeof(InputField), "gold", go.transform)));
            go.SetActive(true);
            Engine.Step(0.02f);
            // The gold field opens showing all the gold held.
            Assert.Equal("10", shop.GoldText.text);
            shop.OnIncreaseButtonClick(5);
            // 10 + 5 = 15 gold at 100 silver each previews 1500.
            Assert.Equal("1500", shop.SilverText.text);
            shop.OnApplyButtonClick();
            // Applying 15 gold when only 10 are held changes nothing.
            Assert.Equal((10, 0), (player.Gold, player.Silver));
            shop.GoldText.text = "30";
            shop.OnChangeValue();
            // Typing 30 is clamped to the 10 held, and the preview follows at 1000.
            Assert.Equal(("10", "1000"), (shop.GoldText.text, shop.SilverText.text));
            shop.GoldText.text = "3";
            shop.OnChangeValue();
            shop.OnApplyButtonClick();
            // 3 gold applied leaves 7 gold and 300 silver, stored in PlayerPrefs as well.
            Assert.Equal((7, 300, 7, 300), (player.Gold, player.Silver, PlayerPrefsHelper.GetInt("GoldMoney"), PlayerPrefsHelper.GetInt("SilverMoney")));
        }

        [Fact]
        public void ArmourShopSellsAndEquipsTheSelectedRobotsArmour()
        {
            // 1500 silver buys armour 1 at 1000 but not armour 2 at 2900.
            var player = Menu(gold: 100, silver: 1500);
            var g = Garage();
            Engine.Step(0.02f);
            var data = Get<ItemsShopData>(g.armor, "Data");
            var buy = Get<Button>(g.armor, "BuyButton");
            Assert.Equal(0, ItemsShopData.EquippedArmor);

            // Selecting the slot only previews; EndsWith allows extra text in front of the price.
            Click(g.armor, "SelectItemsButtons.1");
            Assert.EndsWith("1000", Text(g.armor, "Viewer.BuyButtonPrice.Price"));
            Engine.Run(0.3f);
            // After the preview animation, armour 1 shows +60 armour and +20 health.
            Assert.Equal(("+60", "+20"), (Text(g.stats, "ArmorAdditionalValue"), Text(g.stats, "HelthAdditionalValue")));
            buy.onClick.Invoke();
            // 1500 − 1000 leaves 500 silver, and the bought armour is equipped at once.
            Assert.Equal((true, 1, 500), (Owns(data, 1), ItemsShopData.EquippedArmor, player.Silver));
            Engine.Run(0.3f);
            // 210 armour is the previewed +60, and 420 health is 400 + 20.
            Assert.Equal(("210", "420"), (Text(g.stats, "ArmorValue"), Text(g.stats, "HealthValue")));
            // Only the equipped item's model is shown on robot 0.
            Assert.True(data.Items[0][1].Model.activeSelf && !data.Items[0][0].Model.activeSelf);

            // A weaker armour previews the loss in red; the equipped one takes the preview back.
            var health = Get<RectTransform>(g.stats, "HealthSlider");
            Click(g.armor, "SelectItemsButtons.0");
            Engine.Run(0.3f);
            Assert.Equal("-20", Text(g.stats, "HelthAdditionalValue"));
            Assert.Equal(400f / InitRobotStats.maxHealth, health.localScale.x, 3);
            // The preview bar's scale is 20 / 400 = 0.05, while the health bar stays at 400.
            Assert.Equal(20f / 400f, Get<RectTransform>(g.stats, "NewHealthSlider").localScale.x, 3);
            Click(g.armor, "SelectItemsButtons.1");
            Engine.Run(0.3f);
            // Reselecting the equipped armour returns the bar to 420 with no preview.
            Assert.Equal(new Vector3(420f / InitRobotStats.maxHealth, 1, 1), health.localScale);

            Click(g.armor, "SelectItemsButtons.6");
            buy.onClick.Invoke();
            // Armour 6 sends the menu to the in-app shop instead of buying.
            Assert.Equal(MainMenuState.Inapp, MainMenuController.CurrentState);
            Click(g.armor, "SelectItemsButtons.2");
            buy.onClick.Invoke();
            // Armour 2 costs 2900 silver; with 500 held, 2400 is missing, so the exchange asks for
            // 24 gold.
            Assert.Equal((true, "24"), (g.exchange.gameObject.activeSelf, g.exchange.GoldText.text));
            // Neither failed purchase opened an item or moved money.
            Assert.Equal((false, false, 100, 500), (Owns(data, 2), Owns(data, 6), player.Gold, player.Silver));

            // Another player's garage shows their armour and weapon; the player's own stay saved.
            RfLeaderBoard.UserGarageView.UserGarageInfo(new UserGarage { Bot = 0, Armor = 3, Weapon = 2 });
            Assert.True(data.Items[0][3].Model.activeSelf && !data.Items[0][1].Model.activeSelf);
            Assert.True(Get<ItemsShopData>(g.weapons, "Data").Items[0][2].Model.activeSelf);
            // Showing another player's garage changes only the models; the saved equipment ids
            // keep 1 and 0.
            Assert.Equal((1, 0), (ItemsShopData.EquippedArmor, ItemsShopData.EquippedWeapon));
            NoErrors();
        }

        [Fact]
        public void ArmourShopShowsTheItemsOfTheEquippedRobot()
        {
            // 300 gold buys the Destroyer for 225, and 3000 silver then covers its 2700 armour.
            var player = Menu(gold: 300, silver: 3000);
            var g = Garage();
            Engine.Step(0.02f);
            g.bots.OnSelectBotButtonClick(true);
            g.bots.OnSelectBotButtonClick(true);
            g.bots.OnBuyButtonClick(); // the Destroyer: armours 10 and 11
            // Toggling the shop off and on makes it rebuild its slots for the newly equipped
            // robot.
            g.armor.gameObject.SetActive(false);
            g.armor.gameObject.SetActive(true);
            // The Destroyer has two armours, so slot 1 shows 2700 and slot 2 is hidden.
            Assert.Equal(("2700", true, false), (Text(g.armor, "Viewer.ItemsGUI.1.Price.Price"),
                Get<RectTransform>(g.armor, "Viewer.ItemsGUI.1.ItemGUITransform").gameObject.activeSelf,
                Get<RectTransform>(g.armor, "Viewer.ItemsGUI.2.ItemGUITransform").gameObject.activeSelf));
            Click(g.armor, "SelectItemsButtons.1");
            Click(g.armor, "BuyButton");
            // Armour 11 is equipped for the Destroyer while robot 0 keeps its armour 0, and 3000 −
            // 2700 leaves 300 silver.
            Assert.Equal((11, 0, 300), (ItemsShopData.EquippedArmor, ItemsShopData.equippedArmor(0), player.Silver));
            Engine.Run(0.3f);
            Assert.Equal(("360", "710"), (Text(g.stats, "ArmorValue"), Text(g.stats, "HealthValue")));
            NoErrors();
        }

        [Fact]
        public void OlderArmourAndWeaponShopsSellAndEquipByItemId()
        {
            // These balance arrays are shared by every test, so the finally block puts the prices
            // back.
            var armors = BalanceJsonParser.RobotsStats[0].Armors;
            var weapons = BalanceJsonParser.RobotsStats[0].Weapons;
            armors[2].Price = weapons[2].Price = 3200; // sorts item 3 before item 2
            try
            {
                var player = Menu(gold: 20, silver: 7000);
                var menu = OldMenu();
                var badge = Badge();
                var armor = OldItemsShop<ArmorShop>(badge);
                var weapon = OldItemsShop<WeaponsShop>(badge);
                // Both starting items are equipped when the shops start.
                Assert.True(PlayerPrefsHelper.GetBool("ItemEquipedArmor0") && PlayerPrefsHelper.GetBool("ItemEquipedWeapon0"));
                foreach (var (shop, key, stat) in new (BaseItemsShop, string, string)[] { (armor, "Armor", "330"), (weapon, "Weapon", "56") })
                {
                    // Waiting 1.1 s lets the previous click sound end, so Clicks counts only this
                    // click.
                    Engine.Run(1.1f);
                    // Row 2 holds item 3 once the raised price reorders the list.
                    Click(shop, "Items.2.ItemInShop.SelectButton");
                    Assert.Equal((1, stat), (Clicks, Text(shop, "SelectedItemGUI.Stat")));
                    Click(shop, "SelectedItemGUI.BuyButton.Btn");
                    Assert.True(PlayerPrefsHelper.GetBool("ItemOpened" + key + 3) && PlayerPrefsHelper.GetBool("ItemEquiped" + key + 3));
                    // Buying item 3 unequips item 0 and leaves item 2 unowned.
                    Assert.False(PlayerPrefsHelper.GetBool("ItemEquiped" + key + 0) || PlayerPrefsHelper.GetBool("ItemOpened" + key + 2));
                    Assert.True(Get<GameObject>(shop, "Items.2.ItemInShop.ItemModel").activeSelf && !Get<GameObject>(shop, "Items.3.ItemInShop.ItemModel").activeSelf);
                }
                // The two purchases took 6200 of the 7000 silver.
                Assert.Equal(800, player.Silver);
                Assert.Contains(Logs, l => l.Contains("buy_item {id=3, name=Spiked Armor, type=armor}"));
                Assert.Contains(Logs, l => l.Contains("buy_item {id=3, name=Battle Axe, type=weapon}"));

                Click(armor, "Items.4.ItemInShop.SelectButton");
                Click(armor, "SelectedItemGUI.BuyButton.Btn");
                // A failed buy opens the exchange with 20 in the gold field and leaves silver at
                // 800.
                Assert.Equal((true, "20", 800), (menu.CurrencyExchanger.gameObject.activeSelf, menu.CurrencyExchanger.GoldText.text, player.Silver));
                NoErrors();
            }
            finally
            {
                armors[2].Price = weapons[2].Price = 2900;
            }
        }

        [Fact]
        public void OlderRobotShopSellsRobotsUnderItsOwnKeys()
        {
            var player = Menu(gold: 10, silver: 7000);
            var menu = OldMenu();
            // Five rows are built, but the label counts four.
            var shop = OldRobotShop(5);
            // Outside the holiday event the event robot (the last row) is left out.
            Assert.Equal((true, "MINIBOT [1 / 4]"), (PlayerPrefsHelper.GetBool("ItemOpenedBots0"), Text(shop, "BotName")));
            shop.SelectNextItem(true);
            Assert.Equal(("DRILLER [2/4]", "7500", true), (Text(shop, "BotName"), Text(shop, "Price.Price"), Get<GameObject>(shop, "BuyButton").activeSelf));
            // 7500 silver is 500 short, so the exchange asks for 5 gold.
            shop.BuyItem();
            Assert.Equal((true, "5"), (menu.CurrencyExchanger.gameObject.activeSelf, menu.CurrencyExchanger.GoldText.text));
            menu.CurrencyExchanger.OnExchangeButtonClick();
            // This shop needs a second buy call after the exchange.
            shop.BuyItem();
            // Gold ends at 10 − 5 = 5 and silver at 0, and the Driller, id 3, is selected.
            Assert.Equal((true, 5, 0, 3), (PlayerPrefsHelper.GetBool("ItemOpenedBots3"), player.Gold, player.Silver, BotsShop.SelectedItemId));
            // An owned robot shows the start button in place of buy.
            Assert.True(Get<GameObject>(shop, "StartButton").activeSelf && !Get<GameObject>(shop, "BuyButton").activeSelf);

            shop.SelectNextItem(true);
            shop.BuyItem();
            // The next robot is too dear for 5 gold, so the in-app window opens and robot 1 stays
            // locked.
            Assert.Equal((MenuController.enMenuType.inapp, true), (menu.MenuType, menu.InappWindow.activeSelf));
            Assert.Equal((false, 5), (PlayerPrefsHelper.GetBool("ItemOpenedBots1"), player.Gold));
            NoErrors();
        }

        [Fact]
        public void OldestShopsAndRobotSelectorUseTheirOwnKeys()
        {
            // 7000 silver buys armour 1 and robot 1 but not armour 3.
            var player = Menu(gold: 100, silver: 7000);
            var menu = OldMenu();
            Engine.Step(0.02f);
            var selector = BotSelector.Instance;
            var armor = OldestShop("Armor", "light armor", "steel armor", "spiked armor", "heavy armor");
            var bots = OldestShop("Bots", "minibot", "arson", "captain");
            Assert.True(armor.Items[0].Eqiped && armor.Items[0].ItemObject.activeSelf);
            Assert.Equal(("MINIBOT [1/3]", false), (selector.Name.text, selector.LockedGO.activeSelf));

            armor.SelectItem(1);
            Assert.True(armor.Items[1].SelectedWindow.activeSelf);
            armor.BuyItem(1);
            Assert.True(PlayerPrefsHelper.GetBool("ItemOpenedArmor1") && PlayerPrefsHelper.GetBool("ItemEquipedArmor1"));
            // Armour 1 costs 1500, leaving 5500.
            Assert.Equal((1, 5500), (PlayerPrefsHelper.GetInt("EquipedArmorArmor"), player.Silver));
            Assert.True(armor.Items[1].ItemObject.activeSelf && !armor.Items[0].ItemObject.activeSelf);
            armor.BuyItem(3);
            Assert.Equal((MenuController.enMenuType.inapp, false), (menu.MenuType, PlayerPrefsHelper.GetBool("ItemOpenedArmor3")));
            armor.SelectItem(0);
            // Selecting owned armour 0 equips it again.
            Assert.Equal(0, PlayerPrefsHelper.GetInt("EquipedArmorArmor"));

            // A locked robot is shown with the lock and its stats, and not saved as selected.
            selector.NextBot(1);
            Assert.Equal((true, 0.66f, 0.56f, 0), (selector.LockedGO.activeSelf, selector.ArmorSlider.value, selector.WeaponSlider.value, PlayerPrefsHelper.GetInt("selectedBot")));
            bots.BuyItem(1);
            Assert.True(PlayerPrefsHelper.GetBool("ItemOpenedBots1") && PlayerPrefsHelper.GetBool("ItemEquipedBots1"));
            // Robot 1 costs 5000, leaving 500, and buying it also selects it.
            Assert.Equal((1, 500, false), (PlayerPrefsHelper.GetInt("selectedBot"), player.Silver, selector.LockedGO.activeSelf));
            selector.NextBot(1);
            // The locked third robot shows the lock, and the saved selection stays 1.
            Assert.Equal(("ARSONIST [3/3]", true, 1), (selector.Name.text, selector.LockedGO.activeSelf, PlayerPrefsHelper.GetInt("selectedBot")));
            NoErrors();
        }

        [Fact]
        public void PaintIsBoughtFor250SilverOnlyWhenThePlayerHasIt()
        {
            // 300 silver pays for one 250 set but not a second.
            var player = Menu(silver: 300);
            var armor = new GameObject("armor");
            var plates = Enumerable.Range(0, 2).Select(i => new GameObject("plate" + i).AddComponent<MeshRenderer>()).ToArray();
            foreach (var p in plates) p.transform.SetParent(armor.transform);
            var go = Inactive("paintBox");
            var paint = Add<PaintBox>(go, ("SheepArmor", armor));
            go.SetActive(true);
            Engine.Step(0.02f);
            // Disabled here so the failed purchase below can be seen turning it back on.
            paint.CurMoney.enabled = false;
            Assert.True(paint.Equiped[0].activeSelf);

            paint.ShowBuyWindow(2);
            Assert.Equal(("250", true), (paint.Price.text, paint.PaintBoxWindow.activeSelf));
            paint.BuyPaintSet();
            // 300 − 250 leaves 50, set 2 is stored, and the window closes.
            Assert.Equal((50, 2, false), (player.Silver, PlayerPrefsHelper.GetInt("color"), paint.PaintBoxWindow.activeSelf));
            Assert.True(paint.Equiped[2].activeSelf && !paint.Equiped[0].activeSelf);
            // Every renderer under the armour takes set 2's material.
            Assert.All(plates, p => Assert.Same(paint.NewMaterials[2], p.material));

            paint.ShowBuyWindow(1);
            paint.BuyPaintSet();
            // With 50 silver, the window stays open, the money display is switched back on, and
            // nothing else changes.
            Assert.Equal((true, true, 50, 2), (paint.CurMoney.enabled, paint.PaintBoxWindow.activeSelf, player.Silver, PlayerPrefsHelper.GetInt("color")));
            Assert.Same(paint.NewMaterials[2], plates[0].material);
        }

        [Fact]
        public void RobotIsRepairedForGoldForSilverByDamageOrFreeOnceTheRepairTimeHasPassed()
        {
            // The robot starts wrecked, with the free repair ten minutes away.
            PlayerPrefsHelper.SetInt("PlayerHp", 0);
            PlayerPrefsHelper.SetString("RepairTimeSTR", DateTime.Now.AddSeconds(600).ToString());
            var player = Menu(gold: 15, silver: 150);
            var go = Inactive("health");
            var health = Add<HealthMenu>(go);
            go.SetActive(true);
            Engine.Step(0.02f);
            Assert.True(health.RepairButton.activeSelf && health.needRepair);
            // Either text passes, depending on whether a second has passed before the first step.
            Assert.Contains(health.RepairTimeText.text, new[] { "09:59", "10:00" });
            health.OnRepairButtonClick(false);
            // The gold repair costs 10 of the 15 gold and restores 100 health.
            Assert.Equal((100, 100, 5, false), (player.PlayerHp, PlayerPrefsHelper.GetInt("PlayerHp"), player.Gold, health.RepairButton.activeSelf));

            // As the asserts show, SetPlayerHp(n) leaves PlayerHp at 100 − n.
            player.SetPlayerHp(100);
            health.Refresh();
            health.OnRepairButtonClick(false); // 5 gold is too little
            Assert.Equal((0, 5), (player.PlayerHp, player.Gold));
            Engine.Run(1f);
            // One second is not enough while the repair time is still ahead.
            Assert.Equal(0, player.PlayerHp);
            PlayerPrefsHelper.SetString("RepairTimeSTR", DateTime.Now.AddSeconds(-1).ToString());
            Engine.Run(1f);
            // Once the repair time has passed, health returns without costing gold.
            Assert.Equal((100, 5), (player.PlayerHp, player.Gold));

            // Silver repair costs the config price per 25 points lost: 40 lost costs 100.
            player.SetPlayerHp(40);
            health.Refresh();
            Assert.Equal(("100", true), (health.SilverRepairPrice.text, health.RepairButtonSilver.activeSelf));
            health.OnSilverRepairButtonClick();
            // 150 − 100 leaves 50 silver.
            Assert.Equal((100, 50), (player.PlayerHp, player.Silver));
            player.SetPlayerHp(60);
            health.Refresh();
            health.OnSilverRepairButtonClick(); // 200 silver is too much
            // The 60-point repair costs 200, more than the 50 held, so nothing changes.
            Assert.Equal((40, 50), (player.PlayerHp, player.Silver));
            NoErrors();
        }

        [Fact]
        public void TestDriveAfterEveryThirdLossLeadsToTheDiscountOffer()
        {
            // Three losses make the test drive offer show on this menu.
            PlayerPrefsHelper.SetInt("Loses", 3);
            var player = Menu(gold: 300);
            ProfileServicesDataHandler.SetInt(BotsShopData.OPENED_BOTS_PREFS_KEY, 0b1011); // only the Arsonist is locked
            Garage();
            var drive = TestDrive();
            // 2.1 s covers the delay before the window opens.
            Engine.Run(2.1f);
            var trial = Get<TrialBattle>(drive, "TrialController");
            Assert.True(Get<GameObject>(drive, "TestDriveWindow").activeSelf && trial.gameObject.activeSelf);
            Assert.Equal((2, "Arsonist"), (PlayerCharacterSwitcher.TrialBotId, Text(trial, "BotName")));
            Click(trial, "WatchVideoButton");
            // The trial battle loads a single enemy.
            Assert.Equal((true, 1), (PlayerCharacterSwitcher.TrialBattle, LoadEnemys.NeedEnemysToLoad));
            NoErrors();
            Engine.Step(0.02f);
            // Exactly one scene loaded, one of game2, game3 or game4.
            Assert.Matches("^game[234]$", LoadedScenes.Single());
            Exceptions.Clear(); // the stand-in destroys children before their parent's OnDisable (ItemsShopViewer)

            // Back in the menu after the trial battle the robot is offered at the balance's discount.
            SceneManager.LoadScene("menu");
            Engine.Step(0.02f);
            player = MenuScene();
            Garage();
            drive = TestDrive();
            Engine.Run(2.1f);
            var sale = Get<SaleBot>(drive, "SaleBotController");
            // The enemy count is back at 3 after the trial.
            Assert.True(sale.gameObject.activeSelf && !PlayerCharacterSwitcher.TrialBattle && LoadEnemys.NeedEnemysToLoad == 3);
            // 250 is the old price, and 200 is the discounted one.
            Assert.Equal(("250", "200"), (Text(sale, "OldPriceText"), Get<Button>(sale, "BuyButton").GetComponentInChildren<Text>().text));
            Click(sale, "BuyButton");
            // 300 − 200 leaves 100 gold, and robot 2 is owned and selected.
            Assert.Equal((true, 100, 2), (OwnsRobot(2), player.Gold, BotsShopData.SelectedItemId));
            Assert.False(sale.gameObject.activeSelf || Get<GameObject>(drive, "TestDriveWindow").activeSelf);
            NoErrors();
        }

        [Fact]
        public void DiscountOfferWithTooLittleGoldOpensTheInappShop()
        {
            // 100 gold is below the 280 discounted price.
            var player = Menu(gold: 100);
            Garage();
            PlayerCharacterSwitcher.TrialBattle = true;
            PlayerCharacterSwitcher.TrialBotId = 5; // Captain: 350 gold, 280 with the discount
            var drive = TestDrive();
            Engine.Run(2.1f);
            var sale = Get<SaleBot>(drive, "SaleBotController");
            Assert.Equal("280", Get<Button>(sale, "BuyButton").GetComponentInChildren<Text>().text);
            Click(sale, "BuyButton");
            Assert.Equal((MainMenuState.Inapp, false, 100, 0), (MainMenuController.CurrentState, OwnsRobot(5), player.Gold, BotsShopData.SelectedItemId));
        }

        [Fact]
        public void DiscountOfferSellsTheDestroyerThroughBillingToo()
        {
            // Zero money, so only the store purchase can pay.
            Menu();
            Garage();
            PlayerCharacterSwitcher.TrialBattle = true;
            PlayerCharacterSwitcher.TrialBotId = 1; // Destroyer: also sold as destroyer_bot_1
            var sale = Get<SaleBot>(TestDrive(), "SaleBotController");
            Engine.Run(2.1f);
            // The store approves the next purchase; without this, billing declines it.
            UnityEngine.Purchasing.TestStore.ApproveNextPurchase();
            Click(sale, "InnapBuyButton");
            Assert.Equal((true, 1, false), (OwnsRobot(1), BotsShopData.SelectedItemId, sale.gameObject.activeSelf));
            NoErrors();
        }

        [Fact]
        public void VipGarageIsBoughtThroughBillingAndItsVideoBoostLastsTheBalancesBattles()
        {
            var player = Menu();
            ItemsShopViewer.SelectedArmorGroup = ItemsShopViewer.SelectedWeaponGroup = 2; // boost: a rolled bonus x 3
            var (garage, offer) = VipGarage();
            var vip = garage.GetComponent<VipGarageController>();
            Engine.Step(0.02f);
            var main = Get<GameObject>(garage, "allWindows.m_MainWindow");
            // The collect video counts, then offers the garage: billing declines it.
            garage.ShowReward_Collect();
            Engine.Run(0.7f);
            // Without approval billing declines, which the fail_inapp counter records.
            Assert.Equal((1, 1), (RewardVideoStatsController.RewardsVideo_Count, PlayerPrefs.GetInt("fail_inapp")));
            garage.OnMainButtonClick();
            // A declined offer leaves the old garage shown.
            Assert.Equal((false, false, false, true), (GlobalStats.HasVipGarage, main.activeSelf, offer.activeSelf, vip.OldGarage.activeSelf));
            var vipButton = Spawn<VipPurchaseButton.PurchaseVipStatusButton>(); // the VIP offer of the win window
            vipButton.OnBuyVipButtonClick();
            // The win window's VIP offer is declined the same way.
            Assert.False(player.VipStatus || PELLATORStoreManager.Instance.FindItemByID("vip").bought);
            UnityEngine.Object.DestroyImmediate(vipButton.gameObject);

            UnityEngine.Purchasing.TestStore.ApproveNextPurchase();
            garage.OnMainButtonClick();
            // The approved purchase opens the garage's ready window and keeps the boost offer
            // shown.
            Assert.Equal((true, true, true, true, false), (GlobalStats.HasVipGarage, main.activeSelf,
                Get<GameObject>(garage, "allWindows.m_ReadyWindow").activeSelf, offer.activeSelf, vip.OldGarage.activeSelf));
            Assert.Equal(MainMenuState.Garage, MainMenuController.CurrentState);

            Click(garage, "ArmorBoosts.m_BoostImage");
            Logs.Clear();
            garage.ShowReward_Boost();
            int boost = GlobalStats.IncArmorStats;
            // The possible values are 3, 6, 9 or 15.
            Assert.Contains(boost, new[] { 3, 6, 9, 15 });
            Assert.Equal(("+" + boost, 3, 0, 0), (Text(garage, "ArmorBoosts.m_ValueBoost"), GlobalStats.IncStatsBattlesLeft, GlobalStats.IncWeaponStats, GlobalStats.IncHealthStats));
            // Logs was cleared just before, so exactly one video show is logged.
            Assert.Single(Logs, l => l.Contains("reward_video_show {place=girl_boosters}"));
            Assert.Equal(("Boost active: 3 battles left", false), (Text(garage, "mainButtons.0.m_DiscriptionText"), main.activeSelf));
            Func<enBonusType, string> label = type => UnityEngine.Object.FindObjectsOfType<MainStatsWindowVisual>()
                .Single(l => l.ThisBonusType == type).GetComponent<Text>().text;
            Assert.Equal(("+" + boost, ""), (label(enBonusType.Armor), label(enBonusType.Weapon)));

            // Each battle started uses one boosted battle; the menu after the last one drops the boost.
            for (int left = 2; left >= 0; left--)
            {
                SceneManager.LoadScene("game2");
                Engine.Step(0.02f);
                Battle();
                Engine.Step(0.02f);
                Assert.Equal((left, boost), (GlobalStats.IncStatsBattlesLeft, GlobalStats.IncArmorStats));
            }
            SceneManager.LoadScene("menu");
            Engine.Step(0.02f);
            MenuScene();
            VipGarage();
            // The first menu after the last battle drops the armour bonus and clears its label.
            Assert.Equal((0, ""), (GlobalStats.IncArmorStats, label(enBonusType.Armor)));
            NoErrors();
        }

        [Fact]
        public void OneTimeRefundPaysBackOwnedRobotsArmourAndWeaponsOnce()
        {
            var player = Menu();
            // Marks the Destroyer, its armour 1 and the Minibot's weapon 1 as owned.
            foreach (var key in new[] { "ItemOpenedBot1", "ItemOpenedArmorsDestroyer1", "ItemOpenedWeaponsMinibot1" })
                PlayerPrefsHelper.SetBool(key, true);
            Action refund = () =>
            {
                var go = Inactive("restoreMoney");
                // Prices with a leading g are paid in gold. The Destroyer's 225 plus its armour's
                // 20 gives 245 gold, and the Minibot's weapon gives 1500 silver.
                Add<RestoreMoney>(go, ("BotNames", new[] { "Minibot", "Destroyer" }), ("RestoreMoneyForBots", new[] { "0", "g225" }),
                    ("Armors", new[] { new RestoreMoney.Prices { ItemPrice = new[] { "0", "1000" } }, new RestoreMoney.Prices { ItemPrice = new[] { "0", "g20" } } }),
                    ("Weapons", new[] { new RestoreMoney.Prices { ItemPrice = new[] { "0", "1500" } }, new RestoreMoney.Prices { ItemPrice = new[] { "0", "2700" } } }));
                go.SetActive(true);
                Engine.Step(0.02f);
            };
            refund();
            Assert.Equal((245, 1500), (player.Gold, player.Silver));
            // The refunded robot and armour keys are removed.
            Assert.False(PlayerPrefsHelper.HasKey("ItemOpenedBot1") || PlayerPrefsHelper.HasKey("ItemOpenedArmorsDestroyer1"));
            PlayerPrefsHelper.SetBool("ItemOpenedBot1", true);
            refund();
            // Setting the key again pays nothing more, since the refund runs only once.
            Assert.Equal((245, 1500), (player.Gold, player.Silver));
            NoErrors();
        }
    }
}
