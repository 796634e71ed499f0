/*
 * Runs the menu's start-up connection flow. Start shows the loading panel, hides the menu and,
 * after two seconds, checks reachability once per second. On the first reachable check it sets the
 * static GameMode to Online, stops polling, shows the menu and starts SendId. SendId either pings
 * the server with the saved id or registers a new one, and then reports the app version and
 * market. While unreachable, each check sets GameMode to Offline and shows the no-internet panel.
 * Polling goes on until a check succeeds or CloseDisconnectPanel stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginToServer : MonoBehaviour
{
    public GameObject LoadingPannel;
    public Text ConnectionText;

    public GameObject NoInternetPannel;
    public Text NoInternetText;
    public Canvas MenuCanvas;

    public Text UserId;

    public enum GameModes
    {
        Online,
        Offline
    };

    /// <summary>
    /// Static, so other scenes can read the mode chosen by the last connectivity check.
    /// </summary>
    public static GameModes GameMode;

    public static System.Action ConnectDone = delegate { };

    private WWWForm form;
    private string serverURL = "http://stats-server.example:8010/";

    // Use this for initialization
    void Start()
    {
        ConnectionText.text = Localizator.GetString("connecting");


        // The first check comes after 2 seconds and then repeats every second, until CancelInvoke
        // in CheckConnection or CloseDisconnectPanel.
        InvokeRepeating("CheckConnection", 2f, 1f);

        LoadingPannel.SetActive(true);
        NoInternetPannel.SetActive(false);
        MenuCanvas.enabled = false;

    }

    /// <summary>
    /// True only for a Wi-Fi/LAN or carrier-data route. NotReachable gives false. This reports a
    /// possible route, not a confirmed server reply.
    /// </summary>
    private bool isConnected()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    private void CheckConnection()
    {
        if (isConnected())
        {
            GameMode = GameModes.Online;
            // Polling stops here, so SendId is started only once per successful connection.
            CancelInvoke ("CheckConnection");
            StartCoroutine(SendId());
            MenuCanvas.gameObject.SetActive(true);
            MenuCanvas.enabled = true;
            NoInternetPannel.SetActive(false);
            LoadingPannel.SetActive(false);
            Voronki.Instance.PlayerIsPlayingOnline (true);
        }
        else
        {
            GameMode = GameModes.Offline;
            Voronki.Instance.PlayerIsPlayingOnline (false);
            Debug.Log("trying connect");
			// The panel is swapped only on the first failed tick. Later ticks just log, so the
			// panels are not toggled every second.
			if (!NoInternetPannel.activeSelf) {
				NoInternetPannel.SetActive (true);
				LoadingPannel.SetActive (false);
			}
        }
    }

    /// <summary>
    /// Lets the player go on offline. GameMode keeps the value set by the last check, which is
    /// Offline when the no-internet panel was shown.
    /// </summary>
    public void CloseDisconnectPanel()
    {
        CancelInvoke("CheckConnection");
        MenuCanvas.enabled = true;
        MenuCanvas.gameObject.SetActive(true);
        NoInternetPannel.SetActive(false);
        LoadingPannel.SetActive(false);
    }

    /// <summary>
    /// Runs in three steps with short waits. First it pings the userID endpoint if LoginId is
    /// saved, or registers a new user through newUser with the device id. Then it sends the version
    /// and market to the userID endpoint.
    /// </summary>
    IEnumerator SendId()
    {
        yield return new WaitForSeconds(0.3f);
        // The URL is built before the key check but is used only in the branch where LoginId
        // exists.
        string url = serverURL + "userID/?userID=" + PlayerPrefsHelper.GetString("LoginId", "") + "&appName=RobotFightingMinibot";
        if (PlayerPrefsHelper.HasKey("LoginId"))
        {
            form = new WWWForm();
            form.AddField("userID", "");
            WWW w = new WWW(url, form);
            yield return w;
            if (w.isDone)
            {
                w.Dispose();
            }
            else
            {
                Debug.Log("no inet");
            }
        }
        else
        {

            // The device's unique identifier is used as the id in the registration request. The
            // server's reply text then becomes the LoginId.
            string id = SystemInfo.deviceUniqueIdentifier;
            form = new WWWForm();
            form.AddField("userID", id);
            string url2 = serverURL + "newUser/?userID=" + id + "&appName=RobotFightingMinibot";

            WWW w = new WWW(url2, form);
            yield return w;
            if (string.IsNullOrEmpty(w.error))
            {
                // Only a successful reply is stored as LoginId; it decides which branch runs on
                // later launches, so a failed request leaves the user to be registered next time.
                PlayerPrefsHelper.SetString("LoginId", w.text);
                UserId.text = w.text;
                w.Dispose();
            }
            else
            {
                Debug.Log("no inet");
            }
        }

        yield return new WaitForSeconds(0.5f);

        string market = "ios";

        // If registration failed, LoginId is still missing and the empty default is sent as userID
        // here.
        string url1 = serverURL + "userID/?userID=" + PlayerPrefsHelper.GetString("LoginId", "") + "&appName=RobotFightingMinibot&version=1.0.1&market="+market;

        form = new WWWForm();
        form.AddField("userID", "");
        WWW MarketW = new WWW(url1, form);
        yield return MarketW;
        if (MarketW.isDone)
        {
            Debug.Log(MarketW.text);
            MarketW.Dispose();
        }
        else
        {
            Debug.Log("no inet");
        }

    }

    private void NewUserCreate()
    {

    }
}
