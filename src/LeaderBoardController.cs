/*
 * Sends scores to three platform leaderboards, each chosen by the leaderboards enum. It reports a
 * running total kept in PlayerPrefs rather than the single score passed in. Amazon devices and the
 * tutorial are excluded.
 */
using UnityEngine;

public static class LeaderBoardController {
    /// <summary>
    /// These ids also serve as the PlayerPrefs keys for the saved totals, so changing one restarts
    /// that total from zero.
    /// </summary>
    public static string leaderboard_silver_currency_champions = "YOUR_SILVER_LEADERBOARD_ID";
    public static string leaderboard_gold_currency_champions = "YOUR_GOLD_LEADERBOARD_ID";
    public static string leaderboard_wins = "YOUR_WINS_LEADERBOARD_ID";

	public enum leaderboards
	{
		gold = 0,
		silver,
        wins
	}
	
	public static void ReportScore(int score, leaderboards item) {
        if (!DeviceInfo.Amazon && !GlobalStats.IsTutorEnabled)
        {
            string curLeaderId;

            if (item == leaderboards.gold)
            {
                curLeaderId = leaderboard_gold_currency_champions;
            }
            else if (item == leaderboards.silver)
            {
                curLeaderId = leaderboard_silver_currency_champions;
            }
            else
                curLeaderId = leaderboard_wins;

            // The result of the report is ignored, and the saved total has already grown before it
            // is sent, so a failed report is not retried.
            UnityEngine.Social.ReportScore(GetCurUserScore(curLeaderId, score), curLeaderId, (success) => { });
        }
	}

    /// <summary>
    /// Adds score to the saved total for leaderboardId and returns the new total. For example, a
    /// saved 120 plus 30 stores and returns 150. Gold that BuggersCheckUp refuses is not added.
    /// </summary>
    static int GetCurUserScore(string leaderboardId, int score)
    {

        if (!DeviceInfo.Amazon && !GlobalStats.IsTutorEnabled)
        {
            if (leaderboardId == leaderboard_gold_currency_champions)
            {
                int curScoresCount = PlayerPrefsHelper.GetInt(leaderboardId, 0) + (BuggersCheckUp.Check(leaderboardId, score) ? score : 0);
                PlayerPrefsHelper.SetInt(leaderboardId, curScoresCount);

                return curScoresCount;
            }
            else
            {
                int curScoresCount = PlayerPrefsHelper.GetInt(leaderboardId, 0) + score;
                PlayerPrefsHelper.SetInt(leaderboardId, curScoresCount);

                return curScoresCount;
            }
        }
        // Returns 0 on Amazon or in the tutorial without touching the saved total.
        return 0;
    }

	public static void ShowLeaderBoardWindow()
	{
        if (!DeviceInfo.Amazon)
        {
            Voronki.Button_leaderboard();
            UnityEngine.Social.ShowLeaderboardUI();
        }
	}
}
