/*
 * Two seconds after the menu starts, decides whether to offer a bot sale after a trial battle, a
 * trial drive after every third loss, or nothing. It asks BotsShopController through its static
 * delegates to pick the bot. It registers the window with SideMenuController, so the side menu
 * queue continues once the window closes.
 */
using System.Collections;
using UnityEngine;


public class TestDriveController : MonoBehaviour
{
    [SerializeField]
    GameObject TestDriveWindow;

    [SerializeField]
    SaleBot SaleBotController;

    [SerializeField]
    TrialBattle TrialController;

    /// <summary>
    /// Id picked for the last trial, where -1 means every bot is already opened.
    /// </summary>
    public static int SavedTrialBotId = 0;

    public void CloseAll()
    {
        TestDriveWindow.SetActive(false);
        SaleBotController.gameObject.SetActive(false);
        TrialController.gameObject.SetActive(false);
        // A negative id, set when no locked bot exists, advances the side menu to its next window.
        if (SavedTrialBotId < 0)
        {
            SideMenuController.Instance.GetNextWindow();
        }
    }

    void Awake()
    {
        TestDriveWindow.SetActive(false);
        SaleBot.BotBuyDone += CloseAll;
    }

    void OnDestroy()
    {
        SaleBot.BotBuyDone -= CloseAll;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(2f);

        TestDriveWindow.SetActive(false);
        SaleBotController.gameObject.SetActive(false);
        TrialController.gameObject.SetActive(false);
        if (PlayerCharacterSwitcher.TrialBattle)
        {
           
            ShowSaleWindow();
        }
        else if (GlobalStats.Instance.Lose%3==0 && GlobalStats.Instance.Lose != 0)
        {
            // Waits frame by frame until the shop list is filled, so the random pick sees the
            // sorted items.
            while (!BotsShopData.Init)
            {
                yield return null;
            }
            ShowTrial(true);
        }
        else
        {
            CloseAll();
        }
    }

    public void ShowTrial(bool automatic)
    {
        SideMenuController.Instance.SetNextWindow(TestDriveWindow);
        TrialController.gameObject.SetActive(true);
        // Automatic offers draw a random locked bot, while a button press keeps the bot being
        // browsed.
        if (BotsShopController.switchBot != null && automatic)
        {
            BotsShopController.switchBot();
        }
        else
        {
            BotsShopController.switchBotAfterButtonClick();
        }
        TrialController.Show();
    }

    public void ShowSaleWindow()
    {

        SideMenuController.Instance.SetNextWindow(TestDriveWindow);


        SaleBotController.gameObject.SetActive(true);
        if (BotsShopController.switchBot != null)
        {
            // Called while TrialBattle is still true, so the shop keeps the bot just driven.
            // Clearing the flag afterwards ends trial mode.
            BotsShopController.switchBot();
        }
        PlayerCharacterSwitcher.TrialBattle = false;
        LoadEnemys.NeedEnemysToLoad = 3;
        SaleBotController.Show();
    }
}
