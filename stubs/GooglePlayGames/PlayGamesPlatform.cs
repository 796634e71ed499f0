// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in succeeds at once as a
// local player; achievement steps reported are kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_Instance;
        private readonly Dictionary<string, Achievement> m_Achievements = new Dictionary<string, Achievement>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => s_Instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => Instance;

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

        /// <summary>The kept record of the achievement (created on first use: no steps, one step in total).</summary>
        public Achievement GetAchievement(string achId)
        {
            if (!m_Achievements.TryGetValue(achId, out var a))
                m_Achievements[achId] = a = new Achievement { Name = achId, TotalSteps = 1 };
            return a;
        }
    }
}
