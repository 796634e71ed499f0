/*
 * Debug menu. LoadGame stores the chosen mode statically and loads game2, game3 or game4 at
 * random, since the int Range max is exclusive. Non-numeric input leaves the AutoTestSettings
 * values unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugController : MonoBehaviour
{
	public InputField BattleInputField;

	public InputField SecondsInputField;

	public static int selected_debug_mod;

	public void LoadGame(int botNumber)
	{
		selected_debug_mod = botNumber;
		CustomLevelLoader.LoadLevel("game" + Random.Range(2, 5));
	}

	public void AutoTest()
	{
		CustomLevelLoader.LoadLevel("battleAutoTest");
	}

	public void SetBattles()
	{
		int result;
		if (int.TryParse(BattleInputField.text, out result))
		{
			AutoTestSettings.TotalBattles = result;
		}
	}

	public void SetTime()
	{
		int result;
		if (int.TryParse(SecondsInputField.text, out result))
		{
			AutoTestSettings.TotalSeconds = result;
		}
	}
}
