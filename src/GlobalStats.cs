/*
 * Holds the player's profile and economy state for the scene through the static Instance. Awake
 * loads currency, name, avatar, VIP flag, control mode, XP, level, wins, losses and HP from
 * PlayerPrefs, PlayerPrefsHelper and the cloud profile. Static properties read and write single
 * stored keys directly without needing the instance, except EnemysOnStart. The mutators update a
 * field and its stored value together, then refresh PlayerStats. FixedUpdate latches the starting
 * enemy count, clamps negative silver to zero and updates the enemy counter text. SetXp and
 * SetLevel carry XP over into new levels.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GlobalStats : MonoBehaviour {

    public const string GAME_TUTOR_PREFS_KEY = "GameTutorial";
    public const string GAME_TUTORIAL_COMPLETE_PREFS_KEY = "GameTutorialComplete";

    public static GlobalStats Instance;

    /// <summary>
    /// Other code sets the remaining enemy count; the first nonzero value becomes maxEnemys.
    /// </summary>
    public int Enemys;

    private int maxEnemys;

    public bool BackPedaling;

    public int Gold;
    public int Silver;
    public int Level;

    public string PlayerName;
    public Sprite PlayerImage;
    public bool VipStatus;

    public bool JoystickState;

    public int Wins;
    public int Lose;

    public float MoneySpend;

    public int CurXp;
    public int MaxXp;

    public int PlayerHp;
    public float RepairTime;

    public int Day;
    public int Hour;
    public int Minutes;

    public Text EnemysCounter;

    public Sprite[] AllAvatars;

    public enum AllControls
    {
        buttons,
        single_joystick,
        multi_joystick,
        tank_control
    }

    public static Action VipGaragePurchase;

    public static bool IsTutorEnabled
    {
        get { return PlayerPrefsHelper.GetBool(GAME_TUTOR_PREFS_KEY); }
    }

    public static AllControls SelectedControl
    {
        // The stored integer is cast to the enum in declaration order: 0 is buttons and 3 is
        // tank_control.
        get { return (AllControls)Settings.Controls.Value; }
        set
        {
            Settings.Controls.Value = (int)value;
            Settings.Controls.Save();
        }
    }

    public static int WinStreak
    {
        get { return PlayerPrefsHelper.GetInt("WinStreak", 0); }
        set { PlayerPrefsHelper.SetInt("WinStreak", value); }
    }

    public static int LoseStreak
    {
        get { return PlayerPrefsHelper.GetInt("LoseStreak", 0); }
        set { PlayerPrefsHelper.SetInt("LoseStreak", value); }
    }

    public static int IncHealthStats
    {
        get { return PlayerPrefsHelper.GetInt("IncHealthStats", 0); }
        set { PlayerPrefsHelper.SetInt("IncHealthStats", value); }
    }

    public static int IncArmorStats
    {
        get { return PlayerPrefsHelper.GetInt("IncArmorStats", 0); }
        set { PlayerPrefsHelper.SetInt("IncArmorStats", value); }
    }

    public static int IncWeaponStats
    {
        get { return PlayerPrefsHelper.GetInt("IncWeaponStats", 0); }
        set { PlayerPrefsHelper.SetInt("IncWeaponStats", value); }
    }

    public static int IncStatsBattlesLeft
    {
        get { return PlayerPrefsHelper.GetInt("IncStatsBattlesLeft", 0); }
        set { PlayerPrefsHelper.SetInt("IncStatsBattlesLeft", value); }
    }

    public static bool HasVipGarage
    {
        // This depends on the store manager instance existing and on it holding an item with ID
        // "arsenal".
        get { return PELLATORStoreManager.Instance.FindItemByID("arsenal").bought; }
    }

    public static int LeagueLeaderboardRank
    {
        get { return PlayerPrefsHelper.GetInt("LeagueLeaderboardRank", 1); }
        set { PlayerPrefsHelper.SetInt("LeagueLeaderboardRank", value); }
    }

    public static int PlayerRate
    {
        get
        {
            var rate = ProfileServises.ProfileServicesDataHandler.JSONData["PlayerRateMobile"];
            // A missing profile entry gives 0.
            return rate == null ? 0 : rate.AsInt;
        }
    }

    public static int PlayerLeaderboardPosition
    {
        get { return PlayerPrefsHelper.GetInt("PlayerLeaderboardPosition", -1); }
        set { PlayerPrefsHelper.SetInt("PlayerLeaderboardPosition", value); }
    }

    public static int EnemysOnStart
    {
        // This stays 0 until FixedUpdate has seen a nonzero Enemys.
        get { return Instance.maxEnemys; }
    }

    /// <summary>
    /// Random enemies come from the player's league: league 1 fights group 0.
    /// </summary>
    public static int ChooseEnemyGroup()
    {
        // Rank 3 gives group 2. A rank of 1 or lower gives 0.
        return Mathf.Max(0, LeagueLeaderboardRank - 1);
    }

    void Awake() {
        Instance = this;
        Enemys = 0;
        Gold = PlayerPrefsHelper.GetInt("GoldMoney", 0);
        Silver = PlayerPrefsHelper.GetInt("SilverMoney", 0);
        // The name, VIP flag, avatar and wins are kept in the cloud profile too, where other
        // players' cards read them.
        PlayerName = ProfileServises.ProfileServicesDataHandler.GetString("PlayerName", string.Empty);
        // The avatar index comes from raw PlayerPrefs with a default of 0 and must lie inside
        // AllAvatars.
        PlayerImage = AllAvatars[PlayerPrefs.GetInt("PlayerAvatar", 0)];
        VipStatus = PlayerPrefsHelper.GetBool("PlayerVip");
        // On first launch the key is written as false, so button controls are the default and the
        // key exists afterwards.
        if (PlayerPrefs.HasKey("JoystickState"))
        {
            JoystickState = PlayerPrefsHelper.GetBool("JoystickState");
        }
        else
        {
            SetJoystickControl(false);
        }
        CurXp = PlayerPrefsHelper.GetInt("CurXp", 0);
        // Level must be loaded before GetMaxXp, because MaxXp depends on it.
        Level = PlayerPrefs.GetInt("Level", 1);
        MaxXp = GetMaxXp();
        Wins = PlayerPrefsHelper.GetInt("Wins", 0);
        Lose = PlayerPrefsHelper.GetInt("Loses", 0);
        PlayerHp = PlayerPrefsHelper.GetInt("PlayerHp", 100);
    }

    public void SetTime()
    {
        // The configured repair time is in seconds. For 600, the stored string is the local time
        // ten minutes from now.
        TimeSpan ts = new TimeSpan(0, 0, GCCconfigsHandler.GetParamConfigToInt("RepairTime"));
        PlayerPrefsHelper.SetString("RepairTimeSTR", DateTime.Now.Add(ts).ToString());
    }

    void FixedUpdate()
    {
        // The count is latched only once, so later changes to Enemys do not change maxEnemys.
        if (Enemys != 0 && maxEnemys == 0)
        {
            maxEnemys = Enemys;
        }

        // Negative silver is reset to zero both in memory and in storage.
        if (Silver < 0)
        {
            Silver = 0;
            PlayerPrefsHelper.SetInt("SilverMoney", 0);
        }

        if(EnemysCounter != null)
        {
            // The counter shows destroyed over total: maxEnemys 5 and Enemys 2 give "3/5".
            EnemysCounter.text = ((maxEnemys - Enemys)) + "/" + maxEnemys;
        }
    }

    void Update ()
    {

    }

    public void SetPlayerToVip(bool vip)
    {
        ProfileServises.ProfileServicesDataHandler.SetBool("PlayerVip", vip);
        VipStatus = vip;
        PlayerStats.Instance.RefreshInfo();
    }

    public void SetJoystickControl(bool joystic)
    {
        PlayerPrefsHelper.SetBool("JoystickState", joystic);
        JoystickState = joystic;
    }

    public void SetControl(int control)
    {
        // Any choice other than buttons, including the single joystick, multi joystick and tank
        // controls, enables the joystick.
        SetJoystickControl(control != (int)AllControls.buttons);
    }

    public void SetAvatar(int avatar)
    {
        PlayerPrefsHelper.SetInt("PlayerAvatar", avatar);
        ProfileServises.ProfileServicesDataHandler.SetInt("avatarNumber", avatar);
        PlayerImage = AllAvatars[avatar];
        PlayerStats.Instance.RefreshInfo();
    }

    public void SetPlayerName(string name)
    {
        ProfileServises.ProfileServicesDataHandler.SetString("PlayerName", name);
        PlayerName = name;
        PlayerStats.Instance.RefreshInfo();
    }

    public void GetSilver(int silver)
    {
        // The stored total is read, changed and written back separately from the Silver field. A
        // negative amount spends silver, and only positive amounts are reported to the
        // leaderboard.
        PlayerPrefsHelper.SetInt("SilverMoney", PlayerPrefsHelper.GetInt("SilverMoney", 0) + silver);
        Silver += silver;
        if (silver > 0)
            LeaderBoardController.ReportScore(silver, LeaderBoardController.leaderboards.silver);
        // The null check lets this run in scenes without a PlayerStats panel.
        if(PlayerStats.Instance != null)
        {
            PlayerStats.Instance.RefreshInfo();
        }
    }

    public void GetGold(int gold)
    {
        PlayerPrefsHelper.SetInt("GoldMoney", PlayerPrefsHelper.GetInt("GoldMoney", 0) + gold);
        Gold += gold;
        if (gold > 0)
            LeaderBoardController.ReportScore(gold, LeaderBoardController.leaderboards.gold);
        if (PlayerStats.Instance != null)
        {
            PlayerStats.Instance.RefreshInfo();
        }
    }

    public void SetWin()
    {
        // The count is read through PlayerPrefsHelper and written through the cloud profile
        // handler.
        ProfileServises.ProfileServicesDataHandler.SetInt("Wins", PlayerPrefsHelper.GetInt("Wins",0) + 1);
        Wins++;
        LeaderBoardController.ReportScore(1, LeaderBoardController.leaderboards.wins);
        WinStreak++;
        // A win resets the lose streak, and SetLose resets the win streak in the same way.
        LoseStreak = 0;
    }

    public void SetLose()
    {
        PlayerPrefsHelper.SetInt("Loses", PlayerPrefsHelper.GetInt("Loses", 0) + 1);
        Lose++;
        LoseStreak++;
        WinStreak = 0;
    }

    public void SetLevel()
    {
        Level++;
        // The cost of the level just finished is subtracted. For Level 1 (MaxXp 300) with CurXp
        // 650, the result is Level 2, CurXp 350 and MaxXp 1200.
        CurXp -= MaxXp;
        MaxXp = GetMaxXp();
        PlayerPrefsHelper.SetInt("Level", Level);
        PlayerPrefsHelper.SetInt("CurXp", CurXp);
        // The recursion handles several level-ups from one large XP gain.
        if(CurXp >= GetMaxXp())
        {
            SetLevel();
        }
    }

    public void SetPlayerHp(int minus)
    {
        PlayerHp -= minus;
        // HP is not clamped. Any hit that brings it to zero or below starts the repair timer
        // again.
        if(PlayerHp <= 0)
        {
            SetTime();
        }
        PlayerPrefsHelper.SetInt("PlayerHp", PlayerHp);
    }

    int GetMaxXp()
    {
        // This equals 300 × Level²: level 1 needs 300 XP, level 2 needs 1200 and level 3 needs
        // 2700.
        return Mathf.RoundToInt((Level * 250) * (Level * 1.2f));
    }

    public void SetXp(int xp)
    {
        CurXp += xp;

        if (CurXp >= MaxXp)
        {   
            SetLevel();
        }
        else
        {
            // Only CurXp is saved here, because SetLevel saves both the level and XP.
            PlayerPrefsHelper.SetInt("CurXp", CurXp);
        }
    }
}
