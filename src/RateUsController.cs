/*
 * Shows a star-rating prompt once the player's level reaches two plus the number of times they
 * chose to be asked later, unless they already rated or declined. Choosing a star highlights it
 * and the stars before it, logs an analytics event, and after 0.7 seconds swaps to a thank-you
 * panel. With three or more stars, that panel's OK button opens the store page. Closing the window
 * stores a flag so the prompt does not show again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateUsController : MonoBehaviour
{

	public GameObject RateUsPanel;
	public GameObject StarsPanel;
	public GameObject LastButtonPanel;
	private UTweenAlpha RateUsPanelAlpha;

	public GameObject[] SelectedStarts;
	private TweenScale[] StarsTweenScale;
	private Image[] StarsImage;

	public Color32 SelectedColor;
	public Color32 InnactiveColor;
	string marketUrl;

	int curStars;

	public Text DiscriptionText;
	private string discription;

	private string need_SHOW_RATEUS = "need_show_rate_us";
	private string plusLevel = "next_level_for_show_rate_us";
	// Use this for initialization
	void Start () {
		marketUrl = "https://play.google.com/store/apps/details?id=com.example.game";
		
		// The flag is seeded only when the key is missing, so a false value stored by closing the
		// window stays.
		if (!PlayerPrefsHelper.HasKey(need_SHOW_RATEUS))
		{
			PlayerPrefsHelper.SetBool(need_SHOW_RATEUS, true);
		}
		// After one RememberMeLater the stored offset is 1, so the prompt waits for level 3.
		if (GlobalStats.Instance.Level >= 2 + PlayerPrefsHelper.GetInt(plusLevel, 0) && PlayerPrefsHelper.GetBool(need_SHOW_RATEUS))
		{
			ShowRateUsWindow();
		}
		else
		{
			RateUsPanel.SetActive(false);
		}
	}

	// Для настроек с "спросить чуть чуть позже"
	public void RememberMeLater()
	{
		PlayerPrefsHelper.SetInt(plusLevel, PlayerPrefsHelper.GetInt(plusLevel, 0) + 1);
		RateUsPanel.SetActive(false);
	}

	// Для настроек с "больше не спрашивать"
	public void DontAskMe()
	{
		var analytiDictionary = new Dictionary<string, string>
			{
				{"emptyData", "emptyDate"}
			};
			AnalytiAll.EventManager.Custom("Rate: dont astk me later", analytiDictionary);
		CloseRateUsWindow();
	}

	public void ShowRateUsWindow()
	{
		if (RateUsPanelAlpha == null)
		{
			RateUsPanelAlpha = RateUsPanel.GetComponent<UTweenAlpha>();
		}

		// Star components are cached here because the hover handler indexes these arrays, so the
		// window must be shown before any star is used.
		StarsTweenScale = new TweenScale[SelectedStarts.Length];
		StarsImage = new Image[SelectedStarts.Length];
		for (int i = 0; i < SelectedStarts.Length; i++)
		{
			StarsTweenScale[i] = SelectedStarts[i].GetComponent<TweenScale>();
			StarsImage[i] = SelectedStarts[i].GetComponent<Image>();
		}

		StarsPanel.SetActive(true);
		LastButtonPanel.SetActive(false);

		RateUsPanel.SetActive(true);
		RateUsPanelAlpha.Play();
	}

	public void CloseRateUsWindow()
	{
		RateUsPanel.SetActive(false);
		PlayerPrefsHelper.SetBool(need_SHOW_RATEUS, false);
	}

	public void OnStarMouseOver(int starNumber)
	{

		for (int i = 0; i < SelectedStarts.Length; i++)
		{
			// starNumber is zero-based: passing 2 lights the first three stars and records a
			// rating of 3.
			if (i <= starNumber)
			{
				StarsImage[i].color = SelectedColor;
				StarsTweenScale[i].enabled = true;
				StarsTweenScale[i].Play();
			}
			else
			{
				StarsImage[i].color = InnactiveColor;
				StarsTweenScale[i].enabled = false;
				StarsTweenScale[i].ResetToBeginning();
			}
		}
		
		StartCoroutine(NextWindow(starNumber));
	}

	IEnumerator NextWindow(int stars)
	{
		curStars = stars + 1;
		var analytiDictionary = new Dictionary<string, string>
			{
				{"emptyData", "emptyDate"}
			};
			AnalytiAll.EventManager.Custom("Rate: " + curStars, analytiDictionary);
		yield return new WaitForSeconds(0.7f);

		// Ratings of 3 or more get the longer text that mentions the store page, and LastOkButton
		// uses the same threshold.
		if (curStars >= 3)
		{
			discription = "Спасибо за оценку. оставьте комментарий. вы будете перенаправлены на страницу маркета.";
		} else
		{
			discription = "спасибо за оценку.";
		}

		DiscriptionText.text = discription;
		StarsPanel.SetActive(false);
		LastButtonPanel.SetActive(true);
	}

	public void LastOkButton()
	{
		if (curStars >= 3)
		{
			Application.OpenURL(marketUrl);
		}

		CloseRateUsWindow();
	}
}
