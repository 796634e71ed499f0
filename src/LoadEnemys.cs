using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns one opponent per stored enemy level, NeedEnemysToLoad of them (in a tournament one per
/// Bots entry of its level), at the matching SpawnPosition; the listed player's robot when fighting
/// him, or a single debug bot when the balancer debug flag is set.
/// </summary>
public class LoadEnemys : MonoBehaviour
{
    public static LoadEnemys Instance;

    /// <summary>The listed player to fight next, and how many enemies the coming battle loads.</summary>
    public static ProfileServises.UserGarage m_UserInfo;
    public static int NeedEnemysToLoad = 3;

    public GameObject TutorBot;

    public int SelectedLevel;

    /// <summary>
    /// Three slots, so SpawnPosition needs at least three entries outside debug mode.
    /// </summary>
    private int[] enemysLevels = new int[3];

    public List<LevelVariants> Levels = new List<LevelVariants>();

    [System.Serializable]
	public class LevelVariants {
		public GameObject[] Bot;
	}

	public Transform[] SpawnPosition;
	public GameObject[] DebugEnemyBots;

	void Awake()
	{
		Instance = this;
		if (PlayerPrefsHelper.GetBool ("IS_BALANCER_DEBUG_ACTIVE")) {
			// The stored debug index must be within DebugEnemyBots; there is no range check.
			Instantiate(DebugEnemyBots[PlayerPrefsHelper.GetInt("ENEMY_BOT_DEBUG_PREFS_KEY", 0)], SpawnPosition[0].position, Quaternion.identity);
		} else {

		// Reset on every load so a vip flag from an earlier match does not carry over; only the
		// per-slot "VipEnemy" + i keys can set it again.
		PlayerPrefsHelper.SetBool("VipEnemy",false);

		if (PlayerPrefsHelper.GetBool ("GameTutorial")) {
			Voronki.Instance.StartTutorial ();
		} else {
            // About a 30% chance (values 0 to 29 of 0 to 99) that the greeting and threat emotes
            // are scheduled.
            if (UnityEngine.Random.Range(0, 100) < 30)
            {
                // Greeting fires 3 to 7 seconds in; the threat fires 9 to 34 seconds in, so it can
                // come before the greeting.
                Invoke("DelayForGreetings", 3 + Random.Range(0, 5));
				Invoke("DelayForThreat", Random.Range(9, 35));
			}

            if (m_UserInfo != null) {
                // The listed player's robot; MainItemLoader gives it his armour and weapon from
                // userInfo, which is taken off the prefab again so later battles are as before.
                GameObject bot = Resources.Load<GameObject>("Prefabs/Bots/" + m_UserInfo.Bot);
                bot.GetComponent<BotFrontController>().userInfo = m_UserInfo;
                Instantiate(bot, SpawnPosition[0].position, Quaternion.identity);
                bot.GetComponent<BotFrontController>().userInfo = m_UserInfo = null;
            } else
            // A tournament level loads one enemy per entry of its Bots, any other battle NeedEnemysToLoad.
            for (int i = 0; i < (TournamentController.isTournament ? BalanceJsonParser.Tournament.Tournaments[TournamentController.selectedStage].Levels[TournamentController.selectedLevel].Bots.Length : NeedEnemysToLoad); i++) {
				
					// A stored negative level skips this slot entirely, so no bot spawns there.
					if (PlayerPrefsHelper.GetInt ("EnemysLevel"+i, 0) >= 0) {

                    // Counted while it is made, as its items are Bots[Enemys - 1] in a tournament.
                    GlobalStats.Instance.Enemys++;

                    enemysLevels[i] = PlayerPrefsHelper.GetInt("EnemysLevel"+i, 0);

                        // SelectedLevel sums the three stored levels, e.g. levels 1, 2 and 0 give
                        // 3.
                        LoadEnemys.Instance.SelectedLevel += enemysLevels[i];

                    // A level past the end of Levels falls back to the Levels[0] pool, which also
                    // avoids indexing out of range.
                    if (enemysLevels[i] >= Levels.Count) {
                        int rand = Random.Range(0, Levels[0].Bot.Length);
                        Instantiate(Levels[0].Bot[rand], SpawnPosition[i].position, Quaternion.identity);
                        print("vip");
                        Voronki.Instance.EnabledEnemys(Levels[0].Bot[rand].name);
                    }
                    else if (PlayerPrefsHelper.GetBool("VipEnemy" + i))
                    {
                        int rand = Random.Range(0, Levels[0].Bot.Length);
                        print("vip active");
                        PlayerPrefsHelper.SetBool("VipEnemy", true);
                        Instantiate(Levels[0].Bot[rand], SpawnPosition[i].position, Quaternion.identity);
                        Voronki.Instance.EnabledEnemys(Levels[0].Bot[rand].name);
                        print("vip2");
                    }
                    else
                    {
                        // Picks a random prefab from this level's pool; the same prefab's name is
                        // passed to EnabledEnemys so the two always match.
                        int rand = Random.Range(0, Levels[enemysLevels[i]].Bot.Length);
                        Instantiate(Levels[enemysLevels[i]].Bot[rand], SpawnPosition[i].position, Quaternion.identity);

                        Voronki.Instance.EnabledEnemys(Levels[enemysLevels[i]].Bot[rand].name);
                        UnityEngine.Debug.Log("ne vip" + i);
                    }
                }  
			}
            // BotControl.Start counts the enemies again.
            GlobalStats.Instance.Enemys = 0;
		}
		}
	}
	/// <summary>
	/// Rotated -90 degrees on Y after spawning at the first spawn position.
	/// </summary>
	public void SpawnTutorBot()
	{
		GameObject curbot = Instantiate (TutorBot, SpawnPosition[0].position, Quaternion.identity) as GameObject;
		curbot.transform.Rotate (new Vector3(0, -90, 0));
		GameGuiEventAggregator.Tutor.TutorBotSpawned?.Invoke();
	}
	void DelayForGreetings(){
		if (LoginToServer.GameMode.Equals (LoginToServer.GameModes.Online)) {
			PlayerEmotions.Instance.GreetingsClick (false);
		}
	}
	void DelayForThreat(){
		if (LoginToServer.GameMode.Equals (LoginToServer.GameModes.Online)) {
			PlayerEmotions.Instance.ThreatClick (false);
		}
	}
}
