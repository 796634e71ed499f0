/*
 * Shows the player's hull state from GlobalStats.PlayerHp and offers repairs. Refresh maps HP to a
 * bar colour, a status sprite, colours for the armor images and the repair button to show; below
 * 25 HP it shows the gold repair button and sets needRepair. Start runs Refresh, and if a repair
 * is needed it polls CheckRepair every second. CheckRepair shows a countdown and repairs for free
 * once the saved time has passed. Both repair methods set HP to 100, call SetPlayerHp, charge
 * their currency when they are not free, and run Refresh again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HealthMenu : MonoBehaviour {

    public static HealthMenu Instance;

    public Slider PlayerHpSlider;
    public Image SliderImage;

    public Image[] AllArmorsImages;

    public Image StatusImage;
    public Sprite[] AllStatusImage;

    public Color32 Green;
    public Color32 NormalColor;
    public Color32 Yellow;
    public Color32 Red;

    public GameObject RepairPanel;

    public GameObject RepairButton;
    public GameObject RepairButtonSilver;
    public Text SilverRepairPrice;

    public Text RepairTimeText;


    /// <summary>
    /// Tracks whether the gold repair button is shown; ShowRepairButton sets both together.
    /// </summary>
    public bool needRepair = false;
    public TweenScale[] AllScalersElements;
    private void Awake()
    {
        Instance = this;
    }

    void CheckRepair()
    {
        // Parses the string that OnRepairButtonClick writes with DateTime.Now.ToString(), so both
        // sides use the current culture's date format.
        DateTime TimeSave = DateTime.Parse(PlayerPrefsHelper.GetString("RepairTimeSTR", string.Empty));
        if (TimeSave < DateTime.Now)
        {
            // Once the saved time has passed, a pending repair is done with free set, so no gold
            // is taken.
            if (needRepair)
                OnRepairButtonClick(true);
        }
        else
        {
            TimeSpan dif = TimeSave.Subtract(DateTime.Now);
            // Splits the remaining time into zero-padded minutes and seconds; with 125 seconds
            // left it shows 02:05.
            string minutes = Mathf.Floor((float)dif.TotalSeconds / 60).ToString("00");
            string seconds = Mathf.Floor((float)dif.TotalSeconds % 60).ToString("00");
            RepairTimeText.text = minutes + ":" + seconds;
        }
    }

    void Start(){       
       Refresh();
       RepairPanel.SetActive(false);
        // Polling starts only if this first Refresh found HP under 25; later calls to Refresh
        // neither start nor stop it.
        if (needRepair) InvokeRepeating("CheckRepair", 0, 1);
    }

    public void Refresh(){ 
        var hp = GlobalStats.Instance.PlayerHp;
        // HP is on a 0 to 100 scale, so 60 HP sets the slider to 0.6.
        PlayerHpSlider.value = hp / 100f;

        if (hp >= 100)
        {
            SliderImage.color = Green;

            for (int i = 0; i < AllArmorsImages.Length; i++){
                AllArmorsImages[i].color = NormalColor;
            }
            ShowRepairButton(false);
            RepairButtonSilver.SetActive(false);
            StatusImage.sprite = AllStatusImage[0];
        }
        else
        if (hp < 100 && hp >= 75)
        {
            SliderImage.color = Green;
            StatusImage.sprite = AllStatusImage[0];

            // From 75 to 99 HP, only armor images 1 and 2 turn yellow.
            for (int i = 0; i < AllArmorsImages.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        AllArmorsImages[i].color = Yellow;
                        break;
                        case 2:
                        AllArmorsImages[i].color = Yellow;
                        break;
                        default:
                        AllArmorsImages[i].color = NormalColor;
                        break;
                }
            }
            // The silver price grows with missing HP divided by 25; at 50 HP it is (100 - 50) / 25
            // = 2 times RepairPriceSilver.
            SilverRepairPrice.text = (GCCconfigsHandler.GetParamConfigToInt("RepairPriceSilver") * ((100 - GlobalStats.Instance.PlayerHp) / 25)).ToString();
            RepairButtonSilver.SetActive(true);
            ShowRepairButton(false);
        }
        else
        if (hp < 75 && hp >= 50){
            SliderImage.color = Yellow;
            StatusImage.sprite = AllStatusImage[1];

            // These fixed indices 0 to 4 need at least five armor images assigned.
            AllArmorsImages[0].color = Yellow;
            AllArmorsImages[1].color = Red;
            AllArmorsImages[2].color = Yellow;
            AllArmorsImages[3].color = Yellow;
            AllArmorsImages[4].color = Yellow;

            SilverRepairPrice.text = (GCCconfigsHandler.GetParamConfigToInt("RepairPriceSilver") * ((100 - GlobalStats.Instance.PlayerHp) / 25)).ToString();
            RepairButtonSilver.SetActive(true);
            ShowRepairButton(false);
        }else if (hp < 50 && hp >= 25){
            SliderImage.color = Yellow;
            StatusImage.sprite = AllStatusImage[1];

            AllArmorsImages[0].color = Yellow;
            AllArmorsImages[1].color = Red;
            AllArmorsImages[2].color = Red;
            AllArmorsImages[3].color = Red;
            AllArmorsImages[4].color = Yellow;

            SilverRepairPrice.text = (GCCconfigsHandler.GetParamConfigToInt("RepairPriceSilver") * ((100 - GlobalStats.Instance.PlayerHp) / 25)).ToString();
            RepairButtonSilver.SetActive(true);
            ShowRepairButton(false);
        }else{
            // Under 25 HP only the gold repair is offered, and ShowRepairButton also sets
            // needRepair.
            SliderImage.color = Red;
            StatusImage.sprite = AllStatusImage[2];

            for (int i = 0; i < AllArmorsImages.Length; i++){
                AllArmorsImages[i].color = Red;
            }

            RepairButtonSilver.SetActive(false);
            ShowRepairButton(true);
        }
    }

    void ShowRepairButton(bool show) {
        RepairButton.SetActive(show);
        needRepair = show;
    }

    public void ShowRepairPanel() {
        RepairPanel.SetActive(true);   
    }

    public void OnRepairButtonClick(bool free) {
        // A free repair skips both the gold check and the charge.
        if (GlobalStats.Instance.Gold >= GCCconfigsHandler.GetParamConfigToInt("RepairPrice") || free)
        {
            needRepair = false;
            RepairButton.SetActive(false);

            // HP is set to 100 before SetPlayerHp(0) runs, so that call sees full HP already
            // stored.
            GlobalStats.Instance.PlayerHp = 100;
            GlobalStats.Instance.SetPlayerHp(0);

            // CheckRepair parses this saved time on its next poll.
            PlayerPrefsHelper.SetString("RepairTimeSTR", DateTime.Now.ToString());

            if (!free) GlobalStats.Instance.GetGold(-GCCconfigsHandler.GetParamConfigToInt("RepairPrice"));
            Refresh();
        }
    }

    public void OnSilverRepairButtonClick() {
        // Uses the same formula as the price Refresh displays, so the button charges what it
        // shows.
        int price = GCCconfigsHandler.GetParamConfigToInt("RepairPriceSilver") * ((100 - GlobalStats.Instance.PlayerHp) / 25);
        if (GlobalStats.Instance.Silver >= price) {
            needRepair = false;
            RepairButton.SetActive(false);

            GlobalStats.Instance.PlayerHp = 100;
            GlobalStats.Instance.SetPlayerHp(0);

            GlobalStats.Instance.GetSilver(-price);
            Refresh();
        }
    }

    public void TweenIfNeedRepair() {
        for (int i = 0; i < AllScalersElements.Length; i++)
        {
            // Each scaler is enabled before Play, so disabled tweens run too.
            AllScalersElements[i].enabled = true;
            AllScalersElements[i].Play();
        }
    }
}
