// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform on which the player signs in
// as a local user; reported achievement progress and scores are kept in memory and loaded back from there.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get => s_Active ?? (s_Active = new Local());
            set => s_Active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => Active.LoadAchievementDescriptions(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also declares authenticated, friends, underage and LoadFriends; here the
    /// interface has only Authenticate, so authenticated can be read only on the private local user
    /// class, not through Social.localUser.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform Social uses until another is made active: everything is kept in memory.</summary>
    public class Local : ISocialPlatform
    {
        private readonly LocalUser m_User = new LocalUser();
        private readonly List<Achievement> m_Achievements = new List<Achievement>();
        private readonly List<(string board, long score)> m_Scores = new List<(string, long)>();

        public ILocalUser localUser => m_User;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var a = m_Achievements.FirstOrDefault(x => x.id == achievementID);
            if (a == null) m_Achievements.Add(a = new Achievement { id = achievementID });
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            m_Scores.Add((board, score));
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(m_Achievements.ToArray());

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            callback?.Invoke(m_Achievements.Select(a => (IAchievementDescription)new AchievementDescription { id = a.id, title = a.id }).ToArray());

        public void ShowAchievementsUI() => Debug.Log("Social: achievements UI (" + m_Achievements.Count + " reported)");

        public void ShowLeaderboardUI() => Debug.Log("Social: leaderboard UI (" + m_Scores.Count + " scores reported)");

        private class LocalUser : ILocalUser
        {
            public string userName => "Player";
            public string id => "local-" + SystemInfo.deviceUniqueIdentifier;
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
        }

        private class AchievementDescription : IAchievementDescription
        {
            public string id { get; set; }
            public string title { get; set; }
            public Texture2D image => null;
        }
    }
}
