/*
 * Runs the tournament selection screen. Each TournamentSettings entry stores its progress and
 * opened flag through ProfileServicesDataHandler, under keys built from the entry's Name, so
 * renaming an entry separates it from its stored data. OnEnable walks the list in order and styles
 * each card as finished, ready or locked; finishing an opened tournament grants achievements and
 * opens the next entry. StartTournament records the choice in static fields and stored ints, then
 * loads a randomly picked game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ProfileServises;

using Random = System.Random;

public class TournamentController : MonoBehaviour
{
    /// <summary>
    /// For example, Name rf2_stage1 gives the progress key Tournament_rf2_stage1 and the opened key
    /// Tournament_rf2_stage1Opened.
    /// </summary>
    const string progress_key = "Tournament_";
    public const string selected_tournament_stage_prefs = "Tournament_stage";
    public const string selected_tournament_index_prefs = "Tournament_index";
    /// <summary>
    /// Set by StartTournament to the same key that Current_Progress reads for the chosen entry.
    /// </summary>
    public static string selected_tournament_for_game_prefs;
    /// <summary>
    /// Reset to false in Awake and set to true only when StartTournament launches a game.
    /// </summary>
    public static bool isTournament;
    /// <summary>
    /// Holds the list index of the started tournament, while selectedLevel holds its progress at
    /// launch.
    /// </summary>
    public static int selectedStage = 0;
    public static int selectedLevel = 0;

    /// <summary>
    /// Closed and finished cards use the locked colour; ready and newly opened cards use the normal
    /// colour.
    /// </summary>
    public Color32 AlphaForLocked;
    public Color32 AlphaForNormal;

    /// <summary>
    /// List order matters: finishing entry i opens entry i + 1, and finishing the last entry grants
    /// the overall achievement.
    /// </summary>
    public List<TournamentSettings> AllTournaments;

    void Awake()
    {
        isTournament = false;
        // Requires a non-empty list. On fresh data (progress 0, opened false) this opens the first
        // entry, so the chain has a starting point.
        if ((ProtectedInt)AllTournaments[0].Current_Progress < AllTournaments[0].max_stages && !AllTournaments[0].Opened)
            AllTournaments[0].Opened = true;
    }

    private void OnEnable()
    {
        for (int i = 0; i < AllTournaments.Count; i++)
        {
            var currentTournament = AllTournaments[i];

            currentTournament.ProgressText.text = Localizator.GetString("progress_rf2") + " " + currentTournament.Current_Progress + "/10";
            currentTournament.TournamentNameText.text = Localizator.GetString(currentTournament.Name);

            // Progress at or above max_stages counts as finished.
            if ((ProtectedInt)currentTournament.Current_Progress >= currentTournament.max_stages)
            {
                // Finished while still opened means it was completed since the last visit.
                // FinishedTournament then clears Opened, so later visits take the plain finished
                // branch and do not reopen the next entry.
                if (currentTournament.Opened)
                {
                    if (i < AllTournaments.Count - 1)
                    {
                        FinishedTournament(currentTournament);
                        // Runs before the loop reaches i + 1, so that iteration sees Opened set to
                        // true and styles the card as ready.
                        OpenNextTournament(AllTournaments[i + 1]);
                    }
                    else
                    {
                        // The last entry has no successor, so completing it grants the overall
                        // achievement instead.
                        MainAchivController.AchivInterface.GetAchiv(AchivData.Absolute_Champion);
                        FinishedTournament(currentTournament);
                    }
                }
                else
                {
                    FinishedTournament(currentTournament);
                }
            }
            else if (currentTournament.Opened)
            {
                TournamentReady(currentTournament);
            }
            else
            {
                // Neither finished nor opened, so the card is shown locked with an empty dash.
                ClosedTournament(currentTournament);
            }
        }
    }

    private void ClosedTournament(TournamentSettings tournament)
    {
        tournament.MainImage.color = AlphaForLocked;
        tournament.Vingette.SetActive(true);
        tournament.LockImage.SetActive(true);
        tournament.SelectPanel.SetActive(false);
        tournament.VictoryImage.SetActive(false);
        tournament.FillDash.fillAmount = 0;
    }

    private void FinishedTournament(TournamentSettings tournament)
    {
        // Each known Name grants its own achievement. An unknown name only logs an error, and the
        // card is still styled as finished.
        switch (tournament.Name)
        {
            case "rf2_stage1":
                MainAchivController.AchivInterface.GetAchiv(AchivData.Rise_of_a_Pretender);
                break;
            case "rf2_stage2":
                MainAchivController.AchivInterface.GetAchiv(AchivData.I_have_an_Antidote);
                break;
            case "rf2_stage3":
                MainAchivController.AchivInterface.GetAchiv(AchivData.Who_is_a_Trickster_Now);
                break;
            case "rf2_stage4":
                MainAchivController.AchivInterface.GetAchiv(AchivData.Armored_Hedgehog);
                break;
            case "rf2_stage5":
                MainAchivController.AchivInterface.GetAchiv(AchivData.Kill_it_with_Fire);
                break;
            default:
                Debug.LogError("error FinishedTournament name not found:" + tournament.Name);
                break;
        }

        tournament.MainImage.color = AlphaForLocked;
        tournament.Vingette.SetActive(true);
        tournament.LockImage.SetActive(false);
        tournament.SelectPanel.SetActive(false);
        tournament.VictoryImage.SetActive(true);
        // Clearing the flag stops the opening branch in OnEnable from running again for this
        // entry.
        tournament.Opened = false;
        // The float casts avoid integer division. For example, 10 / 10 gives 1, and 3 / 10 gives
        // 0.3 rather than 0.
        tournament.ProgressSlider.value = (float)tournament.Current_Progress / (float)(int)tournament.max_stages;
        tournament.FillDash.fillAmount = 1;
    }

    private void TournamentReady(TournamentSettings tournament)
    {
        tournament.MainImage.color = AlphaForNormal;
        tournament.Vingette.SetActive(false);
        tournament.LockImage.SetActive(false);
        tournament.SelectPanel.SetActive(true);
        tournament.VictoryImage.SetActive(false);
        // For example, progress 4 of 10 sets the slider to 0.4.
        tournament.ProgressSlider.value = (float)tournament.Current_Progress / (float)(int)tournament.max_stages;
        tournament.FillDash.fillAmount = 0;
    }

    private void OpenNextTournament(TournamentSettings tournament)
    {
        tournament.MainImage.color = AlphaForNormal;
        tournament.Vingette.SetActive(false);
        tournament.LockImage.SetActive(false);
        tournament.SelectPanel.SetActive(true);
        tournament.VictoryImage.SetActive(false);
        // Stores the opened flag, so later visits style this entry through TournamentReady.
        tournament.Opened = true;
        tournament.ProgressSlider.value = (float)tournament.Current_Progress / (float)(int)tournament.max_stages;
        tournament.FillDash.fillAmount = 0;
    }

    public void StartTournament(int selected_tournament)
    {
        // Launches only opened tournaments, but the Voronki call below runs either way.
        if (AllTournaments[selected_tournament].Opened)
        {
            isTournament = true;
            selected_tournament_for_game_prefs = progress_key + AllTournaments[selected_tournament].Name;
            ProfileServicesDataHandler.SetInt(selected_tournament_index_prefs, selected_tournament);
            // Stores the index and the current progress, alongside the static fields set below.
            ProfileServicesDataHandler.SetInt(selected_tournament_stage_prefs, AllTournaments[selected_tournament].Current_Progress);

            var rand = new Random();
            selectedStage = selected_tournament;
            selectedLevel = AllTournaments[selected_tournament].Current_Progress;
            // Random.Next(2, 5) returns 2, 3 or 4, so the scene is game2, game3 or game4.
            CustomLevelLoader.LoadLevel("game" + rand.Next(2, 5));
        }

        Voronki.Button_battle();
    }

    [Serializable]
    public class TournamentSettings
    {
        public Image MainImage;
        public GameObject Vingette;
        public string Name;
        public Text TournamentNameText;
        public Text ProgressText;
        /// <summary>
        /// Defaults to 10 stages unless set in the inspector.
        /// </summary>
        public ProtectedInt max_stages = 10;
        public GameObject LockImage;
        public GameObject SelectPanel;
        public Slider ProgressSlider;
        public Image FillDash;
        public GameObject VictoryImage;

        /// <summary>
        /// Each access reads or writes the store under progress_key + Name; an absent key reads as
        /// 0.
        /// </summary>
        public int Current_Progress
        {
            get { return ProfileServicesDataHandler.GetInt(progress_key + Name, 0); }
            set { ProfileServicesDataHandler.SetInt(progress_key + Name, value); }
        }

        /// <summary>
        /// Stored under the progress key plus Opened; an absent key reads as false.
        /// </summary>
        public bool Opened
        {
            get { return ProfileServicesDataHandler.GetBool(progress_key + Name + "Opened", false); }
            set { ProfileServicesDataHandler.SetBool(progress_key + Name + "Opened", value); }
        }
    }

}
