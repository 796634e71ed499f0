/*
 * Settings toggle for the "NeedConnect" preference, which makes InitGooglePlayGames skip Play
 * Games sign-in when on. Amazon builds remove the toggle component, while other builds show the
 * stored value. DontAskMe saves the toggle state and reports the change through
 * Voronki.Settings_change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServicesConnect : MonoBehaviour
{
    public const string need_connect_prefs = "NeedConnect";

    public Toggle MainTogle;

    private void Start()
    {
        if (DeviceInfo.Amazon)
        {
            UnityEngine.Object.Destroy(MainTogle);
        }
        else
        {
            MainTogle.isOn = PlayerPrefsHelper.GetBool("NeedConnect");
        }
    }

    public void DontAskMe()
    {
        PlayerPrefsHelper.SetBool("NeedConnect", MainTogle.isOn);
        Voronki.Settings_change(MainTogle.isOn, "dont_connect_play_games");
    }
}
