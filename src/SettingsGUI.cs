/*
 * Drives the settings screen. OnEnable copies the current Settings values into labels, sliders and
 * paired on/off images, and each UI callback changes a shared Settings option and then refreshes
 * the matching widget. The quality and control selectors step through fixed index ranges with
 * wrap-around, and quality also applies an engine quality level and shadow mode. The sound switch
 * is derived from both volumes rather than stored. SaveSettings calls Save on all six options.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsGUI : MonoBehaviour
{
    [SerializeField] Switcher NotifySwitcher;
    [SerializeField] Switcher ServisesSwitcher;
    [SerializeField] Switcher SoundSwitcher;
    [Space(10), SerializeField] Text ControlsText;
    [SerializeField] Text QualityText;
    [Space(10), SerializeField] GameObject ServisesSettingsPanel;
    [SerializeField] Sprite GplaySprite;
    [SerializeField] Sprite IosServisesSprite;
    [SerializeField] Image MainServisesImage;
    [Space(10), SerializeField] Slider MusicSlider;
    [SerializeField] Slider SoundSlider;

    /// <summary>
    /// Localization keys indexed by Settings.Controls.Value, which OnControlsChange keeps in 0..1.
    /// </summary>
    readonly string[] ControlNames = new string[] { "buttons", "joystick" };
    /// <summary>
    /// Localization keys indexed by Settings.Quality.Value, which OnQualityChange keeps in 0..3.
    /// Their order must match the quality indices.
    /// </summary>
    readonly string[] GraphicNames = new string[] { "rf2_high", "rf2_normal", "rf2_low", "rf2_verylow" };

    private void Awake()
    {
        MainServisesImage.sprite = GplaySprite;
        // On Amazon builds the services panel is removed, and OnEnable checks the same flag before
        // touching ServisesSwitcher.
        if (DeviceInfo.Amazon)
            Destroy(ServisesSettingsPanel);
    }

    private void OnEnable()
    {
        // The stored values are used directly as array indices, so they must already lie within
        // the arrays' ranges.
        QualityText.text = Localizator.GetString(GraphicNames[Settings.Quality.Value]);
        ControlsText.text = Localizator.GetString(ControlNames[Settings.Controls.Value]);
        MusicSlider.value = Settings.Music.Value;
        SoundSlider.value = Settings.Sound.Value;
        if (!DeviceInfo.Amazon)
        {
            ServisesSwitcher.On.enabled = Settings.PlayServisesConnection.Value;
            ServisesSwitcher.Off.enabled = !Settings.PlayServisesConnection.Value;
        }
        NotifySwitcher.On.enabled = Settings.Notifications.Value;
        NotifySwitcher.Off.enabled = !Settings.Notifications.Value;
        // Off is shown only when music and sound are both exactly zero, and On is always its
        // complement.
        SoundSwitcher.Off.enabled = IsSoundDisabled();
        SoundSwitcher.On.enabled = !SoundSwitcher.Off.enabled;
    }

    #region Группы
    public void FollowVk()
    {
        Voronki.On_social_group_click("vk");
        Application.OpenURL("https://social.example/game-group");
    }

    public void FollowFb()
    {
        Voronki.On_social_group_click("fb");
        Application.OpenURL("http://social.example/game-page");
    }
    #endregion

    #region Настройки
    public void OnQualityChange(bool isNext)
    {
        // Steps by one and wraps around. For example, 3 + 1 = 4 becomes 0, and 0 - 1 = -1 becomes
        // 3.
        Settings.Quality.Value += isNext ? 1 : -1;
        if (Settings.Quality.Value > 3)
            Settings.Quality.Value = 0;
        else if (Settings.Quality.Value < 0)
            Settings.Quality.Value = 3;
        // VeryLow, Low and Med map to engine levels 1, 2 and 3 with shadows off. Any other value
        // uses level 3 with hard shadows, so it differs from Med only in shadows.
        switch ((RFQualityLevels)Settings.Quality.Value)
        {
            case RFQualityLevels.VeryLow:
                QualitySettings.SetQualityLevel(1);
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case RFQualityLevels.Low:
                QualitySettings.SetQualityLevel(2);
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case RFQualityLevels.Med:
                QualitySettings.SetQualityLevel(3);
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            default:
                QualitySettings.SetQualityLevel(3);
                QualitySettings.shadows = ShadowQuality.HardOnly;
                break;
        }
        QualityText.text = Localizator.GetString(GraphicNames[Settings.Quality.Value]);
        // Passes the enum name of the new quality value to Voronki.
        Voronki.Settings_Graphic(((RFQualityLevels) Settings.Quality.Value).ToString());
    }

    public void OnControlsChange(bool isNext)
    {
        // Wraps within 0..1. For example, 1 + 1 becomes 0, and 0 - 1 becomes 1.
        Settings.Controls.Value += isNext ? 1 : -1;
        if (Settings.Controls.Value > 1)
            Settings.Controls.Value = 0;
        else if (Settings.Controls.Value < 0)
            Settings.Controls.Value = 1;
        ControlsText.text = Localizator.GetString(ControlNames[Settings.Controls.Value]);
        // GlobalStats receives the new control index directly.
        GlobalStats.Instance.SetControl(Settings.Controls.Value);
        Voronki.Settings_Graphic(((RFControlType) Settings.Controls.Value).ToString());
    }
    #endregion

    #region Переключатели
    public void OnPlayServisesSwitch()
    {
        // Toggles the stored flag first, then mirrors it onto the On and Off images.
        Settings.PlayServisesConnection.Value = !Settings.PlayServisesConnection.Value;
        ServisesSwitcher.On.enabled = Settings.PlayServisesConnection.Value;
        ServisesSwitcher.Off.enabled = !Settings.PlayServisesConnection.Value;
        Voronki.Settings_change(Settings.PlayServisesConnection.Value, "dont_connect_play_games");
    }

    public void OnNotificationSwitch()
    {
        // Same pattern as the services toggle: flip the option, update both images, then report
        // the new value.
        Settings.Notifications.Value = !Settings.Notifications.Value;
        NotifySwitcher.On.enabled = Settings.Notifications.Value;
        NotifySwitcher.Off.enabled = !Settings.Notifications.Value;
        Voronki.Settings_change(Settings.Notifications.Value, "notification_change");
    }

    public void OnSoundChange()
    {
        // Copies the slider into the option, then recomputes the switch, because the slider can
        // bring both volumes to zero.
        Settings.Sound.Value = SoundSlider.value;
        SoundSwitcher.Off.enabled = IsSoundDisabled();
        SoundSwitcher.On.enabled = !SoundSwitcher.Off.enabled;
    }

    public void OnMusicChange()
    {
        Settings.Music.Value = MusicSlider.value;
        SoundSwitcher.Off.enabled = IsSoundDisabled();
        SoundSwitcher.On.enabled = !SoundSwitcher.Off.enabled;
    }

    public void OnSoundSwitch()
    {
        // If both volumes are zero, everything is set to 1; otherwise everything is set to 0. For
        // example, music 0.4 with sound 0 is not disabled, so all four become 0 and the switch
        // then shows Off.
        float value = IsSoundDisabled() ? 1f : 0f;
        MusicSlider.value = SoundSlider.value = Settings.Sound.Value = Settings.Music.Value = value;
        SoundSwitcher.Off.enabled = IsSoundDisabled();
        SoundSwitcher.On.enabled = !SoundSwitcher.Off.enabled;
    }
    #endregion

    public void SaveSettings()
    {
        Settings.Controls.Save();
        Settings.Music.Save();
        Settings.Notifications.Save();
        Settings.PlayServisesConnection.Save();
        Settings.Quality.Save();
        Settings.Sound.Save();
    }

    bool IsSoundDisabled()
    {
        // Uses exact float equality, so a volume only counts as off at precisely 0.
        return Settings.Music.Value == 0f && Settings.Sound.Value == 0f;
    }

    /// <summary>
    /// A pair of images in which callers enable exactly one at a time to show the state.
    /// </summary>
    [Serializable]
    public struct Switcher
    {
        public Image On, Off;
    }
}
