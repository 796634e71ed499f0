using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SocialPlatforms;
using ProfileServises;

public class SocialManager : MonoBehaviour
{
    #region Публичные поля
    public static event Action ProfileServisecConnected = delegate { };

    public static string UserID { get; private set; }

    public static string UserName
    {
        get
        {
            return m_initializator == null ? string.Empty : m_initializator.PlayerName ?? string.Empty;
        }
    }

    public static bool Online
    {
        get
        {
            return true;
        }
    }

    public static bool SocialInited = false;
    #endregion

    #region Сериализуемые поля
    [SerializeField]
    GameObject LoadingPanel;
    [SerializeField]
    GameObject NoInternetPanel;
    [SerializeField]
    GameObject ConnectionPanel;
    #endregion

    #region Приватные поля
    static ISocialInitializator m_initializator;
    static bool Inited = false;
    int loginTimeout = 2;
    #endregion

    #region Монобех методы
    private void Awake()
    {
#if UNITY_ANDROID
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
#endif
    }

    IEnumerator DelayConnect()
    {
        yield return new WaitForSeconds(10f);
        AlraTec.Policy.OnReadyEvent();
        AlraTec.Policy.OnAcceptedEvent();
        yield return new WaitForSeconds(10f);
        base.StartCoroutine(StartConnect());
    }

    void Start()
    {
        AlraTec.Policy.Accepted += PolicyAcceptHandler;
        AlraTec.Policy.Error += PolicyErrorHandler;
        if (AlraTec.Policy.IsReady())
        {
            PolicyReadyHandler();
        }
        else
        {
            NoInternetPanel.SetActive(false);
            ConnectionPanel.SetActive(true);
            AlraTec.Policy.Ready += PolicyReadyHandler;
        }
        StartCoroutine(DelayConnect());
    }

    void OnDestroy()
    {
        Debug.Log("pp_policy destroy_1");
        AlraTec.Policy.Ready -= PolicyReadyHandler;
        AlraTec.Policy.Accepted -= PolicyAcceptHandler;
        AlraTec.Policy.Error -= PolicyErrorHandler;
    }
    #endregion

    #region Обработка событий политики конфиденциальности
    private void PolicyErrorHandler(string type = "")
    {
        if (AlraTec.Policy.IsReady())
        {
            PolicyReadyHandler();
        }
    }

    private void PolicyReadyHandler()
    {
        AlraTec.Policy.ShowPolicyContent();
    }

    private void PolicyAcceptHandler(string type = "")
    {
        StartCoroutine(StartConnect());
    }

    IEnumerator StartConnect()
    {
        if (Online)
        {
            if (!Inited)
            {
                NoInternetPanel.SetActive(false);
                ConnectionPanel.SetActive(true);
                if (Settings.PlayServisesConnection.Value)
                    Connect();
                else
                {
                    loginTimeout *= 2;
                    yield return ProfileServicesClient.Login(string.Empty, done =>
                    {
                        if (done)
                            OnConnectDone();
                        else
                            StartCoroutine(StartConnect());
                    }, loginTimeout);
                }
            }
            else OnConnectDone();
        }
        else
        {
            yield return ShowNoInternet();
            yield return StartConnect();
        }
    }
    #endregion

    #region Коннект
    public void Connect()
    {
        m_initializator = new InitGoogle();
        m_initializator.Connect((success, userId) =>
        {
            UserID = userId;
            SocialInited = success;
            ConnectToProfileServises();
        });
    }

    void ConnectToProfileServises()
    {
        loginTimeout *= 2;
        StartCoroutine(ProfileServicesClient.Login(UserID, done =>
        {
            if (done)
            {
                if (!DeviceInfo.Amazon && done && !string.IsNullOrEmpty(m_initializator.PlayerName))
                    GlobalStats.Instance.PlayerName = m_initializator.PlayerName;
                OnConnectDone();
            }
            else
                ConnectToProfileServises();
        }, loginTimeout));
    }

    void OnConnectDone()
    {
        if (AppTime.connectDone)
        {
            Inited = true;
            LoadingPanel.SetActive(true);
            ConnectionPanel.SetActive(false);
            NoInternetPanel.SetActive(false);
            try
            {
                InitPushNotifications();
            }
            catch (Exception) { }
            ProfileServisecConnected();
            CustomLevelLoader.LoadLevel("menu");
            AppTime.TimeConnected -= OnConnectDone;
        }
        else
        {
            AppTime.TimeConnected += OnConnectDone;
        }
    }

    void InitPushNotifications()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationOpened(HandleNotificationOpened)
            .EndInit();
        OneSignal.SendTag("user_id", ProfileServicesClient.MyId);
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }
    #endregion

    #region Обработчик пуш-уведомлений
    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
    #endregion

    #region Отказ от продолжения
    IEnumerator ShowNoInternet()
    {
        yield return new WaitForSeconds(5f);
        ConnectionPanel.SetActive(false);
        NoInternetPanel.SetActive(true);
    }
    #endregion
}
