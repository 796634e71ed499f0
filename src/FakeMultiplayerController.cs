/*
 * Builds a list of fake opponents for the PvP lobby, shows the local player among them, and starts
 * battles against chosen entries. Start generates each entry's stats: random levels, online, VIP
 * and spending in offline mode, or numbered bot names and blank stats otherwise. It then sorts the
 * entries by level and writes the rows, inserting the local player at the first row whose level
 * does not exceed theirs. AllSettings keeps the sorted order that row indices, OnEnemysSelectClick
 * and ShowPlayerProfile use. StartPVP stores enemy levels and VIP flags and hands avatars to
 * LoadBattleWindow, which loads the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;


public class FakeMultiplayerController : MonoBehaviour {
    public static FakeMultiplayerController Instance;
    private PlayerSettings[] AllSettings;
    public Text[] name;
    public Text[] level;
    public Image[] PvpButtonImages;
    public Image[] InfoBarImages;
    public Text[] AllNames;
    public Image[] AllAvatars;
    public Text[] OnlineStatus;
    public GameObject[] VipStatus;
    private bool AddPlayer;
    public Sprite GreenPvpButton;
    public Sprite GrayPvpButton;
    public Sprite OfflineInfoBar;
    public Sprite OnlineInfoBar;
    public Color32 PlayerNameColor;
    public Color32 OfflineColorText;
    public GameObject ConnectionWindow;
    public GameObject FindGameScreen;
    public GameObject LoadBattleWindow;
    public RandomizeFindPlayers RandomizePlayersWindow;
    public LoadBattleWindow LoadBattleScript;

   
    #region OfflineBot
    [Header("Offline Bot")]
    public Sprite BotAvatar;
    #endregion

    /// <summary>
    /// One lobby entry. In offline mode every field except Name and Avatar is overwritten in Start.
    /// </summary>
    [System.Serializable]
  public class PlayerSettings
    {

        public string Name;
        public int Level;
        public Sprite Avatar;
        public bool Online;
        public bool Vip;
        public int Wins;
        public int Death;
        public float MoneySpend;

    }
    [Space(5)]
    public PlayerProfile ProfileScript;


    /// <summary>
    /// Row index where LevelSort placed the local player; ShowPlayerProfile compares clicked rows
    /// against it.
    /// </summary>
    private int playerSlot;
    private float timeToButtle;
    private bool isTutor;

    public List<PlayerSettings> FakePlayers = new List<PlayerSettings>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Sized before LevelSort fills it, so the sort must run after this and after
        // SetEnemysSettings has assigned levels.
        AllSettings = new PlayerSettings[FakePlayers.Count];
        isTutor = false;
        ConnectionWindow.SetActive(false);
        FindGameScreen.SetActive(true);
        SetEnemysSettings();
        LevelSort();
        foreach (Text item in OnlineStatus)
        {
            item.text = Localizator.GetString(item.text.ToLower());
        }
     
    }
    /// <summary>
    /// Rolls an integer from 0 to 99 and succeeds when it is below chance, so 30 gives about a 30%
    /// hit. While in-app purchases are disabled, every roll fails.
    /// </summary>
    private bool RandomTrue(int chance)
    {
        if (UnityIAPShop.Instance.disableInAppPurchase == true)
        {
            return false;
        }
        if (Random.Range(0, 100) < chance)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

        
     /// <summary>
     /// Picks a fake player's level around the local player's level L. At level 1: 70% stay at 1,
     /// otherwise 2, with a 20% branch to 3 and, within that, 10% to 4. Above level 1: 30% go
     /// higher (L+1, or with 30% L+2, and with 10% of that L+3); otherwise 40% drop to L-1, else
     /// stay at L. With rolls disabled it returns L.
     /// </summary>
     private int LevelSetter()
     {
         if (GlobalStats.Instance.Level == 1)
         {
             if (RandomTrue(30))
             {
                 if (RandomTrue(20))
                 {
                     if (RandomTrue(10))
                     {
                         return 4;
                     }
                     else
                     {
                         return 3;
                     }
                 }
                 else
                 {
                     return 2;
                 }

             }
             else
             {
                 return 1;
             }
         }
         else
         {
               if (RandomTrue(30))
                 {
                     if (RandomTrue(30))
                     {
                         if (RandomTrue(10))
                         {
                             return GlobalStats.Instance.Level+3;
                         }
                         else
                         {
                             
                             return GlobalStats.Instance.Level + 2;
                         }
                     }
                     else
                     {
                         return GlobalStats.Instance.Level + 1;
                     }
                    
                 }
                 else if (RandomTrue(40))
                 {
                     // Random.Range with int bounds excludes the upper bound, so this always
                     // subtracts exactly 1.
                     return GlobalStats.Instance.Level - Random.Range(1, 2);
                 }
                 else
                 {
                     return GlobalStats.Instance.Level;
                 }
            }
     }
       
    private void SetEnemysSettings()
    {
        
           
   if (LoginToServer.GameMode == LoginToServer.GameModes.Offline)
        {
            for (int i = 0; i < FakePlayers.Count; i++)
            {
                // Levels above 1 are lowered by one after rolling, so a level-5 player rolling 6
                // gets a level-5 opponent, and a roll of 5 becomes 4.
                FakePlayers[i].Level = LevelSetter();

                if (FakePlayers[i].Level > 1)
                {
                    FakePlayers[i].Level--;
                }


                FakePlayers[i].Online = RandomTrue(70);
                FakePlayers[i].Vip = RandomTrue(10);
                // Spending is rolled independently of VIP: 30% of all players get 0.99 to 9.99,
                // otherwise VIPs get 9.99 to 100 and the rest get 0.
                if (RandomTrue(30))
                {
                    FakePlayers[i].MoneySpend = Random.Range(0.99f, 9.99f);
                }
                else if (FakePlayers[i].Vip)
                {
                    FakePlayers[i].MoneySpend = Random.Range(9.99f, 100);
                }
                else
                {
                    FakePlayers[i].MoneySpend = 0;
                }
                // Wins are two or three times the level, because the int upper bound 4 is
                // excluded, and deaths are 0.5 to 3 times wins, rounded. E.g. level 4 with factor
                // 3 gives 12 wins, and a death factor of 1.5 gives 18 deaths.
                FakePlayers[i].Wins = FakePlayers[i].Level * Random.Range(2, 4);
                FakePlayers[i].Death = Mathf.RoundToInt(FakePlayers[i].Wins * Random.Range(0.5f, 3));
            }
        }
        else
        {
            for (int i = 0; i < FakePlayers.Count; i++)
            {
                FakePlayers[i].Level = LevelSetter();

                if (FakePlayers[i].Level > 1)
                {
                    FakePlayers[i].Level--;
                }

                FakePlayers[i].Avatar = BotAvatar;

                // Redraws names from Bot_1 to Bot_99 until no earlier entry has the same name;
                // isBotNameUsed returns false on a clash, which keeps the loop going.
                do
                {
                    FakePlayers[i].Name = "Bot_" + Random.Range(1, 100).ToString();
                } while (isBotNameUsed(FakePlayers[i].Name,i) == false);
                

              
                FakePlayers[i].Online = false;
                FakePlayers[i].Vip =  false;
                FakePlayers[i].MoneySpend =  0;
                FakePlayers[i].Wins =  0;
                FakePlayers[i].Death =  0;
            }
        }
    }

    private bool isBotNameUsed(string currentName, int currentBotIndex)
    {
        for(int i = 0; i < currentBotIndex; i++)
        {
            if (FakePlayers[i].Name == currentName)
            {
                return false;
            }
        }
        return true;
    }




    /// <summary>
    /// Walks players by descending level and fills AllSettings in that order. The first player
    /// whose level is at or below the local player's gives its row to the local player. That row
    /// shows the local name, level, avatar and VIP badge, its level background turns red and its
    /// PvP button is hidden, but AllSettings still holds the fake entry there. E.g. own level 5
    /// with fake levels 7, 5 and 3 puts the local player in row 1, between 7 and 3.
    /// </summary>
    private void LevelSort()
    {

        var query = from player in FakePlayers
                    orderby player.Level descending
                    select player;

        int j = 0;
        foreach (PlayerSettings item in query)
        {

            AllSettings[j]  = item;
            if (item.Level <= GlobalStats.Instance.Level && AddPlayer == false)
            {
                playerSlot = j;
                level[j].GetComponentInParent<Image>().color = Color.red;
                name[j].text = GlobalStats.Instance.PlayerName;
                level[j].text = GlobalStats.Instance.Level.ToString();
                AllNames[j].color = PlayerNameColor;
                AllAvatars[j].sprite = GlobalStats.Instance.PlayerImage;
                PvpButtonImages[j].gameObject.SetActive(false);
                AddPlayer = true;
                VipStatus[j].SetActive(GlobalStats.Instance.VipStatus);

                if (LoginToServer.GameMode == LoginToServer.GameModes.Offline)
                {
                    OnlineStatus[j].text = "offline";
                    OnlineStatus[j].color = OfflineColorText;
                }
            }
            else
            {
                // Rows past the length of the name labels stay in AllSettings but are not
                // displayed.
                if (j < name.Length)
                {
                    name[j].text = AllSettings[j].Name.ToString();
                    level[j].text = AllSettings[j].Level.ToString();
                    VipStatus[j].SetActive(AllSettings[j].Vip);
                    AllAvatars[j].sprite = AllSettings[j].Avatar;

                    if (LoginToServer.GameMode == LoginToServer.GameModes.Offline)
                    {
                        // In offline game mode, online players get a visible PvP button and
                        // offline players get the offline bar.
                        if (AllSettings[j].Online == true)
                        {
                            PvpButtonImages[j].gameObject.SetActive(true);
                            
                        }
                        else
                        {
                            setOfflineStatus(j);
                        }
                    }
                    else
                    {
                        setOfflineStatus(j);
                    }
                }
            }
           
            j++;
        }
    }

    /// <summary>
    /// Marks a row with the offline bar and text. Its PvP button stays visible only in offline game
    /// mode, so offline fake players remain selectable there.
    /// </summary>
    private void setOfflineStatus(int PlayerIndex)
    {
        
            InfoBarImages[PlayerIndex].sprite = OfflineInfoBar;
            PvpButtonImages[PlayerIndex].gameObject.SetActive(LoginToServer.GameMode == LoginToServer.GameModes.Offline);
            OnlineStatus[PlayerIndex].text = "offline";
            OnlineStatus[PlayerIndex].color = OfflineColorText;
        
    }

    public void OnCancelFindGameButtonClick()
    {
        ConnectionWindow.SetActive(false);
        FindGameScreen.SetActive(true);
    }
    /// <summary>
    /// Starts a one-on-one battle against the sorted entry in row clickPos. Slots 1 and 2 get -10,
    /// the same value StartPVP writes for a null slot.
    /// </summary>
    public void OnEnemysSelectClick(int clickPos)
    {
        List<PlayerSettings> players = new List<PlayerSettings>();
        players.Add(AllSettings[clickPos]);
        PlayerPrefsHelper.SetInt("EnemysLevel" + 1, -10);
        PlayerPrefsHelper.SetInt("EnemysLevel" + 2, -10);
        StartPVP(players);
        Voronki.Instance.Pvp1Enemys();
    }



    public void EnableTutor()
    {
        isTutor = true;
        CustomLevelLoader.LoadLevel("game2");
        PlayerPrefsHelper.SetBool("GameTutorial", true);
    }


	/// <summary>
	/// Accepts up to three opponents, matching the fixed arrays, and writes the VipEnemy and
	/// EnemysLevel keys for each index. A null entry deletes its VIP key, writes -10 and leaves a
	/// null avatar, so LoadBattleWindow hides that slot. Slots beyond players.Count keep their
	/// defaults.
	/// </summary>
	public void StartPVP(List <PlayerSettings>players)
    {
        LoadBattleWindow.SetActive(true);
        FindGameScreen.SetActive(false);
        ConnectionWindow.SetActive(true);
        
        Sprite[] avatars = new Sprite[3];
        bool[] VipStatus = new  bool[3];
        string[] Names = new string[3];
        
        for (int i = 0; i < players.Count;i++)
        {
            if (players[i] != null)
            {
                avatars[i] = players[i].Avatar;
                VipStatus[i] = players[i].Vip;
                Names[i] = players[i].Name;
                PlayerPrefsHelper.SetBool("VipEnemy" + i, players[i].Vip);
                PlayerPrefsHelper.SetInt("EnemysLevel" + i, players[i].Level); 
            }
            else
            {
                Debug.Log(players[i] + " null");
                PlayerPrefsHelper.DeleteKey("VipEnemy" + i);
                PlayerPrefsHelper.SetInt("EnemysLevel" + i, -10);
                avatars[i] = null;
            }

        }


        LoadBattleScript.StartLoadTrigger(avatars, VipStatus, Names);

      

        PlayerPrefsHelper.SetInt("FirstStart", 1);
    }
    /// <summary>
    /// Hides the top bar and hands the search to RandomizePlayersWindow, which later calls StartPVP
    /// with three random entries.
    /// </summary>
    public void StartRandomGame()
    {
        ConnectionWindow.SetActive(true);
        MenuController.Instance.TopBar.SetActive(false);
        RandomizePlayersWindow.FindGame();
    }

    /// <summary>
    /// Shows the local player's stats when pos equals playerSlot, otherwise the fake entry at that
    /// sorted row, passing the win share from countWins.
    /// </summary>
    public void ShowPlayerProfile(int pos)
    {
        ProfileScript.gameObject.SetActive(true);
        if (playerSlot == pos)
        {
            ProfileScript.ShowProfile(GlobalStats.Instance.PlayerImage, GlobalStats.Instance.PlayerName, GlobalStats.Instance.Level, GlobalStats.Instance.MoneySpend, GlobalStats.Instance.Wins, GlobalStats.Instance.Lose,countWins(GlobalStats.Instance.Wins,GlobalStats.Instance.Lose), GlobalStats.Instance.VipStatus);
        }
        else
        {
            ProfileScript.ShowProfile(AllSettings[pos].Avatar,  AllSettings[pos].Name, AllSettings[pos].Level, AllSettings[pos].MoneySpend, AllSettings[pos].Wins, AllSettings[pos].Death,countWins(AllSettings[pos].Wins,AllSettings[pos].Death), AllSettings[pos].Vip);
        }
    }

    /// <summary>
    /// Returns the share of wins among wins plus losses, e.g. 3 and 1 give 0.75; 0 and 0 give NaN,
    /// which PlayerProfile shows as 0%.
    /// </summary>
    float countWins(int win,int lose)
    {
       return  win / ((float)win + (float)lose);
    }
}
