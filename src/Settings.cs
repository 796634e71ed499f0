/*
 * Static holder of the game's options. Each option is created in the static constructor with a
 * storage key and a default value: full sound and music volume, control index 0, notifications on,
 * quality index 0, and service connection on.
 */
using UnityEngine;
using UnityEngine.UI;
using ProfileServises;

public static class Settings
{
    public static Option<float> Sound;
    public static Option<float> Music;
    public static Option<int> Controls;
    public static Option<bool> Notifications;
    public static Option<int> Quality;
    public static Option<bool> PlayServisesConnection;

    static Settings()
    {
        Sound = new Option<float>("sound_value", 1f);
        Music = new Option<float>("music_value", 1f);
        Controls = new Option<int>("SelectedControl", 0);
        Notifications = new Option<bool>("IS_PUSH_NOTIF_ENABLED_PREFS_KEY", true);
        Quality = new Option<int>("QUALITY_LEVEL_PREFS_KEY", 0);
        PlayServisesConnection = new Option<bool>("NeedConnect", true);
    }
}
