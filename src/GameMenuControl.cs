/*
 * Runs the in-battle UI and the in-game tutorial. Start counts the battle, uses up one battle of a
 * garage boost, and reads the GameTutorial pref. When that pref is set, Start shows the first
 * manual line and subscribes handlers to static tutorial events; OnDestroy removes the same
 * handlers, using the tutorial field saved in Start. Each handler fades in the next manual line
 * through changeManualText, and the balloon handler ends the tutorial with a delayed win. Each
 * frame, Update shows the pause, win, loss or shop panels from NGameMenu's state and from the shop
 * flag, which the shop and back buttons set.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class GameMenuControl : MonoBehaviour{
    

    public static GameMenuControl Instance;

    /// <summary>
    /// Key under which ProfileServicesDataHandler stores BattleNumber.
    /// </summary>
    public const string BATTLE_NUMBER_PREFS_KEY = "BATTLE_NUMBER_PREFS_KEY";

    /// <summary>Battles started so far, this one included; kept in the cloud profile.</summary>
    public static int BattleNumber
    {
        get { return ProfileServises.ProfileServicesDataHandler.GetInt(BATTLE_NUMBER_PREFS_KEY); }
        private set { ProfileServises.ProfileServicesDataHandler.SetInt(BATTLE_NUMBER_PREFS_KEY, value); }
    }
    
    public GameObject PausePanel;
    public GameObject UserControll;
    public GameObject WinContainer;
    public GameObject LoseContainer;
    public GameObject ShopWindow;
    public GameObject NoInternet;
    public GameObject Normals;
    /// <summary>
    /// True while the shop is open; Update reads it every frame to choose between the shop window
    /// and the game panels.
    /// </summary>
    public bool shop;


    [System.Serializable]
    public struct TutorInfo
    {
        public Text text;
        public Slider slider;
        public Image image;
    };

    [HeaderAttribute("Tutorial")]
    public TutorInfo[] TutorialInfo;

    const float TUTOR_TIME_SCALE = 0.0000001f;
    public GameObject AttackButton;
    public string[] Manual;
    public Text ManualText;
    public CanvasGroup ManualTextCanvasGroup;
    public TweenScale PedalTweener;
    WaitForSeconds delay;
    bool tutorial;

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check even
    /// when nothing else is subscribed.
    /// </summary>
    public static event Action win = new Action(() => { });
    public static event Action manualTextChanged = new Action(() => { });

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        BattleNumber++;
        // Each battle started uses up one battle of an active garage boost.
        if (GlobalStats.IncStatsBattlesLeft > 0)
            GlobalStats.IncStatsBattlesLeft--;
        // Cached once and reused as the wait between fade steps in changeManualText.
        delay = new WaitForSeconds(0.01f);
        // OnDestroy reads this: winning or skipping the tutorial clears the flag before then.
        tutorial = PlayerPrefsHelper.GetBool("GameTutorial");

        if (tutorial)
        {
            // The completion flag is keyed by control mode, such as GameTutorialComplete followed
            // by True for the joystick, so each mode's tutorial is tracked separately.
            PlayerPrefsHelper.SetBool("GameTutorialComplete" + GlobalStats.Instance.JoystickState.ToString(), true);
            // Manual entry 0 opens the joystick sequence and entry 7 the pedal sequence; the
            // handlers below pick the next indices.
            if (GlobalStats.Instance.JoystickState)
            {
                ManualText.text = Localizator.GetString(Manual[0]);
            }
            else
            {
                ManualText.text = Localizator.GetString(Manual[7]);
            }

            // The attack button stays hidden until onPlayerRoadUp shows it again half a second
            // later.
            if (AttackButton && AttackButton.activeSelf) AttackButton.SetActive(false);
            if (GlobalStats.Instance.JoystickState)
            {
                JoystickTutor.firstJoystickDrag += new Action(onFirstjoystichDrag);
            }
            else
            {
                GUIControl.firstPedalTouch += new Action(onFirstPedalTouch);
                GUIControl.firstScreenTouch += new Action(onFirstScreenTouch);
            }
                tutorColliderBot.playerRoadUp += new Action(onPlayerRoadUp);
            TutorLight.firstBoxSmashed += new Action(onFirstBoxSmashed);
            TutorBotHP.tutorBotKilled += new Action(onTutorBotKilled);
            TutorLight.firstBalloonSmashed += new Action(onFirstBallonSmashed);
        }

        if (PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            win += new Action(onTutorWin);
        }

        // Outside the tutorial, the pedal hint tween component is removed.
        if (!PlayerPrefsHelper.GetBool("GameTutorial") && PedalTweener) Destroy(PedalTweener);
    }

    void OnDestroy()
    {
        // Each handler is removed as a new Action; delegate equality on target and method makes
        // these match the ones added in Start.
        if (tutorial)
        {
            if (GlobalStats.Instance.JoystickState)
            {
                JoystickTutor.firstJoystickDrag -= new Action(onFirstjoystichDrag);
            }
            else
            {
                GUIControl.firstPedalTouch -= new Action(onFirstPedalTouch);
                GUIControl.firstScreenTouch -= new Action(onFirstScreenTouch);
            }
            tutorColliderBot.playerRoadUp -= new Action(onPlayerRoadUp);
            TutorLight.firstBoxSmashed -= new Action(onFirstBoxSmashed);
            TutorBotHP.tutorBotKilled -= new Action(onTutorBotKilled);
            TutorLight.firstBalloonSmashed -= new Action(onFirstBallonSmashed);
            win -= new Action(onTutorWin);
        }
    }

    void onFirstjoystichDrag()
    {
        // Static events can outlive this object, and a destroyed Unity object tests false here, so
        // the handler does nothing once the object is gone.
        if (this)
        {
            // Shows manual entry 1, which chains to entry 2 four seconds after it fades in, and
            // spawns the tutorial bot three seconds later.
            StartCoroutine(changeManualText(1));
            StartCoroutine(spawnTutorBot());
        }
    }

    void onFirstPedalTouch()
    {
        if (this)
        {
            StartCoroutine(changeManualText(2));
            if (PedalTweener) Destroy(PedalTweener);
            // Unsubscribes itself so a later pedal touch does not restart the text; the second
            // removal in OnDestroy then has nothing to remove.
            GUIControl.firstPedalTouch -= new Action(onFirstPedalTouch);
        }
    }

    void onFirstScreenTouch()
    {
        if (this)
        {
            StartCoroutine(changeManualText(8));
            StartCoroutine(spawnTutorBot());
            if (PedalTweener) PedalTweener.enabled = true;
        }
    }

    void onPlayerRoadUp()
    {
        if (this)
        {
            StartCoroutine(EnableAttackButtonTutor());
            StartCoroutine(changeManualText(3));
        }
    }

    void onFirstBoxSmashed()
    {
        if (this)
        {
            StartCoroutine(changeManualText(5));
        }
    }

    void onTutorBotKilled()
    {
        if (this)
        {
            StartCoroutine(changeManualText(4));
        }
    }

    void onFirstBallonSmashed()
    {
        if (this)
        {
            // Both coroutines run side by side: the final text fades in at once and the win comes
            // five seconds later.
            StartCoroutine(tutorWin());
            StartCoroutine(changeManualText(6));
        }
    }

    void onTutorWin()
    {
        if (this)
        {
            PlayerPrefsHelper.SetBool("GameTutorialComplete" + GlobalStats.Instance.JoystickState.ToString(), true);
            PlayerPrefsHelper.SetBool("GameTutorial", false);
        }
    }

    IEnumerator spawnTutorBot()
    {
        yield return new WaitForSeconds(3);
        LoadEnemys.Instance.SpawnTutorBot();
    }

    IEnumerator tutorWin()
    {
        yield return new WaitForSeconds(5);
        WinLost.Instance.OnWin();
    }

    IEnumerator changeManualText(int idx)
    {
        // Fades out at five alpha units per second of game time, stepping every 0.01 s; starting
        // from alpha 1, it takes about 0.19 s to drop below 0.05.
        while (ManualTextCanvasGroup.alpha > 0.05f)
        {
            ManualTextCanvasGroup.alpha -= Time.deltaTime * 5;
            yield return delay;
        }
        ManualText.text = Localizator.GetString(Manual[idx]);
        // Listeners are told only after the new text is set, while the group is still faded out.
        manualTextChanged();
        while (ManualTextCanvasGroup.alpha < 0.95)
        {
            ManualTextCanvasGroup.alpha += Time.deltaTime * 5;
            yield return delay;
        }

        // Entry 1 is the only entry that queues a follow-up text.
        if (idx == 1)
        {
            yield return new WaitForSeconds(4);
            StartCoroutine(changeManualText(2));
        }
    }

    IEnumerator EnableAttackButtonTutor()
    {
        // A realtime wait, so it finishes even when Time.timeScale is not 1.
        yield return new WaitForSecondsRealtime(0.5f);
        AttackButton.SetActive(true);
    }

    void Update(){

        if (shop == false){
            ShopWindow.SetActive(false);

            // Acts only while the pause panel is hidden, so it switches panels once per pause
            // instead of every frame.
            if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Pause)
            {
                if (!PausePanel.activeSelf)
                {
                    PausePanel.SetActive(true);
                    UserControll.SetActive(false);
                }
            }
            else
            if(NGameMenu.Instance.State == NGameMenu.NGameMenuState.Loss){
                UserControll.SetActive(false);
                LoseContainer.SetActive(true);
            }
            else
            if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Win){
                // The check on WinContainer makes the win event fire once, on the first Win frame.
                if (!WinContainer.activeSelf){
                    UserControll.SetActive(false);
                    WinContainer.SetActive(true);
                    win();
                }
            }else{
                // Any state other than pause, loss or win restores normal time and hides every
                // result panel.
                Time.timeScale = 1;
                PausePanel.SetActive(false);
                UserControll.SetActive(true);
                WinContainer.SetActive(false);
                LoseContainer.SetActive(false);
            }
        }else{
            ShopWindow.SetActive(true);
            UserControll.SetActive(false);

            // Only LAN or carrier reachability counts as online; otherwise the NoInternet panel
            // replaces Normals when one is assigned.
            if(Application.internetReachability == (NetworkReachability.ReachableViaLocalAreaNetwork) ||
                Application.internetReachability == (NetworkReachability.ReachableViaCarrierDataNetwork)){

                Normals.SetActive(true);
                NoInternet.SetActive(false);
            }else{
                if(NoInternet != null){
                    NoInternet.SetActive(true);
                    Normals.SetActive(false);
                }
            }
        }
    }

    public void OnSkipTutorialButtonCkick()
    {
        PlayerPrefsHelper.SetBool("GameTutorialComplete" + GlobalStats.Instance.JoystickState.ToString(), true);
        PlayerPrefsHelper.SetBool("GameTutorial", false);
        CustomLevelLoader.LoadLevel("menu");
    }

    public void OnMenuButtonClick(){
        // Once ComplateLevel0 reaches 2, returning to the menu sets SkipMainMenu, and it sets
        // GirlTutor only when that key does not exist yet.
        if (PlayerPrefsHelper.GetInt("ComplateLevel0", 0) >= 2)
        {
            PlayerPrefsHelper.SetInt("SkipMainMenu", 1);
            if (!PlayerPrefsHelper.HasKey("GirlTutor"))
            {
                PlayerPrefsHelper.SetInt("GirlTutor", 1);
            }
        }

        // The interstitial is requested before the menu scene load starts.
        AlraTec.Ad.Interstitial.ShowInterstitial();
        CustomLevelLoader.LoadLevel("menu");
    }

    public void OnShopButtonClick(){
        shop = true;
    }

    public void OnBackButtonClick(){
        shop = false;
    }

    void OnApplicationFocus( bool hasFocus )
        {
            // Runs on both focus gain and focus loss; in offline mode either one pauses the game
            // and stops time, while online play keeps running.
            if (LoginToServer.GameMode == LoginToServer.GameModes.Offline)
            {
                NGameMenu.Instance.OnPauseButton_Click();
                Time.timeScale = 0;
                Debug.Log("testPause1");

            }
            else
            {
                Debug.Log("testPause2");
            }
        }
}
