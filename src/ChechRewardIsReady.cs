/*
 * Drives a rewarded-video button from a cooldown time stored as a string under RewardVideoTimer in
 * player prefs. Awake seeds that key, and Start runs CheckVideoTime once a second. Each tick
 * either shows the remaining mm:ss or, once the time has passed, lets Check enable or grey out the
 * button depending on whether the ad SDK reports a video ready. The loading indicator, title, play
 * icon and button text follow that same ready state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChechRewardIsReady : MonoBehaviour
{
    public Image WatchButton;
    public GameObject LoadingIndicator;
    public GameObject Title;
    
    public Text WatchButtonText;
    
    public Color32 ActiveColor;
    public Color32 InnactiveColor;
    
    public Button WatchBtn;
    public Image PlayImg;
    public Text RewardVideoTimerText;

    void Awake()
    {
        if (!PlayerPrefsHelper.HasKey("RewardVideoTimer"))
        {
            // A default DateTime is the earliest possible value, so a first run starts with the
            // cooldown already over.
            PlayerPrefsHelper.SetString("RewardVideoTimer", new DateTime().ToString());
        }
    }
    
    private void Start ()
    {
        // Runs immediately and then once every second.
        InvokeRepeating("CheckVideoTime", 0, 1);
        
        
        // Sets the loading indicator once before the first repeating tick, but only while the
        // cooldown is over and the timer text is visible.
        if (RewardVideoTimerText != null && RewardVideoTimerText.enabled && DateTime.Parse(PlayerPrefsHelper.GetString("RewardVideoTimer",string.Empty)) < DateTime.Now)
        {
            if (AlraTec.Ad.RewardedVideo.IsReady())
            {
                LoadingIndicator.SetActive(false);
            }
            else
            {
                LoadingIndicator.SetActive(true);
            }
        }
    }

    private void CheckVideoTime()
    {
        if (DateTime.Parse(PlayerPrefsHelper.GetString("RewardVideoTimer",string.Empty)) < DateTime.Now)
        {
            if (RewardVideoTimerText != null && RewardVideoTimerText.enabled)
            {
                // A ready video shows the "free" label in the timer text. Otherwise the text is hidden,
                // which works as a once-only switch: the loading check runs only on that first tick.
                if (AlraTec.Ad.RewardedVideo.IsReady())
                {
                    LoadingIndicator.SetActive(false);
                    RewardVideoTimerText.text = Localizator.GetString("free");
                }
                else
                {
                    RewardVideoTimerText.enabled = false;
                    LoadingIndicator.SetActive(true);
                }
                
            }

            Check();
        }
        else
        {
            var timedif = new TimeSpan();
            
            timedif = DateTime.Parse(PlayerPrefsHelper.GetString("RewardVideoTimer",string.Empty)).Subtract(DateTime.Now);

            // Minutes and seconds come from total seconds: 125 seconds left gives 02:05, and Floor
            // drops the fractional part.
            string minutes = Mathf.Floor((float)timedif.TotalSeconds / 60).ToString("00");
            string seconds = Mathf.Floor((float)timedif.TotalSeconds % 60).ToString("00");
            
            if (RewardVideoTimerText != null)
            {
                RewardVideoTimerText.text = minutes + ":" + seconds;

                // Turns the text back on in case an earlier tick hid it when no video was ready.
                if (!RewardVideoTimerText.enabled)
                {
                    RewardVideoTimerText.enabled = true;
                }
            }
            
            LoadingIndicator.SetActive(false);
        }
    }


    /// <summary>
    /// Queries IsReady for each toggle, so every part reflects the SDK state at this tick.
    /// Disabling the Button component blocks clicks while no video is loaded.
    /// </summary>
    private void Check()
    {
        if (Title != null)
        {
            Title.SetActive(AlraTec.Ad.RewardedVideo.IsReady());
        }
        
        if (AlraTec.Ad.RewardedVideo.IsReady())
        {
            if (PlayImg != null)
            {
                PlayImg.enabled = true;
            }

            if (WatchBtn != null)
            {
                WatchBtn.enabled = true;
            }

            if (Title != null)
            {
                Title.SetActive(true);
            }
            
            LoadingIndicator.SetActive(false);
            WatchButtonText.enabled = true;
            WatchButton.color = ActiveColor;
        }
        else
        {
            if (PlayImg != null)
            {
                PlayImg.enabled = false;
            }
            
            if (WatchBtn != null)
            {
                WatchBtn.enabled = false;
            }

            if (Title != null)
            {
                Title.SetActive(false);
            }

            LoadingIndicator.SetActive(true);
            WatchButtonText.enabled = false;
            WatchButton.color = InnactiveColor;
        }
    }

}
