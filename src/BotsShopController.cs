/*
 * Drives the bot shop screen by keeping the selection in BotsShopData in step with what
 * BotsShopViewer shows. It handles the browse and buy buttons and picks bots for trial drives.
 * Awake fills the item list before any handler can run and binds static delegates that
 * TestDriveController invokes. OnEnable restores the saved bot, and OnDisable drops the silver
 * listener. Selection works on indexes into Data.Items, but events, saved settings and the trial
 * id carry bot ids, so most methods scan the list to turn an id into an index.
 */
using UnityEngine;
using System.Linq;
using ProfileServises;
using RfLeaderBoard;

[RequireComponent(typeof(BotsShopData))]
[RequireComponent(typeof(BotsShopViewer))]
public class BotsShopController : MonoBehaviour
{
    /// <summary>
    /// Raised with the id of the bot now chosen, not its list index.
    /// </summary>
    public static event System.Action<int> botChanged;

    /// <summary>
    /// Raised with the id of the bot chosen for a trial drive.
    /// </summary>
    public static event System.Action<int> trialBotChange;

    [SerializeField]
    private BotsShopData Data;

    [SerializeField]
    private BotsShopViewer Viewer;

    void Awake()
    {
        // Must run before the subscriptions below, so that Items holds balance prices, ids and
        // sort order before any handler indexes it.
        Data.InitShop();
        UserGarageView.UserGarageInfo += SelectBot;
        switchBotAfterButtonClick += SwitchAfterButtonClick;
        switchBot += TrialBotSwitch;
        // After a purchase made elsewhere, re-reading the opened mask keeps IsOpened current.
        SaleBot.BotBuyDone += Data.InitShop;
    }

    void OnDestroy()
    {
        switchBotAfterButtonClick -= SwitchAfterButtonClick;
        UserGarageView.UserGarageInfo -= SelectBot;
        SaleBot.BotBuyDone -= Data.InitShop;

        switchBot -= TrialBotSwitch;
    }

    /// <summary>
    /// These are public static delegate fields rather than events, so other classes such as
    /// TestDriveController invoke them directly. switchBot and switchBotAfterButtonClick are bound
    /// to this instance in Awake.
    /// </summary>
    public static System.Action<bool> buyBot;
    public static System.Action switchBot;
    public static System.Action switchBotAfterButtonClick;
    /// <summary>
    /// Re-selects the bot named by PlayerCharacterSwitcher.TrialBotId. Outside a trial battle,
    /// ViewBot sets that id to the shown bot, so a test drive started by button uses the bot being
    /// browsed.
    /// </summary>
    public void SwitchAfterButtonClick()
    {
        for (int i = 0; i < Data.Items.Count; i++)
        {
            if (Data.Items[i].id == PlayerCharacterSwitcher.TrialBotId)
            {
                Data.SelectItem(i);
                Viewer.ViewBot(i, true);
                PlayerCharacterSwitcher.TrialBotId = Data.Items[i].id;
                trialBotChange(Data.Items[i].id);
                break;
            }
        }
    }

    public void TrialBotSwitch()
    {
        // Holds a bot id, not a count.
        int count = 0;

        if (!PlayerCharacterSwitcher.TrialBattle)
        {
            // Despite the variable name, this collects the ids of bots not yet opened, which are
            // the candidates for a trial.
            var openedBots = Data.Items.Where((bot) => (!Data.IsOpened(bot.id))).Select((bot)=> bot.id).ToArray();

            if (openedBots.Length > 0)
            {
                // Unity's integer Random.Range excludes the upper bound, so every index from 0 to
                // Length-1 can be drawn.
                count = openedBots[UnityEngine.Random.Range(0, openedBots.Length)];
                TestDriveController.SavedTrialBotId = count;
            }
            else
            {
                // With every bot opened there is nothing left to try. The value -1 makes
                // TestDriveController.CloseAll move on, and raising BotBuyDone both closes the
                // windows and reloads the mask.
                TestDriveController.SavedTrialBotId = -1;
                SaleBot.BotBuyDone();
                return;
            }

           
        }
        else
        {
            // During a trial battle the same bot is kept, so the sale offer matches the bot just
            // driven.
            count = PlayerCharacterSwitcher.TrialBotId;
        }

        // Maps the id to an index. SelectItem equips only an opened bot, so a locked trial bot is
        // shown without replacing the saved selection.
        for (int i = 0; i < Data.Items.Count; i++)
        {
            if (Data.Items[i].id == count)
            {
                Data.SelectItem(i);
                Viewer.ViewBot(i, true);
                PlayerCharacterSwitcher.TrialBotId = Data.Items[i].id;
                trialBotChange(Data.Items[i].id);
                break;
            }
        }


    }

