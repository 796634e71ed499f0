/*
 * Reads and writes go straight to RFSettings and Settings, so this class keeps no state of its
 * own. The static constructor subscribes once, on first use of any member, and relays each change
 * as a parameterless event that drops the new value, so listeners read it back through the
 * properties.
 */
using System;

/// <summary>
/// The older settings API, kept over the current stores: on/off in RFSettings, volumes in Settings.
/// Its events follow changes made through either.
/// </summary>
public static class UserSettings
{
    public static event Action SoundChanged = delegate { };
    public static event Action SoundVolumeChanged = delegate { };
    public static event Action MusicChanged = delegate { };
    public static event Action MusicVolumeChanged = delegate { };

    /// <summary>
    /// Changes made before any member of UserSettings is first used are not relayed, because the
    /// subscriptions exist only from that point on.
    /// </summary>
    static UserSettings()
    {
        RFSettings.soundSwitched += enabled => SoundChanged();
        RFSettings.musicSwitched += enabled => MusicChanged();
        Settings.Sound.OnChange += volume => SoundVolumeChanged();
        Settings.Music.OnChange += volume => MusicVolumeChanged();
    }

    public static bool SoundEnabled { get { return RFSettings.IsSoundEnabled; } }
    public static bool MusicEnabled { get { return RFSettings.IsMusicEnabled; } }
    public static float SoundVolume { get { return Settings.Sound.Value; } }
    public static float MusicVolume { get { return Settings.Music.Value; } }

    /// <summary>
    /// Unlike the volume setters, this calls no Save.
    /// </summary>
    public static void SetSoundEnabled(bool enabled)
    {
        RFSettings.IsSoundEnabled = enabled;
    }

    public static void SetMusicEnabled(bool enabled)
    {
        RFSettings.IsMusicEnabled = enabled;
    }

    public static void SetSoundVolume(float volume)
    {
        Settings.Sound.Value = volume;
        // Save comes after the assignment so that the new volume is what gets stored.
        Settings.Sound.Save();
    }

    public static void SetMusicVolume(float volume)
    {
        Settings.Music.Value = volume;
        Settings.Music.Save();
    }
}
