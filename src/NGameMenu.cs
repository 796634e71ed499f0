/*
 * Holds one game-state machine (Normal, Pause, Win, Loss, Loading) and drives Time.timeScale from
 * it through the private state setter. Outside signals schedule ForcePause 0.1 s later: app pause,
 * the SDK pause event, banner clicks, interstitial impressions, and a pause requested by the level
 * loader. ForcePause toggles Normal to Pause through OnEscapeClick. The force_pause flag, cleared
 * by UpdateForcePause after force_pause_time, blocks repeats and limits when ForceResume may undo
 * the pause. Subscribe runs in Awake and Unsubscribe in OnDestroy; both read the same flags, so
 * those flags must not change in between.
 */
using UnityEngine;

public class NGameMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies remove their own component.
    /// </summary>
    public static NGameMenu Instance;

    public bool ShowPauseButtonInEditor = true;
    public bool UseKeyboardEvents = true;
    [Header("Basic")]
    public bool CustomUI;
    public bool AutoResume = false;

    [Header("Parameters")]
    public float winTimeScale = 0.5f;
    public float lossTimeScale = 0.5f;

    [Header("Pause Events")]
    public bool EventAppPause = true;
    public bool UnityAppPause = true;
    public bool EditorPause = true;
    public bool BannerClickPause = true;
    public bool FullscreenShowPause = true;

    public enum NGameMenuState
    {
        Normal,
        Pause,
        Win,
        Loss,
        Loading
    }

    private NGameMenuState st;

    /// <summary>
    /// Every transition goes through this setter, so each state's time-scale side effect is applied
    /// in one place.
    /// </summary>
    private NGameMenuState state
    {
        get
        {
            return st;
        }
        set
        {
            NGameMenuState prev = st;
            st = value;

            switch (st)
            {
                case NGameMenuState.Normal:
                    // Cancels any ForcePause still queued, so a pending forced pause can't
                    // re-pause right after a resume.
                    if (prev == NGameMenuState.Pause)
                    {
                        CancelInvoke("ForcePause");
                    }
                    // Restores the scale saved on entering Pause. The field starts at 1, so
                    // Start's switch to Normal sets scale 1.
                    Time.timeScale = cachedTimeScale;
                    break;
                case NGameMenuState.Pause:
                    // Entering Pause only saves the scale; the setter leaves Time.timeScale as it
                    // is. From Win at 0.5, for example, 0.5 is saved and resuming restores 0.5.
                    cachedTimeScale = Time.timeScale;
                    break;
                case NGameMenuState.Win:
                    Time.timeScale = winTimeScale;
                    break;
                case NGameMenuState.Loss:
                    Time.timeScale = lossTimeScale;
                    break;
                case NGameMenuState.Loading:
                    Time.timeScale = 0f;
                    break;
            }
        }
    }

    public NGameMenuState State
    {
        get
        {
            return state;
        }
    }

    private float cachedTimeScale = 1;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Subscribe();
            CheckBannerFromLoading();
        }
        else
        {
            // Removes only this component. Its OnDestroy still runs Unsubscribe, and in C#
            // removing a handler that was never added has no effect.
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    private void OnApplicationPause(bool status)
    {
        if (status)
        {
            // && binds tighter than ||, so this reads UnityAppPause || (isEditor && EditorPause).
            if (UnityAppPause || Application.isEditor && EditorPause)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    ForcePause();
                }
            }
        }
    }

    private void Subscribe()
    {
        if (EventAppPause)
        {
            AlraTec.AlraTec.PauseEvent += HandlePauseEvent;
        }
        if (AutoResume)
        {
            AlraTec.AlraTec.ResumeEvent += HandleResumeEvent;
        }
        if (BannerClickPause)
        {
            AlraTec.Ad.Banner.Click += HandleBannerClick;
        }
        if (FullscreenShowPause)
        {
            AlraTec.Ad.Interstitial.Impression += HandleInterstitialImpression;
        }
    }

    private void Unsubscribe()
    {
        if (EventAppPause)
        {
            AlraTec.AlraTec.PauseEvent -= HandlePauseEvent;
        }
        if (AutoResume)
        {
            AlraTec.AlraTec.ResumeEvent -= HandleResumeEvent;
        }
        if (BannerClickPause)
        {
            AlraTec.Ad.Banner.Click -= HandleBannerClick;
        }
        if (FullscreenShowPause)
        {
            AlraTec.Ad.Interstitial.Impression -= HandleInterstitialImpression;
        }
    }

    private void HandlePauseEvent()
    {
        if (!force_pause)
        {
            // Several events inside the 0.1 s delay each queue a call, but ForcePause's
            // force_pause check lets only the first one act.
            Invoke("ForcePause", 0.1f);
        }
    }

    private void HandleResumeEvent()
    {
        if (force_pause)
        {
            ForceResume();
        }
    }

    private void CheckBannerFromLoading()
    {
        app_pause = CustomLevelLoader.AppPause;
        if (CustomLevelLoader.NeedPause)
        {
            HandleBannerFromLoading();
        }
    }

    private void HandleBannerFromLoading()
    {
        // Clears the loader's request first, so a later instance of this menu doesn't pause again
        // for the same request.
        CustomLevelLoader.NeedPause = false;

        if (!force_pause)
        {
            Invoke("ForcePause", 0.1f);
        }
    }

    private void HandleBannerClick()
    {
        if (!force_pause)
        {
            Invoke("ForcePause", 0.1f);
        }
    }

    private void HandleInterstitialImpression()
    {
        if (!force_pause)
        {
            Invoke("ForcePause", 0.1f);
        }
    }

    private bool force_pause = false;
    private float force_pause_timer = 0;
    /// <summary>
    /// Length of the forced-pause window in seconds. During it, further forced pauses are blocked
    /// and ForceResume can still undo the pause.
    /// </summary>
    private float force_pause_time = 1.5f;
    private bool app_pause = false;

    private void ForcePause()
    {
        if (state == NGameMenuState.Normal && !force_pause)
        {
            force_pause = true;
            force_pause_timer = 0;
            OnEscapeClick();
        }
    }

    private void ForceResume()
    {
        // After the window has run out, force_pause is false, so a resume event no longer
        // unpauses.
        if (state == NGameMenuState.Pause && force_pause)
        {
            app_pause = false;
            force_pause = false;
            force_pause_timer = 0;
            OnEscapeClick();
        }
    }

    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        state = NGameMenuState.Normal;
    }

    private void Update()
    {
        UpdateForcePause();
        CheckMusic();
    }

    private void UpdateForcePause()
    {
        if (force_pause)
        {
            if (force_pause_timer < force_pause_time)
            {
                // Time.deltaTime is scaled by Time.timeScale, so at scale 0 this window doesn't
                // advance.
                force_pause_timer += Time.deltaTime;
            }
            else
            {
                app_pause = false;
                force_pause = false;
            }
        }
    }

    private void CheckMusic()
    {
    }

    /// <summary>
    /// Escape toggles Normal and Pause, and sends Win or Loss back to the menu. Loading ignores it.
    /// </summary>
    private void OnEscapeClick()
    {
        if (state == NGameMenuState.Normal)
        {
            state = NGameMenuState.Pause;
        }
        else
        if (state == NGameMenuState.Pause)
        {
            state = NGameMenuState.Normal;
        }
        else
        if (state == NGameMenuState.Loss || state == NGameMenuState.Win)
        {
            OnMenuButton_Click();
        }
    }

    public void OnPauseButton_Click()
    {
        if(state != NGameMenuState.Pause)
        {
            if (LoginToServer.GameMode == LoginToServer.GameModes.Offline)
            {
                state = NGameMenuState.Pause;
            }
            else
            {
                // Order matters: the setter saves the current scale before it is zeroed, so a
                // later resume restores it.
                state = NGameMenuState.Pause;
                
                Time.timeScale = 0f;
            }
        }
    }

    public void OnMenuButton_Click()
    {
        // Loading sets scale 0 before the menu scene loads and the interstitial is shown.
        state = NGameMenuState.Loading;
        CustomLevelLoader.LoadLevel("menu");
        AlraTec.Ad.Interstitial.ShowInterstitial();
    }

    public void OnRestartButton_Click()
    {
        if (CustomCode.CustomResourcesManager.Instance != null)
        {
            CustomCode.CustomResourcesManager.Instance.OnApplicationInactive();
        }

        state = NGameMenuState.Loading;
        CustomLevelLoader.LoadLevel(Application.loadedLevelName);
    }

    public void OnPlayBackButton_Click()
    {
        if (state != NGameMenuState.Normal)
        {
            // Leaving Win or Loss restores the scale last saved at a Pause, or 1 if none was
            // saved.
            state = NGameMenuState.Normal;
        }
    }

    public void OnWon()
    {
        state = NGameMenuState.Win;
    }

    public void OnLost()
    {
        state = NGameMenuState.Loss;
    }
}
