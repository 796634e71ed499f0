/*
 * Fills the connection and no-internet messages with localized strings on Start. It initialises
 * Localizator first if that has not happened yet, so the four lookups never run against an
 * uninitialised localizer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionTextTranslate : MonoBehaviour {
    public Text ConnectionTitle;
    public Text ConnectionDiscription;
    public Text NoFiWiText;
    public Text NoFiWiDiscriptionText;

    private void Start()
    {
        if (!Localizator.isInited)
        {
            Localizator.Init();
        }
        ConnectionTitle.text = Localizator.GetString("Connect to the server");
        ConnectionDiscription.text = Localizator.GetString("rf2_inet");
        NoFiWiText.text = Localizator.GetString("no internet connection");
        NoFiWiDiscriptionText.text = Localizator.GetString("Application requires internet connection to work correctly");
    }
}
