/*
 * Picks which of AllCharacters is the player at Awake: index 0 during the tutorial, TrialBotId in
 * a trial battle, otherwise the saved selectedBot. It activates only that character, deactivates
 * the rest and points the follow camera at it; Player then returns that character.
 */
using UnityEngine;

public class PlayerCharacterSwitcher : MonoBehaviour
{
    public static PlayerCharacterSwitcher Instance;

    public int SelectedCharacter;

    public GameObject[] AllCharacters;

    public AutoCam CameraFollower;

    /// <summary>The robot offered for a test drive, and whether the coming battle is that test drive.</summary>
    public static int TrialBotId;
    public static bool TrialBattle;

    public GameObject Player
    {
        get { return AllCharacters[SelectedCharacter]; }
    }

	void Awake ()
	{
		Instance = this;

        if (PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            SelectedCharacter = 0;
        }
        else if (TrialBattle)
            SelectedCharacter = TrialBotId;
        else
        SelectedCharacter = PlayerPrefsHelper.GetInt("selectedBot", 0);

        // An index outside AllCharacters leaves every character inactive and the camera with no
        // target set.
        for (int i = 0; i < AllCharacters.Length; i++)
        {
            if (i == SelectedCharacter)
            {
                AllCharacters[i].SetActive(true); 
                CameraFollower.SetTarget(AllCharacters[i].transform);
            }
            else  
                AllCharacters[i].SetActive(false); 
        }
    }
}
