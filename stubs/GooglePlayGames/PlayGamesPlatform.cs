// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in succeeds at once as a
// local player; achievement steps reported are kept in memory, each achievement unlocking at the total
// the game configured for it (AchievementTotals). As in the plugin, Activate makes it Social.Active, so
// Social.ReportProgress reaches the same achievements (100 unlocks); scores, the user and the platform
// windows are those of the local platform.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly Local m_Local = new Local();
        private static PlayGamesPlatform s_Instance;
        private readonly Dictionary<string, Achievement> m_Achievements = new Dictionary<string, Achievement>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => s_Instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance);

        public ILocalUser localUser => m_Local.localUser;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var a = GetAchievement(achievementID);
            a.CurrentSteps = Math.Max(a.CurrentSteps, (int)Math.Round(Math.Min(progress, 100.0) / 100.0 * a.TotalSteps));
            m_Local.ReportProgress(achievementID, progress, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback) => m_Local.ReportScore(score, board, callback);
        public void LoadAchievements(Action<IAchievement[]> callback) => m_Local.LoadAchievements(callback);
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => m_Local.LoadAchievementDescriptions(callback);
        public void ShowAchievementsUI() => m_Local.ShowAchievementsUI();
        public void ShowLeaderboardUI() => m_Local.ShowLeaderboardUI();

        public void Authenticate(Action<bool> callback)
        {
            if (DebugLogEnabled) Debug.Log("[PlayGames] signed in as local player");
            callback?.Invoke(true);
        }

        public string GetUserDisplayName() => "Player";

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            GetAchievement(achievementID).CurrentSteps += steps;
            if (DebugLogEnabled) Debug.Log("[PlayGames] achievement " + achievementID + " +" + steps);
            callback?.Invoke(true);
        }

        /// <summary>The kept record of the achievement (created on first use: no steps, the configured total).</summary>
        public Achievement GetAchievement(string achId)
        {
            if (!m_Achievements.TryGetValue(achId, out var a))
                m_Achievements[achId] = a = new Achievement { Name = achId, TotalSteps = AchievementTotals.Steps[achId] };
            return a;
        }
    }
}
