/*
 * Every 0.3 seconds, adds each bot's damage value into a running total and shows that bot's share
 * on a slider and its raw value as text; CheckPlayerDps compares entry 0 against all the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class DPSmeter : MonoBehaviour
{
	public static DPSmeter Instance;
	public float[] BotsDps;
	public float AllDamage;
	public Slider[] Sliders;
	Text[] DpsText;
	bool Result;
	float[] test = new float[5];

	void Awake()
	{
		Instance = this;
		InvokeRepeating("SummDPS", 0,0.3f);
	}

	void Start () 
	{
		for(int i = 0; i<BotsDps.Length;i++)
		{
		
		DpsText = GetComponentsInChildren<Text>();
		}
		}
	
	void Update () 
	{
	
	}
	
	void SummDPS()
	{
		for (int i = 0; i < BotsDps.Length; i++) {
		
		// Only the change since the last tick is added, tracked in test; for example, 10 then 15
		// adds 5.
		AllDamage += BotsDps [i] - test [i];
		test [i] += BotsDps [i] - test [i];
		Sliders[i].value = BotsDps[i]/AllDamage;
		DpsText[i].text = "" + BotsDps[i];
		}
	}

	public void CheckPlayerDps()
	{
		 Result = true;
		// Result stays true only if entry 0 is strictly greater than every other entry; a tie
		// clears it.
		for (int i = 1; i < BotsDps.Length; i++) {
			if (BotsDps [0] > BotsDps [i]) {
				continue;
			}
			else
			Result = false; 
		}
		Invoke ("GiveAchiv", 0.1f);
	}
		
	void GiveAchiv()
	{
		
		if (!Result) {
			AchivEvents.Instance.EnableAchivEvent(4,10);
		}
	}
}
