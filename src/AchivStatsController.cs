/*
 * Keeps per-battle counters and flags for achievement checks in static fields, and resets them
 * whenever the active scene changes to one named "loading". AchivBoxer instead persists through
 * PlayerPrefsHelper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class AchivStatsController
{
    public static int BattleTimer;

    public static int ClickOnEmoji;

    static AchivStatsController()
    {
        // Subscribes once, when the class is first touched, so resets only happen after some code
        // has used this class.
        SceneManager.activeSceneChanged += Clear;
    }

    public static float AllPlayerDamage;

    public static int PlayerBotId;

    public static bool PlayerDrillBot;

    public static float player_hp_on_start;

    public static bool Axe;

    public static bool Saw;

    public static int AchivBoxer
    {
        get
        {
            return PlayerPrefsHelper.GetInt("achiv_boxer");
        }
        set
        {
            PlayerPrefsHelper.SetInt("achiv_boxer", value);
        }
    }

    public static void Clear(Scene last, Scene next)
    {
        if (next.name == "loading")
        {
            BattleTimer = 0;
            ClickOnEmoji = 0;
            AllPlayerDamage = 0;
            PlayerBotId = 0;
            PlayerDrillBot = false;
            player_hp_on_start = 0;
            Axe = false;
            Saw = false;

        }
    }

}
