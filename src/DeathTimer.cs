/*
 * Counts a match down once a second on a text label, using the TimeToDeath config value. In the
 * last seconds it pulses the label and plays a siren, and on the final second it spawns BotJudge
 * at SpawnPoint. In tutorial mode the component and its timer display are switched off.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class DeathTimer : MonoBehaviour
{

	public GameObject BotJudge;
	
	public Vector3 SpawnPoint;
    public GameObject MainTimer;
	
	public int TimeToDeath = 15;
    
	public Text TextTimer;
	
	private UTweenColor TextColorTween;
	private TweenScale TextScaleTween;

	void Awake()
	{
		enabled = !PlayerPrefsHelper.GetBool("GameTutorial");
		
		MainTimer.SetActive(!PlayerPrefsHelper.GetBool("GameTutorial"));
	}
	
	
	void Start ()
	{
		// Start runs after OnEnable has begun the coroutine but before its first one-second wait
		// ends, so the loop counts from the config value.
		TimeToDeath = GCCconfigsHandler.GetParamConfigToInt("TimeToDeath");

		TextColorTween = TextTimer.GetComponent<UTweenColor>();
		TextScaleTween = TextTimer.GetComponent<TweenScale>();
		
		RefreshTimer();
		
		TextColorTween.enabled = false;
	}

	void OnEnable ()
	{
		StartCoroutine (Timer ());
	}

	IEnumerator Timer ()
	{
		while (TimeToDeath > 0)
		{
		    yield return new WaitForSeconds (1);
			
			// With 15 seconds left the label reads 00:15. Values 6 down to 2 pulse the label and
			// play the siren, and at 1 the judge spawns before the count reaches 00:00 and the
			// loop ends.
			if (TimeToDeath == 1)
			{
				Instantiate(BotJudge, SpawnPoint, Quaternion.identity);
				MySoundPlayer.Instance.Play("How");

			}
			else if (TimeToDeath > 0 && TimeToDeath < 7)
			{
				TextColorTween.enabled = true;
				TextColorTween.PlayAll();
			
				TextScaleTween.enabled = true;
				TextScaleTween.Play();
				MySoundPlayer.Instance.Play("siren", 6f);
			}
			
			TimeToDeath--;
			
			RefreshTimer();
		}
	}

	private void RefreshTimer ()
	{
		string minutes = Mathf.Floor((TimeToDeath) / 60f).ToString("00");
		string seconds = Mathf.Floor((TimeToDeath) % 60f).ToString("00");
		
		TextTimer.text = minutes + ":" + seconds;
	}


	


}
