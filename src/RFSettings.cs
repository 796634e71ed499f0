/*
 * Backs a settings screen. Static properties hold the sound, music, push-notification and
 * graphics-quality choices. Each property loads from PlayerPrefsHelper on first read, falls back
 * to a default when no key exists, and on assignment writes the value back (sound, music and
 * quality also raise a static event). The MonoBehaviour mirrors these values in On/Off image pairs
 * and text labels. Button handlers flip toggles, cycle quality and control scheme with
 * wrap-around, apply Unity QualitySettings, and report changes through Voronki.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


/// <summary>
/// Wrapper around global settings
/// Possible settings list may grow
/// </summary>
public class RFSettings : MonoBehaviour 
{
    #region Inner

    /// <summary>
    /// Declared order gives High the value 0 and Low the value 2. That integer is what gets saved
    /// to prefs and what indexes GraphicNames, and OnGraphicButtonClick keeps it within 0..2.
    /// </summary>
    public enum enQualityLevels
    {
        High,
        Med,
        Low
    }

    /// <summary>
    /// An image pair shown as a toggle. The click handlers read On.enabled as the current state.
    /// The struct is copied into SwitchValue, but its Image references still point at the same
    /// components.
    /// </summary>
    [Serializable]
    public struct Switcher
    {
        public Image On;
        public Image Off;
    }

    #endregion


    #region Static fields

    /// <summary>
    /// Null means not yet loaded. Each getter fills its field from prefs on first read, and later
    /// reads use the cached value.
    /// </summary>
    private static enQualityLevels? m_Quality = null;
    private static bool? m_IsPshNotifEnabled = null;
    private static bool? m_IsSoundEnabled = null;
    private static bool? m_IsMusicEnabled = null;

    #endregion


    #region SerializeField fields

    /// <summary>
    /// Indexed by the integer value of GlobalStats.AllControls. In debug mode up to four entries
    /// are read and shown raw; otherwise entries are lowercased and used as localization keys.
    /// </summary>
    public string[] ControlNames;

    /// <summary>
    /// Localization keys indexed by enQualityLevels, so three entries are needed.
    /// </summary>
    public string[] GraphicNames;

    public Switcher m_SoundSwitcher;

    public Switcher m_MusicSwitcher;

    public Switcher m_NotifySwitcher;

    public Switcher m_ServisesSwitcher;

    public Text m_ControlsSwitcher;
    public Text m_GraphicsSwitcher;

    public GameObject ServisesSettings;
    public Sprite GplayImage;
    public Sprite IosServisesImage;
    public Image MainServisesImage;

    #endregion


    #region Static properties
    
    private const string IS_SOUND_ENABLED_PREFS_KEY = "IS_SOUND_ENABLED_PREFS_KEY";
    private const string IS_MUSIC_ENABLED_PREFS_KEY = "IS_MUSIC_ENABLED_PREFS_KEY";
    private const string IS_PUSH_NOTIF_ENABLED_PREFS_KEY = "IS_PUSH_NOTIF_ENABLED_PREFS_KEY";
    private const string QUALITY_LEVEL_PREFS_KEY = "QUALITY_LEVEL_PREFS_KEY";
    
    /// <summary>
    /// Each event starts with an empty handler, so the setters can invoke it without a null check.
    /// </summary>
    public static event Action<bool> soundSwitched = (a =>
    {
    });

    public static event Action<bool> musicSwitched = (a =>
    {
    });

    public static event Action<enQualityLevels> qualitySwitched = delegate(enQualityLevels level) {};

    public static enQualityLevels Quality
    {
        get 
        {
            // With no saved key, the quality defaults to High.
            if (null == m_Quality)
            {
                if (PlayerPrefsHelper.HasKey(QUALITY_LEVEL_PREFS_KEY))
                {
                    m_Quality = (enQualityLevels)PlayerPrefsHelper.GetInt(QUALITY_LEVEL_PREFS_KEY, 0);
                }
                else
                {
                    m_Quality = enQualityLevels.High;
                }
            }

            return m_Quality.Value;
        }
        set 
        {
            m_Quality = value;
            PlayerPrefsHelper.SetInt(QUALITY_LEVEL_PREFS_KEY, (int)value);
            // Fires on every assignment, even when the value has not changed.
            qualitySwitched(value);
        }
    }

    public static bool IsPushNotifEnabled
    {
        get
        {
            if (null == m_IsPshNotifEnabled)
            {
                if (PlayerPrefsHelper.HasKey(IS_PUSH_NOTIF_ENABLED_PREFS_KEY))
                {
                    m_IsPshNotifEnabled = PlayerPrefsHelper.GetBool(IS_PUSH_NOTIF_ENABLED_PREFS_KEY);
                }
                else
                {
                    // With no saved key, notifications default to on, the same as sound and music.
                    m_IsPshNotifEnabled = true;
                }
            }

            return m_IsPshNotifEnabled.Value;
        }
        set
        {
            m_IsPshNotifEnabled = value;
            PlayerPrefsHelper.SetBool(IS_PUSH_NOTIF_ENABLED_PREFS_KEY, value);
            // The reminders read the same key through Settings.
            Settings.Notifications.Value = value;
        }
    }

    public static bool IsSoundEnabled
    {
        get 
        {
            if (null == m_IsSoundEnabled)
            {
                if (PlayerPrefsHelper.HasKey(IS_SOUND_ENABLED_PREFS_KEY))
                {
                    m_IsSoundEnabled = PlayerPrefsHelper.GetBool(IS_SOUND_ENABLED_PREFS_KEY);
                }
                else
                {
                    m_IsSoundEnabled = true;
                }
            }

            return m_IsSoundEnabled.Value; 
        }
        set 
        {
            m_IsSoundEnabled = value;
            PlayerPrefsHelper.SetBool(IS_SOUND_ENABLED_PREFS_KEY, value);
            soundSwitched(value);
        }
    }

    public static bool IsMusicEnabled
    {
        get 
        {
            if (null == m_IsMusicEnabled)
            {
                if (PlayerPrefsHelper.HasKey(IS_MUSIC_ENABLED_PREFS_KEY))
                {
                    m_IsMusicEnabled = PlayerPrefsHelper.GetBool(IS_MUSIC_ENABLED_PREFS_KEY);
                }
                else
                {
                    m_IsMusicEnabled = true;
                }
            }

            return m_IsMusicEnabled.Value; 
        }
        set 
        {
            m_IsMusicEnabled = value;
            PlayerPrefsHelper.SetBool(IS_MUSIC_ENABLED_PREFS_KEY, value);
            musicSwitched(value);
        }
    }

    #endregion

    #region Unity lifecycle

    void Awake() 
    {
        // Each switch is first set to the opposite of the stored value, then its click handler
        // inverts it back. This leaves the UI matching the setting, but it also re-saves the
        // value, fires the event and sends a Voronki report on every Awake. Example: sound stored
        // true gives On disabled, so the click reads false, shows On and assigns true.
        SwitchValue(m_SoundSwitcher, !IsSoundEnabled);
        OnSoundButtonClick();

        SwitchValue(m_MusicSwitcher, !IsMusicEnabled);
        OnMusicButtonClick();

        SwitchValue(m_NotifySwitcher, !IsPushNotifEnabled);
        OnNotifyButtonClick();

        // Quality's integer picks the label key, e.g. Med (1) uses GraphicNames[1].
        m_GraphicsSwitcher.text = Localizator.GetString(GraphicNames[(int)Quality]);

        // When DeviceInfo.Amazon is set, the services block is destroyed and its switch is not
        // initialised here.
        if (DeviceInfo.Amazon)
        {
            Destroy(ServisesSettings);
        }
        else
        {
            MainServisesImage.sprite = GplayImage;
            // Shows the saved NeedConnect flag, the same logic OnDontConnectGPlayClick applies
            // after toggling it.
            if (PlayerPrefsHelper.GetBool("NeedConnect"))
            {
                m_ServisesSwitcher.Off.enabled = false;
                m_ServisesSwitcher.On.enabled = true;
            }
            else
            {
                m_ServisesSwitcher.Off.enabled = true;
                m_ServisesSwitcher.On.enabled = false;
            }
        }
    }

    void Start()
    {
        // Re-applies the saved control scheme: sets the label, stores SelectedControl and calls
        // GlobalStats.Instance.SetControl.
        SwitchValue(m_ControlsSwitcher, GlobalStats.SelectedControl);
    }
    #endregion

    #region Instance methods

    /// <summary>
    /// Invert current Notify state and refresh UI
    /// </summary>
    public void OnNotifyButtonClick()
    {
        // The visible On image, not the cached property, is taken as the current state.
        bool isSwichedOn = m_NotifySwitcher.On.enabled;
        SwitchValue(m_NotifySwitcher, !isSwichedOn);

        IsPushNotifEnabled = !isSwichedOn;

        // The property is read back here and returns the value just assigned.
        Voronki.Settings_change(IsPushNotifEnabled, "notification_change");
    }

    
    /// <summary>
    /// Invert current Sound state and refresh UI
    /// </summary>
    public void OnSoundButtonClick()
    {
        bool isSwichedOn = m_SoundSwitcher.On.enabled;
        SwitchValue(m_SoundSwitcher, !isSwichedOn);

        IsSoundEnabled = !isSwichedOn;

        Voronki.Settings_change(IsSoundEnabled, "sound");
    }

    /// <summary>
    /// Invert current Music state and refresh UI
    /// </summary>
    public void OnMusicButtonClick()
    {
        bool isSwichedOn = m_MusicSwitcher.On.enabled;
        SwitchValue(m_MusicSwitcher, !isSwichedOn);

        IsMusicEnabled = !isSwichedOn;

        Voronki.Settings_change(IsMusicEnabled, "music");
    }

    public void OnGraphicButtonClick(bool isNextQuality)
    {
        // Next steps toward High (a lower enum value), previous toward Low. Results out of range
        // wrap around: High stepping next reaches -1 and becomes Low; Low stepping previous
        // reaches 3 and becomes High.
        enQualityLevels newQuality = Quality;
        if (isNextQuality)
        {
            newQuality--;
        }
        else
        {
            newQuality++;
        }

        if ((int)newQuality < 0)
        {
            newQuality = enQualityLevels.Low;
        }
        else if ((int)newQuality > 2)
        {
            newQuality = enQualityLevels.High;
        }

        // The label changes before Quality is assigned, so qualitySwitched handlers run after the
        // text update.
        m_GraphicsSwitcher.text = Localizator.GetString(GraphicNames[(int)newQuality]);
        Quality = newQuality;

        // Low uses Unity level 2 with shadows off. Med and High both use level 3 and differ only
        // in shadows: off versus hard only.
        if (Quality == enQualityLevels.Low)
        {
            QualitySettings.SetQualityLevel(2);
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        else if (Quality == enQualityLevels.Med)
        {
            QualitySettings.SetQualityLevel(3);
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        else
        {
            // For High, shadows are set after SetQualityLevel. Changing the level can overwrite
            // the shadow setting, so this order matters for whether HardOnly sticks.
            QualitySettings.SetQualityLevel(3);
            QualitySettings.shadows = ShadowQuality.HardOnly;
        }

        // Reports the localized label text rather than the enum value.
        Voronki.Settings_Graphic(m_GraphicsSwitcher.text);
    }

    public void OnColtrolsButtonClick(bool isNextControls)
    {
        // The active control is reset to 0 first; SwitchValue later applies the final choice.
        GlobalStats.Instance.SetControl(0);

        GlobalStats.AllControls m_NewControl;
        if (isNextControls)
        {
            m_NewControl = GlobalStats.SelectedControl + 1;
        }
        else
        {
            m_NewControl = GlobalStats.SelectedControl - 1;
        }

        // Debug mode cycles all four schemes (0..3); otherwise only 0 and 1 are allowed. Stepping
        // past the top lands on buttons; stepping below zero lands on the last allowed scheme,
        // tank_control or single_joystick.
        if (Cheat.IsDebugActive)
        {
            if ((int)m_NewControl > 3)
            {
                m_NewControl = GlobalStats.AllControls.buttons;
            }
            else if ((int)m_NewControl < 0)
            {
                m_NewControl = GlobalStats.AllControls.tank_control;
            }
        }
        else
        {
            if ((int)m_NewControl > 1)
            {
                m_NewControl = GlobalStats.AllControls.buttons;
            }
            else if ((int)m_NewControl < 0)
            {
                m_NewControl = GlobalStats.AllControls.single_joystick;
            }
        }
        SwitchValue(m_ControlsSwitcher, m_NewControl);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Enabling one image and disabling the other keeps exactly one of the pair visible.
    /// </summary>
    void SwitchValue(Switcher switcher, bool isOn)
    {
        switcher.On.enabled = isOn;
        switcher.Off.enabled = !isOn;
    }

    /// <summary>
    /// Sets the text of m_ControlsSwitcher, stores the choice in GlobalStats.SelectedControl and
    /// applies it through SetControl with the enum's integer value.
    /// </summary>
    void SwitchValue(Text switcher, GlobalStats.AllControls controlType)
    {
        if (Cheat.IsDebugActive)
        {
            m_ControlsSwitcher.text = ControlNames[(int)controlType];
        }
        else
        {
            m_ControlsSwitcher.text = Localizator.GetString(ControlNames[(int)controlType].ToLower());
        }
        GlobalStats.SelectedControl = controlType;
        GlobalStats.Instance.SetControl((int)controlType);
    }

    #endregion


    public void FollowVk()
    {
        // Both social links grant the same achievement, then report the click and open the group
        // page.
        AchivController.GetAchiv(AchivData.Socializer.id);
        Voronki.On_social_group_click("vk");

        Application.OpenURL("https://vk.com/example_group");
    }

    public void FollowFb()
    {
        AchivController.GetAchiv(AchivData.Socializer.id);
        Voronki.On_social_group_click("fb");
        Application.OpenURL("http://goo.gl/example");
    }

    public void OnDontConnectGPlayClick()
    {
        // Toggles the saved flag, then reads it back to drive the switch, so the UI and the report
        // follow the stored value.
        PlayerPrefsHelper.SetBool("NeedConnect", !PlayerPrefsHelper.GetBool("NeedConnect"));

        if (PlayerPrefsHelper.GetBool("NeedConnect"))
        {
            m_ServisesSwitcher.Off.enabled = false;
            m_ServisesSwitcher.On.enabled = true;
        }
        else
        {
            m_ServisesSwitcher.Off.enabled = true;
            m_ServisesSwitcher.On.enabled = false;
        }

        Voronki.Settings_change(m_ServisesSwitcher.On.enabled, "dont_connect_play_games");
    }
}
