/*
 * Runs a staged menu tutorial and stores whether each stage is done as a bool under that stage's
 * StagePrefsName. Awake hides the panel; if stage 0 is not done, it queues the tutorial panel in
 * the side menu and shows stage 0. NextStage marks the current stage done and moves 1 to 2 and 2
 * to 3, while stage 0 and later stages hand off to the next queued window. ShowTutor skips
 * straight to the next window when its stage is already done.
 */
using UnityEngine;
using UnityEngine.UI;
using ProfileServises;

public class MenuTutor : MonoBehaviour
{
    [SerializeField]
    private GameObject TutorMainPanel;
    [SerializeField]
    private RectTransform MainPanel;
    [SerializeField]
    private Text Tittle;
    [SerializeField]
    private Text Discription;
    [SerializeField]
    private TutorData[] Tutors;
    [SerializeField]
    private GameObject AdsOffer;
    [SerializeField]
    private GameObject FirstBotWindow;
    [SerializeField]
    private TweenColor ButtleButton;

    /// <summary>
    /// Index into Tutors of the stage on screen; NextStage reads it to know what to mark and where
    /// to go next.
    /// </summary>
    private int CurStage;

    [System.Serializable]
    private struct TutorData
    {
        public string Titles;
        public string Discriptions;
        public GameObject ArrowTutors;
        public string StagePrefsName;
    }

    void Awake()
    {
        TutorMainPanel.SetActive(false);

        // IsTutorDone returns true, so this subscription is skipped.
        if (!IsTutorDone())
            MainMenuController.MainMenuStateChanged += OnGarageButtonClick;

        OnConnectionDone();
    }

    private void OnDestroy()
    {
        MainMenuController.MainMenuStateChanged -= OnGarageButtonClick;
    }

    void Start()
    {
        // Hides every arrow; ShowTutor turns on only the current stage's arrow.
        for (int i = 0; i < Tutors.Length; i++)
        {
            if (Tutors[i].ArrowTutors != null)
            {
                Tutors[i].ArrowTutors.SetActive(false);
            }
        }
    }

    void OnGarageButtonClick(MainMenuState mainMenustate)
    {
        // Acts only on entering the garage while stage 1 is not done, and unsubscribes on the
        // first match so it runs once.
        if (mainMenustate == MainMenuState.Garage && !ProfileServicesDataHandler.GetBool(Tutors[1].StagePrefsName, false))
        {
            MainMenuController.MainMenuStateChanged -= OnGarageButtonClick;
            // FirstBotWindow is queued only if finishing stage 0 has already enabled the battle
            // button tween.
            if (ButtleButton.enabled)SideMenuController.Instance.SetNextWindow(FirstBotWindow);
        }
    }

    private void OnConnectionDone()
    {
        if (!ProfileServicesDataHandler.GetBool(Tutors[0].StagePrefsName, false))
        {
            SideMenuController.Instance.SetNextWindow(TutorMainPanel);
            ShowTutor(0);
        }
    }

    public void ShowTutor(int stage)
    {
        TutorData info = Tutors[stage];
        if (!ProfileServicesDataHandler.GetBool(info.StagePrefsName, false))
        {
            Tittle.text = Localizator.GetString(info.Titles);
            Discription.text = Localizator.GetString(info.Discriptions);
            if (info.ArrowTutors != null)
            {
                info.ArrowTutors.SetActive(true);
            }
            CurStage = stage;
        }
        else
        {
            SideMenuController.Instance.GetNextWindow();
        }
    }

    public void NextStage()
    {
        if (Tutors[CurStage].ArrowTutors != null) { Tutors[CurStage].ArrowTutors.SetActive(false); }
        ProfileServicesDataHandler.SetBool(Tutors[CurStage].StagePrefsName, true);

        if (CurStage == 1)
        {
            ShowTutor(2);
        }
        else
            if (CurStage == 2)
        {
            ShowTutor(3);
        }
        else
        if (CurStage == 0)
        {
            // Finishing stage 0 closes the window and starts the battle button's ping-pong color
            // tween.
            SideMenuController.Instance.GetNextWindow();
            ButtleButton.enabled = true;
            ButtleButton.PlayStyle = TweenColor.Styles.PingPong;
        }
        else
        {
            SideMenuController.Instance.GetNextWindow();
        }
    }

    public bool IsTutorDone()
    {
        return true;
    }

}
