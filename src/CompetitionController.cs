/*
 * Runs the survival competition screen. Awake ends the daily competition period at server midnight
 * and starts a one-second countdown. The button handlers move the player between the invite panel,
 * the running race and the out-of-HP panel, and progress is kept in CompetitionStats. While a
 * competition runs, AddPlayers chains two coroutines: one pages through the main leaderboard and
 * adds friends and the player, and the other fetches each user's competition entry, then ranks the
 * entries and spawns their bars. Each bar sits on a track at a distance set by battles done, from
 * 0 up to MAX_BATTLES, and SpawnPlayer must run before SpawnPlayers, which writes the rank onto
 * the player's own bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProfileServises;
using System.Linq;
using RfLeaderBoard;
using UnityEngine;
using UnityEngine.UI;

public class CompetitionController : MonoBehaviour
{
    /// <summary>
    /// Battle count that ends a run: when it is reached the start button stays hidden, and bars are
    /// drawn only for counts below it.
    /// </summary>
    public const int MAX_BATTLES = 20;
    /// <summary>
    /// Set by OnFightButtonClick and cleared again in Awake.
    /// </summary>
    public static bool IsCompetitionEnabled;
    [SerializeField]
    private RectTransform[] RewardTransforms;
    [SerializeField]
    private GameObject GUIPlayer;
    [SerializeField]
    private GameObject GUIEnemy;
    [SerializeField]
    private Transform PanelForSpawn;
    [SerializeField]
    private GameObject InvitePanel;
    [SerializeField]
    private Text InviteDiscription;
    [SerializeField]
    private GameObject StartCompetitionPanel;
    [SerializeField]
    private GameObject LoadingIndicator;
    [SerializeField]
    private Text Timer;
    [SerializeField]
    private PlayerAvatars Avatars;
    [SerializeField]
    private GameObject StartBattleButton;
    [SerializeField]
    private GameObject NoMoreHpPanel;
    [SerializeField]
    private Text RestartPriceText;
    [SerializeField]
    private Text HealPriceText;
    [SerializeField]
    private RewardUI[] RewardsUI;
    [SerializeField]
    private Sprite[] RewardSprites;
    /// <summary>
    /// Default values, overwritten from the balance data in Awake.
    /// </summary>
    private int RestartPrice = 100;
    private int HealPrice = 50;

    private List<UserCompetitionInfo> AllUsersCompetitions = new List<UserCompetitionInfo>();
    private List<UserInfo> AllUsersInfo = new List<UserInfo>();
    /// <summary>
    /// Track width in UI units for MAX_BATTLES. A bar's x is Battle / 20 * 1600, so 10 battles sit
    /// at 800.
    /// </summary>
    private float spawnLenght = 1600f;
    /// <summary>
    /// Zero-based rank of the player among the fetched entries, or -1 when the player's entry is
    /// missing.
    /// </summary>
    private int playerPosition;
    /// <summary>
    /// Holds the start of the day while Awake checks the period, then the running clock that
    /// SecondsTick advances.
    /// </summary>
    private DateTime curTime;
    [SerializeField]
    private GameObject PlayerBar;
    [SerializeField]
    private Transform MainPanel;
    /// <summary>
    /// Holds everyone still racing plus the player, in battle order, for the full list window. It
    /// is null until the first load finishes.
    /// </summary>
    private List<UserCompetitionInfo> AllLeaders;
    [SerializeField]
    private GameObject AllLeadersWindow;
    [SerializeField]
    private GameObject AllLeadersButtons;
    /// <summary>
    /// Bar spawned by SpawnPlayer; SpawnPlayers writes the rank into its fourth child.
    /// </summary>
    private GameObject Player;

    public void ChangeRewardsPosition()
    {
        // Places four markers from the track end inward by quarters: x = 1600, 1200, 800 and 400,
        // which is 20, 15, 10 and 5 battles. RewardTransforms needs at least four entries.
        for (int i = 0; i < 4; i++)
        {
            RewardTransforms[i].anchoredPosition = new Vector2(spawnLenght * (1-(0.25f * i)), 0);
        }
    }

    private void Awake()
    {
        RestartPrice = BalanceJsonParser.SurvivalMode.RestartHeal.RestartPrice;
        HealPrice = BalanceJsonParser.SurvivalMode.RestartHeal.HealPrice;
        NoMoreHpPanel.SetActive(false);
        LoadingIndicator.SetActive(false);
        IsCompetitionEnabled = false;
        ChangeRewardsPosition();
        // The check works by whole days. If the stored end is today's midnight or earlier, the
        // period is over, the stats are wiped and the next end is set to tomorrow's midnight.
        curTime = new DateTime(AppTime.serverTime.Year, AppTime.serverTime.Month, AppTime.serverTime.Day);
        if (curTime.Subtract(CompetitionStats.newCompetitionTime).TotalDays >= 0)
        {
            CompetitionStats.ClearAll();
            CompetitionStats.newCompetitionTime = curTime.AddDays(1);
        }
        // Switched back to the full server time so the countdown runs from now, not from midnight.
        curTime = AppTime.serverTime;
        // SecondsTick is handed to CInvoke.InvokeRepeating with 1, 1 and this object; each call
        // moves curTime on by one second.
        CInvoke.InvokeRepeating(SecondsTick, 1, 1, this);

        AllLeadersWindow.SetActive(false);
    }

    private void SecondsTick()
    {
        curTime = curTime.AddSeconds(1);
        // Shown as a TimeSpan, so five and a half hours left reads 05:30:00.
        Timer.text = (CompetitionStats.newCompetitionTime - curTime).ToString();
    }

    public void OnCompetitionButtonClick()
    {
        // Old bars are removed before the player's bar is spawned again, so repeat visits don't
        // stack bars.
        ClearAll();
        Voronki.OnSurvivalClick();
        MainMenuController.CurrentState = MainMenuState.OnlineCompetition;
        SpawnPlayer();
        if (!CompetitionStats.InCompetition)
        {
            Voronki.NewSurvival();
            InvitePanel.SetActive(true);
            // The invite text shows the reward of entry 3, so the balance data needs at least four
            // reward entries.
            InviteDiscription.text = string.Format(Localizator.GetString("rf2_srvivalmoderules"),BalanceJsonParser.SurvivalMode.Rewards[3].Reward);
            StartCompetitionPanel.SetActive(false);
        }
        else
        {
            Voronki.ResumeSurvival();
            InvitePanel.SetActive(false);
            StartCompetitionPanel.SetActive(true);
            // Hidden first so the branches below only show it where a battle may start.
            StartBattleButton.SetActive(false);
            AllLeadersButtons.SetActive(false);
            // RewardsUI[i] pairs with reward entry i, so the balance data needs at least as many
            // rewards as there are UI slots. RewardSprites index 0 is used for silver rewards and
            // index 1 for the rest.
            for (int i = 0; i < RewardsUI.Length; i++)
            {
                RewardsUI[i].text.text = BalanceJsonParser.SurvivalMode.Rewards[i].Reward.ToString();  
                if (RewardsUI[i].image != null)
                {
                    RewardsUI[i].image.sprite = BalanceJsonParser.SurvivalMode.Rewards[i].IsSilver ? RewardSprites[0] : RewardSprites[1];                        
                }
            }
            if (CompetitionStats.CompetitionBattle >= MAX_BATTLES)
            {
                StartBattleButton.SetActive(false);
                NoMoreHpPanel.SetActive(false);
            }
            else if(CompetitionStats.CompetitionBotHp > 0 || CompetitionStats.CompetitionBotHp < 0)
            {
                StartBattleButton.SetActive(true);
                NoMoreHpPanel.SetActive(false);
            }
            else
            {
                NoMoreHpPanel.SetActive(true);
                RestartPriceText.text = RestartPrice.ToString();
                HealPriceText.text = HealPrice.ToString();
            }
            // Runs after the panels are set, so the player sees their own state while the other
            // racers load.
            AddPlayers();
        }

    }

    public void StartCompetition()
    {
        // Equipment is copied now and the stored HP keys are deleted, so the bot starts the run
        // with no HP carried over; it reads as -1.
        CompetitionStats.InCompetition = true;
        CompetitionStats.CompetitionWeaponID = ItemsShopData.EquippedWeapon;
        CompetitionStats.CompetitionArmorID = ItemsShopData.EquippedArmor;
        CompetitionStats.CompetitionBotID = BotsShopData.SelectedItemId;
        CompetitionStats.CompetitionHasArmorHpData = false;
        CompetitionStats.CompetitionHasHpData = false;
        CompetitionRewards.CurrentRewardNum = 0;
        Voronki.AcceptSurvival();
        // Called again with InCompetition now true, so it takes the running-race branch and loads
        // the rivals.
        OnCompetitionButtonClick();
    }

    public void SelectBot()
    {
        MainMenuController.CurrentState = MainMenuState.Garage;
    }

    void ClearAll()
    {
        AllUsersInfo.Clear();
        AllUsersCompetitions.Clear();
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // fixed during this loop.
        for (int i = 0; i < PanelForSpawn.childCount; i++)
        {
            Destroy(PanelForSpawn.GetChild(i).gameObject);
        }
    }

    #region Add Players

    void AddPlayers()
    {
        LoadingIndicator.SetActive(true);
        // Stops an earlier load that may still be running, so two loads don't append to the same
        // lists.
        StopAllCoroutines();
        StartCoroutine(GetPositions());
    }

    IEnumerator GetPositions()
    {
        int usersNum = 0;
        int startUsersPosition = 0;
        // Ten pages of 50; the counter grows only when the callback runs, and a failed page (null)
        // adds no one.
        while (usersNum <10)
        {
            yield return (ProfileServicesClient.GetPositions("main", 50, startUsersPosition,  (List<UserInfo> allUsers_info, int userCount) =>
            {
                AllUsersInfo = AllUsersInfo.Concat(allUsers_info ?? new List<UserInfo>()).ToList();
                usersNum++;
                startUsersPosition += 50;
            }));
        }
        // Friends outside the fetched pages are added by Id only; their competition entries supply
        // their names.
        List<string> friendsId = PlayerFriends.GetFriendsId();
        for (int i = 0; i < friendsId.Count; i++)
        {
            UserInfo friend = new UserInfo() { Id = friendsId[i], };
            if (!AllUsersInfo.Exists(user => user.Id == friend.Id))
            {
                AllUsersInfo.Add(friend);
            }
        }            
        // The player is always queried, even when ranked outside the fetched pages.
        if (!AllUsersInfo.Exists(user => user.Id == ProfileServicesClient.MyId))
        {
            UserInfo player = new UserInfo();
            player.Id = ProfileServicesClient.MyId;
            AllUsersInfo.Add(player);
        }
       
        StartCoroutine(GetUserCompetition());
    }

    IEnumerator GetUserCompetition()
    {
        int checkUserCompetition = 0;
        for (int i = 0; i < AllUsersInfo.Count; i++)
        {
            // All requests start at once; the wait loop below counts callbacks, so every request
            // must call back, failures included (a server error gives no info), or this coroutine
            // never finishes.
            StartCoroutine(ProfileServicesClient.GetUserCompetitionInfo(AllUsersInfo[i].Id, (UserCompetitionInfo Users_competition, bool result) =>
            {
                // An entry is kept only if the call succeeded and the user is in a competition
                // with at most MAX_BATTLES battles.
                if (result && Users_competition != null && Users_competition.InCompetition && Users_competition.Battle <= MAX_BATTLES)
                {
                    AllUsersCompetitions.Add(Users_competition);
                }
                checkUserCompetition++;
            }));
        }
        while (checkUserCompetition < AllUsersInfo.Count)
        {
            yield return null;
        }
        // Sorting and spawning happen only after every callback, so ranks are computed over the
        // full set.
        SortAllUsersCompetitions();

        SpawnPlayers();
        AllLeadersButtons.SetActive(true);
        LoadingIndicator.SetActive(false);
        Voronki.LoadingSurvivalDone();
    }

    void SortAllUsersCompetitions()
    {
        // Sorted by battles descending, so playerPosition is a zero-based index in that order (shown
        // one-based).
        AllUsersCompetitions = AllUsersCompetitions.OrderByDescending(item => item.Battle).ToList();
        // MainPlayer is null when the player's entry was filtered out or not returned. IndexOf
        // then gives -1, and a null is appended below, which SpawnPlayers skips.
        UserCompetitionInfo MainPlayer = AllUsersCompetitions.Find(id=> id.id == ProfileServicesClient.MyId);
        // The full window keeps everyone below MAX_BATTLES, plus the player even at MAX_BATTLES.
        AllLeaders = AllUsersCompetitions.Where(item => item.Battle < MAX_BATTLES || item == MainPlayer).ToList();
        playerPosition = AllUsersCompetitions.IndexOf(MainPlayer);
        // Example: battles 20, 12 (the player), 9, 7 and 3 give playerPosition 1, shown as #2. The
        // track list becomes 9, 7, 3 and then the player, and the 20-battle user appears in
        // neither list.
        AllUsersCompetitions = AllUsersCompetitions.Where(item => item.Battle < MAX_BATTLES && item != MainPlayer).Take(3).ToList();
        AllUsersCompetitions.Add(MainPlayer);
    }
    #endregion

    void SpawnPlayer()
    {
        Player = Instantiate(GUIPlayer, PanelForSpawn);
        // Children by index are 0 name, 1 avatar, 2 HP text and 3 rank, so the prefab must keep
        // this order.
        Player.transform.GetChild(0).GetComponent<Text>().text = GlobalStats.Instance.PlayerName;
        Player.transform.GetChild(1).GetComponent<Image>().sprite = Avatars.AllAvatars[FirstPlayerSettings.SelectedAvatar];
        // A negative HP means none is stored, so the label stays empty.
        Player.transform.GetChild(2).GetComponent<Text>().text = CompetitionStats.CompetitionBotHp < 0 ? string.Empty : CompetitionStats.CompetitionBotHp + "HP";
        float greenLen = CompetitionStats.CompetitionBattle / 20.0f;
        greenLen *= spawnLenght;
        // A y of 90 keeps the player's bar above the rival bars, which use y 60.
        Player.GetComponent<RectTransform>().anchoredPosition = new Vector2(greenLen, 90);
    }

    void SpawnPlayers()
    {
        for (int i = 0; i < AllUsersCompetitions.Count; i++)
        {           
            if (AllUsersCompetitions[i] != null && AllUsersCompetitions[i].Battle < MAX_BATTLES)
            {
                GameObject PlayerBar = null;
                // The player's own entry gets no second bar; only the rank label on the bar from
                // SpawnPlayer is filled in.
                if (AllUsersCompetitions[i].id != ProfileServicesClient.MyId)
                {
                    PlayerBar = Instantiate(GUIEnemy, PanelForSpawn);
                    // Copy of i, so each listener keeps its own index; the list itself is read
                    // only when the button is clicked.
                    int buttonParam = i;
                    PlayerBar.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnProfileButtonClick(AllUsersCompetitions[buttonParam].id);
                    });
                }
                else
                {
                    Player.transform.GetChild(3).GetComponent<Text>().enabled = true;
                    // playerPosition is zero-based, so index 0 prints #1.
                    Player.transform.GetChild(3).GetComponent<Text>().text = "#" + (playerPosition + 1);
                }
                if (PlayerBar != null)
                {
                    PlayerBar.transform.GetChild(0).GetComponent<Text>().text = AllUsersCompetitions[i].Name;
                    // AvatarNum indexes the avatar array directly, so it must be in range.
                    PlayerBar.transform.GetChild(1).GetComponent<Image>().sprite = Avatars.AllAvatars[AllUsersCompetitions[i].AvatarNum];
                    float greenLen = AllUsersCompetitions[i].Battle/20.0f;
                    greenLen *= spawnLenght;              
                    PlayerBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(greenLen , 60);
                }
            }
        }
    }

    public void OnFightButtonClick()
    {
        Voronki.SurvivalOnBattleClick();
        IsCompetitionEnabled = true;
        System.Random rand = new System.Random();
        // Next(2, 5) excludes 5, so the level is game2, game3 or game4.
        CustomLevelLoader.LoadLevel("game" + rand.Next(2, 5).ToString());
    }

    void OnProfileButtonClick(string id)
    {
        MainMenuController.CurrentState = MainMenuState.UserProfile;
        // LoadInfo may be unset, in which case only the menu state changes.
        RfLeaderBoard.UserGarageView.LoadInfo?.Invoke(id);
    }

    public void OnAllProfileButtonClick()
    {
        AllLeadersWindow.SetActive(true);
        // Bars from an earlier opening are removed first, so each leader is listed once.
        for (int i = 0; i < MainPanel.childCount; i++)
        {
            Destroy(MainPanel.GetChild(i).gameObject);
        }
        for (int i = 0; i < AllLeaders.Count; i++)
        {
            // position is the zero-based index in the battle-sorted list. It is written into the
            // shared entries before their bars are built.
            AllLeaders[i].position = i;
            AddPlayer(i);
        }
    }

    public void AddPlayer(int index)
    {
        GameObject playerbar = Instantiate(PlayerBar, MainPanel);
        // The bar gets the same entry object, so it sees the position set above.
        playerbar.GetComponent<UserLeaderBar>().thisUserInfo = AllLeaders[index];
    }

    public void HealHp()
    {
        // Gold equal to the price is enough.
        if (GlobalStats.Instance.Gold >= HealPrice)
        {
            Voronki.SurvivalHealthBot();
            // Gold is taken by passing a negative amount to GetGold.
            GlobalStats.Instance.GetGold(-HealPrice);
            // Deleting the stored HP makes it read as -1 on the next visit, which counts as able
            // to fight.
            CompetitionStats.CompetitionHasHpData = false;
            CompetitionStats.CompetitionHasArmorHpData = false;
            NoMoreHpPanel.SetActive(false);
            StartBattleButton.SetActive(true);
        }
        else
        {
            // With too little gold, the menu switches to the in-app purchase state instead.
            MainMenuController.CurrentState = MainMenuState.Inapp;
        }
    }

    public void RestartCompetition()
    {
        if (GlobalStats.Instance.Gold >= RestartPrice)
        {
            Voronki.SurvivalRestart();
            GlobalStats.Instance.GetGold(-RestartPrice);
            // Uses the same setup as StartCompetition, so the run restarts with the current
            // equipment and no stored HP. The battle count is left as stored.
            CompetitionStats.InCompetition = true;
            CompetitionStats.CompetitionWeaponID = ItemsShopData.EquippedWeapon;
            CompetitionStats.CompetitionArmorID = ItemsShopData.EquippedArmor;
            CompetitionStats.CompetitionBotID = BotsShopData.SelectedItemId;
            CompetitionStats.CompetitionHasArmorHpData = false;
            CompetitionStats.CompetitionHasHpData = false;
            CompetitionRewards.CurrentRewardNum = 0;
            NoMoreHpPanel.SetActive(false);
            // Rebuilds the screen and reloads the rivals.
            OnCompetitionButtonClick();
        }
        else
        {
            MainMenuController.CurrentState = MainMenuState.Inapp;
        }
    }

    [Serializable]
    class RewardUI
    {
        public Text text;
        public Image image;
    }
}
