/*
 * Runs a timed gift case. The next allowed opening time is kept as a date string in the profile
 * store and compared against AppTime.serverTime on each AppTime.TimeRefresh tick. Every write to
 * that date reschedules a local reminder through sendPush. Opening a ready case moves the date
 * Cooldown seconds ahead and starts a coroutine that rolls gold from three weighted groups and
 * reveals it in steps. While the case is locked, a rewarded video can pull the date back by
 * SpeedUpTime seconds; its button shows only while a video is loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using System.Linq;

public class CaseController : MonoSingleton<CaseController>
{
	public GameObject MainButton;

	public Text		  CaseTimer;

	public GameObject CaseWindow;

	public GameObject RewardVideoButton;

	public GameObject GiftText,
					  DiscriptionText;
	
	private TweenScale rewardButtonScale;	

	public GameObject RewardFromCase;

	public PlayableDirector DonePlayTime;

	public GameObject DoneWindow;

	public GameObject DoneButton;

	public Text DiscriptionDone;

	public RewardAD MainRewardAdController;

	public Text DoneDiscription;

	private const string NEXT_PUSH_DELAY = "CHRISTMAS_NEXT_PUSH_DELAY";

	int Cooldown = 5;

	private const string NEXT_CASE_TIMER = "next_case_timer";

	private int SpeedUpTime = 1;

	/// <summary>
	/// An empty store yields the default DateTime, which is earlier than any server time, so a
	/// first launch finds the case ready.
	/// </summary>
	private DateTime NextRewardDate
	{
		get
		{
			if (string.IsNullOrEmpty(NextTimerString))
			{
				return new DateTime();
			}
			else
			{
				return DateTime.Parse(NextTimerString);
			}
		}
		set
		{
			NextTimerString = value.ToString();
		}
	}

	private string NextTimerString
	{
		get
		{
			return ProfileServises.ProfileServicesDataHandler.GetString(NEXT_CASE_TIMER, string.Empty);
		}
		set
		{
			ProfileServises.ProfileServicesDataHandler.SetString(NEXT_CASE_TIMER, value);
			// Every write, from opening or from a speed-up, reschedules the reminder.
			sendPush();
		}
	}

	private void sendPush()
	{
		// The reminder is due when the stored date is reached: Cooldown after opening, less after
		// a speed-up.
		var _congig = NextRewardDate.Subtract(AppTime.serverTime);
		var _p = BalanceJsonParser.LocalNotification;
		var _time = DateTime.Now;
		if (Settings.Notifications.Value)
		{
			// NEXT_PUSH_DELAY holds the earliest local time another reminder may be scheduled;
			// before it nothing is sent.
			if (PlayerPrefsHelper.HasKey(NEXT_PUSH_DELAY))
			{
				if (_time < DateTime.Parse(PlayerPrefsHelper.GetString(NEXT_PUSH_DELAY, string.Empty))) { return; }
			}

			// The local hour of the unlock must lie strictly between the allowed hours. E.g. with
			// AllowedFrom 9 and AllowedTo 21, an unlock at 14:30 is sent on time, while one at
			// 21:10 or 9:40 goes to the branch below.
			if (_time.Add(_congig).Hour < _p.AllowedTo.Hour && _time.Add(_congig).Hour > _p.AllowedFrom.Hour)
			{
				if (Settings.Notifications.Value){
					LocalNotification.SendNotification(3, _congig, "Robot Fighting 2", Localizator.GetString("xmascooldown"), new Color32(0xff, 0x44, 0x44, 0xFF), true, true, true, "app_icon");
				}
				PlayerPrefsHelper.SetString(NEXT_PUSH_DELAY, _time.Add(new TimeSpan(0, 0, _p.Delay)).ToString());
			}
			else
			{
				// Outside the allowed hours the reminder is set 24 hours from now, and further
				// reminders stay blocked for Delay seconds past that.
				var _timeLeft = _time.AddDays(1).Subtract(_time);

				if (Settings.Notifications.Value)
				{
					LocalNotification.SendNotification(3, _timeLeft, "Robot Fighting 2", Localizator.GetString("xmascooldown"), new Color32(0xff, 0x44, 0x44, 0xFF), true, true, true, "app_icon");
				}
				PlayerPrefsHelper.SetString(NEXT_PUSH_DELAY, _time.Add(new TimeSpan(0, 0, _p.Delay) + _timeLeft).ToString());
			}
		}
	}

	protected override void Awake()
    {
		Cooldown = BalanceJsonParser.Cases.Cooldown;
		SpeedUpTime = BalanceJsonParser.Cases.VideoCooldownReduse;
		DoneDiscription.text = Localizator.GetString("rf2_xmasvideo");
		base.Awake();
        AppTime.TimeRefresh += RefreshTimer;
        CaseWindow.SetActive(false);
        MainButton.SetActive(false);
		DonePlayTime.gameObject.SetActive(false);
		// The object stays inactive unless AppTime.connectDone is set, in which case it is shown
		// again below.
		this.gameObject.SetActive(false);
		DoneWindow.SetActive(false);
        CheckTime();
		if (AppTime.connectDone)
		{
			MainButton.SetActive(true);
			this.gameObject.SetActive(true);
		}
		else
		{
			MainButton.SetActive(false);
		}
    }

	private void RefreshTimer()
    {
        // Once the unlock time is reached, the handler clears the countdown, refreshes the buttons
        // and unsubscribes itself, so AnimationReward has to subscribe it again after each
        // opening.
        if (AppTime.serverTime >= NextRewardDate)
        {
            CaseTimer.text = string.Empty;
            CheckTime();
            AppTime.TimeRefresh -= RefreshTimer;
        }
        else
        {
            CaseTimer.text = NextRewardDate.Subtract(AppTime.serverTime).ToString();
        }
    }

    private void EnableDisableCases(bool status)
    {
        MainButton.GetComponent<Button>().interactable = status;
		GiftText.SetActive(status);
		// While the case is locked, the video button and its description follow whether a video is
		// loaded right now.
		if (status == false) { RewardReadyStatus(AlraTec.Ad.RewardedVideo.IsReady()); }
		else
		{
			RewardVideoButton.SetActive(!status);
			DiscriptionText.SetActive(!status);
		}        
	}

    private void CheckTime()
    {
        EnableDisableCases(caseIsReady());
    }

    private bool caseIsReady()
    {
		return AppTime.serverTime >= NextRewardDate;
    }

    protected override void OnDestroy()
    {
        AppTime.TimeRefresh -= RefreshTimer;
		AlraTec.Ad.RewardedVideo.Ready -= RewardIsReady;
		base.OnDestroy();
    }

    public void OpenCaseWindow()
    {
        if(caseIsReady())
        {
            CaseWindow.SetActive(true);
        }
		else
		{
			// A press on a locked case plays the video button's scale tween in reverse; the tween
			// component is fetched once and cached.
			if (rewardButtonScale == null)
			{
				rewardButtonScale = RewardVideoButton.GetComponent<TweenScale>();
			}						
			rewardButtonScale.PlayRewers();			
		}
    }

	private void RewardIsReady()
	{
		RewardReadyStatus(true);
		AlraTec.Ad.RewardedVideo.Ready -= RewardIsReady;
	}

	private void RewardReadyStatus(bool status)
	{
		RewardVideoButton.SetActive(status);
		DiscriptionText.SetActive(status);
		// If no video is loaded yet, RewardIsReady is subscribed to show the button once one
		// loads, and it unsubscribes itself after firing.
		if (AlraTec.Ad.RewardedVideo.IsReady() == false)
		{
			AlraTec.Ad.RewardedVideo.Ready += RewardIsReady;
		}
		else { AlraTec.Ad.RewardedVideo.Ready -= RewardIsReady; }
	}

    public void CloseCaseWindow()
    {
        CaseWindow.SetActive(false);
    }

    public void OpenCase(int caseNumber)
    {
		if (caseIsReady())
		{
			NextRewardDate = AppTime.serverTime.AddSeconds(Cooldown);		
			StartCoroutine(AnimationReward());			
		}
    }

	IEnumerator AnimationReward()
	{		
		// Removed first: the handler from Awake may still be on, and a second copy would outlive
		// OnDestroy and break the server clock's ticks.
		AppTime.TimeRefresh -= RefreshTimer;
		AppTime.TimeRefresh += RefreshTimer;
		CheckTime();

		int[] segments = new int[3];
		for (var i = 0; i < 3; i++)
		{
			// Running totals of the first three groups' chances; e.g. chances 60, 30 and 10 give
			// 60, 90 and 100.
			segments[i] = BalanceJsonParser.Cases.Groups.Select(_group => _group.Chance).Take(i + 1).Sum();
		}

		// rnd runs from 0 to 99, so with the totals above, 75 lands in group 1. If the chances sum
		// below 100, a roll at or past segments[2] leaves gold at 0. The integer Range excludes
		// Max, so gold runs from Min to Max - 1.
		var rnd = UnityEngine.Random.Range(0, 100);
		var drop = BalanceJsonParser.Cases.Groups;
		var gold = 0;
		if (rnd < segments[0])
		{
			gold = UnityEngine.Random.Range(drop[0].Min, drop[0].Max);
		}
		else if (rnd >= segments[0] && rnd < segments[1])
		{
			gold = UnityEngine.Random.Range(drop[1].Min, drop[1].Max);
		}
		else if (rnd >= segments[1] && rnd < segments[2])
		{
			gold = UnityEngine.Random.Range(drop[2].Min, drop[2].Max);
		}

		GlobalStats.Instance.GetGold(gold);			
		
		RewardFromCase.SetActive(false);
		// Stopping before Play restarts the timeline from its start on a repeat opening; the
		// description is made transparent at once so it can fade in later.
		DonePlayTime.Stop();
		DonePlayTime.gameObject.SetActive(true);
		DonePlayTime.Play();
		DoneButton.SetActive(false);
		DiscriptionDone.CrossFadeAlpha(0.0f, 0.0f, true);
		DoneWindow.SetActive(true);

		// Reveal order: the amount appears at 0.7 s, the description fades in over 0.3 s from 1.4
		// s, and the done button appears at 3.1 s.
		yield return new WaitForSeconds(0.7f);
		RewardFromCase.SetActive(true);
		RewardFromCase.gameObject.GetComponent<Text>().text = "+" + gold.ToString();

		yield return new WaitForSeconds(0.7f);
		DiscriptionDone.CrossFadeAlpha(1.0f, 0.3f, true);
		yield return new WaitForSeconds(1.7f);
		DoneButton.SetActive(true);
	}

	public void CloseLastWindow()
	{
		DonePlayTime.gameObject.SetActive(false);
		DoneWindow.SetActive(false);
	}

	public void ShowRewardVideo()
	{		
		MainRewardAdController.RewardType = RewardAD.enRewardType.new_year_speed_up;
		MainRewardAdController.ShowRewardAd();
	}

	public void SpeedUpDone()
	{
		// E.g. 300 s left with SpeedUpTime 120 leaves 180 s. If this makes the case ready, the
		// next RefreshTimer tick switches the buttons; otherwise the video button is set again
		// from ad readiness.
		NextRewardDate = NextRewardDate.AddSeconds(-SpeedUpTime);	

		if (!caseIsReady())
		{
			RewardReadyStatus(AlraTec.Ad.RewardedVideo.IsReady());
		}
	}
}
