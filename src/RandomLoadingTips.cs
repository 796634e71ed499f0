/*
 * Shows a random character sprite and a localized tip on a loading screen. When in-app purchases
 * are disabled, the tips are replaced by five fixed English strings, which are then passed to
 * Localizator as keys. Until the JoystickState preference exists, the first tip is always shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomLoadingTips : MonoBehaviour
{

	public Image CharacterImage;
	public Sprite[] AllCharacters;
	public Text TipText;
	public string[] AllTips;

	// Use this for initialization
	void Start ()
	{
		if (UnityIAPShop.Instance.disableInAppPurchase)
		{
			AllTips = new string[5];

			AllTips[0] = "This game requires Internet connection to work correctly.";
			AllTips[1] = "Defeat a player of a higher level than yours to get more experience.";
			AllTips[2] = "Every minibot has its weak point. Find it to defeat your enemy.";
			AllTips[3] = "Take advantage of the arenas: use everything on them that can help you win.";
			AllTips[4] = "Upgrade your minibot's armor and weapon to make it more efficient.";
		}

		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
		// AllCharacters and AllTips must be non-empty.
		CharacterImage.sprite = AllCharacters [Random.Range (0, AllCharacters.Length)];
		if (PlayerPrefs.HasKey ("JoystickState")) {
			TipText.text = Localizator.GetString (AllTips [Random.Range (0, AllTips.Length)]);
		} else
		{
			TipText.text = Localizator.GetString (AllTips [0]);
		}
	}

}