    void OnEnable()
    {
        // If bot id 0 is not opened, the profile is treated as fresh: its bit is opened and the
        // first list entry is shown.
        if (!Data.IsOpened(0))
        {
            Data.OpenStartItems();
            Viewer.ViewBot(0);
        }
        else
        {
            int count = Data.Items.Count;

            // A saved id whose bot is not opened falls back to id 0.
            if (!Data.IsOpened(BotsShopData.SelectedItemId))
            {
                BotsShopData.SelectedItemId = 0;
            }
            int selected_bot = BotsShopData.SelectedItemId;

            var bots = Data.Items;
            for (int i = 0; i < count; i++)
            {
                if (bots[i].id == selected_bot)
                {
                    Data.SelectItem(i);
                    Viewer.ViewBot(i);
                    break;
                }
            }
        }
        // Tells listeners the equipped bot id each time the shop is enabled.
        botChanged(BotsShopData.SelectedItemId);
        // While the shop is open, any silver change, such as one after a currency exchange,
        // re-runs the buy attempt for the selected bot.
        CurrencyExchange.SilverChanged += OnBuyButtonClick;
    }

    /// <summary>
    /// Shows the bot named in the garage info without changing the selection or the equipped bot.
    /// If viewing throws, index 0 is shown instead, and if no id matches, nothing changes.
    /// </summary>
    void SelectBot(UserGarage userinfo)
    {
        int count = Data.Items.Count;
        int selected_bot = userinfo.Bot;
        var bots = Data.Items;
        for (int i = 0; i < count; i++)
        {
            if (bots[i].id == selected_bot)
            {
                try
                {
                    Viewer.ViewBot(i);
                }
                catch (System.Exception)
                {
                    Viewer.ViewBot(0);
                }
                break;
            }
        }
    }
    void OnDisable()
    {
        CurrencyExchange.SilverChanged -= OnBuyButtonClick;
    }

    /// <summary>
    /// Steps through the list with wrap-around. With 5 items (max 4), next from 4 gives 0, and
    /// previous from 0 gives 4.
    /// </summary>
    public void OnSelectBotButtonClick(bool isNext)
    {
        int selected = Data.selectedItem;
        int max = Data.Items.Count - 1;
        if (isNext)
        {
            if (selected == max)
            {
                Data.SelectItem(0);
                selected = 0;
                Viewer.ViewBot(0, true, max);
            }
            else
            {
                Data.SelectItem(selected + 1);
                selected = Data.selectedItem;
                Viewer.ViewBot(selected, Data.Items[selected].IsSilverPrice, selected - 1);
            }
        }
        else
        {
            if (selected == 0)
            {
                Data.SelectItem(max);
                selected = max;
                Viewer.ViewBot(max);
            }
            else
            {
                Data.SelectItem(selected - 1);
                selected = Data.selectedItem;
                Viewer.ViewBot(selected, Data.Items[selected].IsSilverPrice, selected + 1);
            }
        }
        MySoundPlayer.Instance.Play("click");
        if (botChanged!= null) {
            botChanged(Data.Items[selected].id);
        }
        Viewer.ViewLeauge();
    }

    /// <summary>
    /// There are four outcomes. Enough silver or gold in the bot's currency buys it. A silver bot
    /// the player can't afford, while holding any gold, opens the exchange panel for the shortfall.
    /// Anything else, including a gold bot that costs too much, opens the in-app shop.
    /// </summary>
    public void OnBuyButtonClick()
    {
        BotsShopData.t_Item selected = Data.Items[Data.selectedItem];
        if (selected.IsSilverPrice && GlobalStats.Instance.Silver >= selected.Price)
        {
            buyItem(true, (int)selected.Price, selected.id);
        }
        else if (!selected.IsSilverPrice && GlobalStats.Instance.Gold >= selected.Price)
        {
            buyItem(false, (int)selected.Price, selected.id);
        }
        else if (selected.IsSilverPrice && GlobalStats.Instance.Silver < selected.Price && GlobalStats.Instance.Gold > 0)
        {
            Viewer.ShowSilverExchangePanel(selected.Price);
        }
        else
        {
            Viewer.ShowInappShop();
        }
        MySoundPlayer.Instance.Play("click");
    }

    void buyItem(bool isSilver, int price, int id)
    {
        MainAchivController.AchivInterface.GetAchiv(AchivData.achievement_minibot_collector, 1);
        Data.OpenSelectedItem();
        Viewer.HideBuyButton();

        if (isSilver)
        {
            // Spending passes a negative amount to the same method that grants currency.
            GlobalStats.Instance.GetSilver(-price);
        }
        else
        {
            GlobalStats.Instance.GetGold(-price);
        }
        MySoundPlayer.Instance.Play("buy", 0.7f);
        // OpenSelectedItem just above set SelectedItemId to this bot, so the name lookup matches
        // the bought id.
        Voronki.Buy_bot(id, BalanceJsonParser.RobotsStats.First(robot => robot.Id == BotsShopData.SelectedItemId).Name);
        buyBot(false);
    }
}
