/*
 * Every public method builds one event with a fixed name and passes it through Send to
 * EventManager.LogEvent. The static and instance methods differ only in how they are called, since
 * none of them reads instance state. Details go in as alternating key and value strings, and
 * numbers and bools are turned into text with ToString before sending.
 */
using System.Collections.Generic;
using AnalytiAll;

/// <summary>
/// Analytics funnels: each step a player takes is sent as one event, its details as parameters.
/// The menu and battle steps are reached through Instance, the others statically.
/// </summary>
public class Voronki
{
    /// <summary>
    /// Has no fields; it exists only so that the instance methods can be called.
    /// </summary>
    public static readonly Voronki Instance = new Voronki();

    private static void Send(string eventName, params string[] keysAndValues)
    {
        var data = new Dictionary<string, string>();
        // Takes pairs in order. With "a", "1", "b" the loop runs only for i = 0, because at i = 2
        // the test 3 < 3 fails, so the unpaired trailing "b" is dropped. A key given twice keeps
        // its last value, because the indexer overwrites.
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
        {
            data[keysAndValues[i]] = keysAndValues[i + 1];
        }
        // An event with no details is still sent, with an empty dictionary.
        EventManager.LogEvent(eventName, data);
    }

    public static void Button_leaderboard() { Send("button_leaderboard"); }
    public static void Button_achiv() { Send("button_achiv"); }
    public static void Button_battle() { Send("button_battle"); }
    public static void DestroyItem(string item) { Send("destroy_item", "item", item); }
    /// <summary>
    /// The id is sent as text, so "7" arrives rather than the number 7.
    /// </summary>
    public static void BuyItem(int id, string name, string type) { Send("buy_item", "id", id.ToString(), "name", name, "type", type); }
    public static void Buy_bot(int id, string name) { Send("buy_bot", "id", id.ToString(), "name", name); }
    /// <summary>
    /// bool.ToString gives "True" or "False" with a capital letter, and that text is the value the
    /// event carries.
    /// </summary>
    public static void Settings_change(bool value, string setting) { Send("settings_change", "setting", setting, "value", value.ToString()); }
    public static void Settings_Graphic(string value) { Send("settings_graphic", "value", value); }
    public static void On_social_group_click(string group) { Send("social_group_click", "group", group); }
    /// <summary>
    /// place is whatever text the caller gives; RewardAD passes the name of its reward type.
    /// </summary>
    public static void Reward_video_show(string place) { Send("reward_video_show", "place", place); }
    public static void Reward_video_done(string place) { Send("reward_video_done", "place", place); }
    public static void Start_tutorial() { Send("start_tutorial"); }
    public static void OnGirlClick() { Send("girl_click"); }
    public static void OnBoostUp(string boost) { Send("boost_up", "boost", boost); }
    public static void VideoShow() { Send("video_show"); }
    public static void Innap_start(string id) { Send("inapp_start", "id", id); }
    public static void OnSurvivalClick() { Send("survival_click"); }
    public static void NewSurvival() { Send("survival_new"); }
    public static void ResumeSurvival() { Send("survival_resume"); }
    public static void AcceptSurvival() { Send("survival_accept"); }
    public static void LoadingSurvivalDone() { Send("survival_loading_done"); }
    public static void SurvivalOnBattleClick() { Send("survival_battle_click"); }
    public static void SurvivalHealthBot() { Send("survival_heal_bot"); }
    public static void SurvivalRestart() { Send("survival_restart"); }

    /// <summary>
    /// online arrives as "True" or "False".
    /// </summary>
    public void PlayerIsPlayingOnline(bool online) { Send("playing_online", "online", online.ToString()); }
    public void OnInnapsButtonClick() { Send("inapps_button_click"); }
    public void OpenWeaponsShop() { Send("open_weapons_shop"); }
    public void OpenArmorShop() { Send("open_armor_shop"); }
    public void OpenBotsShop() { Send("open_bots_shop"); }
    public void Pvp3Enemys() { Send("pvp_3_enemies"); }
    public void Pvp1Enemys() { Send("pvp_1_enemy"); }
    public void OnRewardVideoCancelClick(bool joystick) { Send("reward_video_cancel", "joystick", joystick.ToString()); }
    public void StartTutorial() { Send("tutorial_battle_start"); }
    public void EnabledEnemys(string enemy) { Send("enemy_enabled", "enemy", enemy); }
    public void WinLevel() { Send("level_win"); }
    public void LoseLevel() { Send("level_lose"); }
}
