/*
 * Runs the battle's start countdown and its win and lose outcomes, and exposes itself through the
 * static Instance. FixedUpdate counts TimeToStart down from 3.5 s and then sets the static
 * StartBattle flag. LateUpdate detects a win once GlobalStats reports no enemies, while OnLose is
 * driven by the GameGuiEventAggregator.Lose event. Both outcomes set stop, update GlobalStats and
 * Voronki, and open their window after a delayed Invoke. OnWin also computes and grants the XP,
 * silver and gold rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WinLost : MonoBehaviour
{

    public static WinLost Instance;
    private void Awake()
    {
        Instance = this;
        // achivTimer is static, so it is reset here each time the scene's instance wakes rather
        // than carrying over from an earlier battle.
        achivTimer = 20;
        // The player's robot raises Lose when it dies.
        GameGuiEventAggregator.Lose += OnLose;
    }
    /// <summary>
    /// Unsubscribing pairs with the subscription in Awake, so the static event holds no handler
    /// from a destroyed instance.
    /// </summary>
    private void OnDestroy()
    {
        GameGuiEventAggregator.Lose -= OnLose;
    }
    public int[] AchivmentsReleased = new int[6];
    public GameObject[] Achivments = new GameObject[6];

    private bool stop = false;
    public static bool StartBattle;
    public static bool rewardShown;
    public float TimeToStart;

    public Text TimeTostartLabel;

    public UTweenAlpha WinSplash;
    public UTweenAlpha LoseSplash;
    public GameObject WinWindow;
     public GameObject LoseWindow;
    public Text XpReward;
    public Text GoldReward;
    public Text SilverReward;
    public Text WinnerName;

    public Image WinnerAvatar;

    public static int BotsDamage;

    public static float achivTimer = 20;

    void Start()
    {
        // Static fields keep their values between scenes, so they are reset at the start of each
        // battle.
        BotsDamage = 1;
        stop = false;
        StartBattle = false;
        TimeToStart = 3.5f;

        if (SceneManager.GetActiveScene().name != "VideoScene")
        {
            MySoundPlayer.Instance.Play("321", 2.0f);
        }
    }
    void LateUpdate()
    {

        // stop lets the win run once, and it is also set by OnLose, so a loss blocks a later win
        // in the same battle.
        if (!PlayerPrefsHelper.GetBool("GameTutorial") && !stop && GlobalStats.Instance.Enemys <= 0 && NGameMenu.Instance.State != NGameMenu.NGameMenuState.Win)
        {
            MySoundPlayer.Instance.Play("win", 1.0f);
            stop = true;
            if (!PlayerPrefsHelper.GetBool("GameTutorial"))
            {
                OnWin();
            }
            // Requests a DPS check only while achievement slot 4 is not yet complete.
            if (!AchivEvents.Instance.complateAchiv[4])
            {
                DPSmeter.Instance.CheckPlayerDps();
                Debug.Log("startCheck");
            }
            else
            {
                Debug.Log("asd");
            }
        }
    }
    public void OnWin()
    {
        WinSplash.gameObject.SetActive(true);
        GlobalStats.Instance.SetWin();
        if (GameGuiEventAggregator.Win != null)
        {
            GameGuiEventAggregator.Win();
        }
        // A won tournament battle moves that tournament on one level; a won survival battle counts.
        if (TournamentController.isTournament)
        {
            ProfileServises.ProfileServicesDataHandler.SetInt(TournamentController.selected_tournament_for_game_prefs, TournamentController.selectedLevel + 1);
        }
        if (CompetitionController.IsCompetitionEnabled)
        {
            CompetitionStats.CompetitionBattle++;
        }

        int _xpReward;
        int _goldReward;
        int _silverReward;

        // VIP battles use fixed config XP and gold plus 1000 silver. Normal battles scale XP by
        // level, so a XpForWin of 20 at level 3 gives 60, and gold is 5 on a 35% roll or 0
        // otherwise.
        if (PlayerPrefsHelper.GetBool("VipEnemy"))
        {
            _xpReward = GCCconfigsHandler.GetParamConfigToInt("XpForWinVip");
            _goldReward = GCCconfigsHandler.GetParamConfigToInt("GoldRewardForWin");

            _silverReward = 1000;
        }
        else
        {
            _xpReward = GCCconfigsHandler.GetParamConfigToInt("XpForWin") * LoadEnemys.Instance.SelectedLevel;
            _silverReward = GCCconfigsHandler.GetParamConfigToInt("SilverRewardForWin");

            if (Random.Range(0, 100) < 35)
            {
                _goldReward = 5;
            }
            else
            {
                _goldReward = 0;
            }
        }

        WinnerName.text = GlobalStats.Instance.PlayerName;
        WinnerAvatar.sprite = GlobalStats.Instance.PlayerImage;

        // The tutorial overrides gold and silver, but not XP.
        if (PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            _goldReward = 10;
            _silverReward = 100;
        }

        XpReward.text = "+" + _xpReward.ToString() + " XP";
        SilverReward.text = "+" + _silverReward.ToString() + ' '+ Localizator.GetString("silver").ToUpper();

        // Zero gold is neither granted nor shown.
        if (_goldReward != 0)


        {
            GoldReward.text = "+" + _goldReward.ToString() +' '+ Localizator.GetString("gold").ToUpper();

            GlobalStats.Instance.GetGold(_goldReward);

            GoldReward.gameObject.SetActive(true);
        }
        else
        {
            GoldReward.gameObject.SetActive(false);
        }

        GlobalStats.Instance.SetXp(_xpReward);
        GlobalStats.Instance.GetSilver(_silverReward);

        // The menu switch and win window wait 0.5 s, while the splash is already active.
        Invoke("WinDelay", 0.5f);

        Voronki.Instance.WinLevel();

    }
    void WinDelay()
    {

        NGameMenu.Instance.OnWon();


        StartCoroutine(WinAnimation(0.1f));
    }
    public void OnLose()
    {
        stop = true;
        MySoundPlayer.Instance.Play("lose", 1.0f);
        GlobalStats.Instance.SetLose();
        // A loss still grants 50 XP, and it sets player HP to 25.
        GlobalStats.Instance.SetPlayerHp(25);
        GlobalStats.Instance.SetXp(50);
        Invoke("LoseDelay", 1.5f);
        LoseSplash.gameObject.SetActive(true);
        Voronki.Instance.LoseLevel();
    }

    void LoseDelay()
    {
        NGameMenu.Instance.OnLost();
        StartCoroutine(LoseAnimation(0.17f));
    }
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime gives the fixed step. The label shows the remaining
        // seconds rounded, so 3.5 shows 4.
        if (TimeToStart > 0)
        {
            if (TimeTostartLabel != null)
            {
                TimeTostartLabel.text = Mathf.Round(TimeToStart) + string.Empty;
            }
            TimeToStart -= Time.deltaTime;
        }
        else
        {
            if (TimeTostartLabel != null)
            {
                TimeTostartLabel.enabled = false;
            }
            StartBattle = true;
        }

        if (achivTimer > 0)
        {
            achivTimer -= Time.deltaTime;
        }

    }

    IEnumerator WinAnimation(float delay)
    {
        // The win window appears 2 s after WinDelay starts this coroutine.
        yield return new WaitForSeconds(2);
        WinWindow.SetActive(true);
        yield return new WaitForSeconds(delay);
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForSeconds(2.5f);
        yield return new WaitForSeconds(delay);

    }

    IEnumerator LoseAnimation(float delay)
    {
        LoseWindow.SetActive(true);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnEnterBattleClick()
    {
        // Advances the stored SelectedLevel by one before loading the game2 scene. A missing key
        // is read as 0, which becomes 1.
        PlayerPrefsHelper.SetInt("SelectedLevel", PlayerPrefsHelper.GetInt("SelectedLevel", 0) + 1);
        CustomLevelLoader.LoadLevel("game2");
    }
}
