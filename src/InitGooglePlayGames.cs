/*
 * Signs the player in to Google Play Games after the time server connection completes. Awake
 * subscribes DelayForConnect to LoginToServer.ConnectDone, and that handler starts TryConnect.
 * TryConnect waits a frame and then activates the platform and authenticates, unless Instance is
 * already set or the "NeedConnect" preference is true. The sign-in callback records the result in
 * Inited, keeps this object across scene loads as Instance and raises Authenticate. On failure it
 * also queues the GooglePlayDontAsk window. LoadUser then copies the player name into GlobalStats.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class InitGooglePlayGames : MonoBehaviour
{
    public static bool Inited;

    public static InitGooglePlayGames Instance;

    private Texture2D PlayerAvatarTexture;

    public GameObject GooglePlayDontAsk;

    public static event Action Authenticate = delegate
    {
    };

    private void Awake()
    {
        LoginToServer.ConnectDone += DelayForConnect;
    }

    private void OnDestroy()
    {
        LoginToServer.ConnectDone -= DelayForConnect;
    }

    private void DelayForConnect()
    {
        StartCoroutine(TryConnect());
    }

    private IEnumerator TryConnect()
    {
        // A missing preference is stored as false, so a first launch attempts sign-in.
        if (!PlayerPrefsHelper.HasKey("NeedConnect"))
        {
            PlayerPrefsHelper.SetBool("NeedConnect", value: false);
        }
        if (!DeviceInfo.Amazon && GooglePlayDontAsk != null)
        {
            SideMenuController.Instance.GetNextWindow();
        }
        yield return new WaitForEndOfFrame();
        if (Instance == null && !PlayerPrefsHelper.GetBool("NeedConnect"))
        {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(delegate(bool success)
            {
                Inited = success;
                // Set on failure too, so a later TryConnect destroys its component instead of
                // authenticating again.
                Instance = this;
                UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
                Authenticate();
                if (!success)
                {
                    SideMenuController.Instance.SetNextWindow(GooglePlayDontAsk);
                }
            });
        }
        else
        {
            // Removes only this component, and the GameObject stays.
            UnityEngine.Object.Destroy(this);
        }
    }

    public void LoadUser()
    {
        // Google Play store builds read the Play Games display name, and every other store uses
        // the generic Social user name.
        if (UnityEngine.Purchasing.StandardPurchasingModule.Instance().appStore == AppStore.GooglePlay)
        {
            GlobalStats.Instance.SetPlayerName(PlayGamesPlatform.Instance.GetUserDisplayName());
        }
        else
        {
            GlobalStats.Instance.SetPlayerName(Social.localUser.userName);
        }
    }
}
