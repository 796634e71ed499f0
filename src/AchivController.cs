/*
 * Sends achievement progress to Play Games unless DeviceInfo.Amazon or GlobalStats.IsTutorEnabled
 * is set, and opens the achievements screen.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class AchivController
{
    public static void GetAchiv(int incremental_points, string Name)
    {
        if (!DeviceInfo.Amazon && !GlobalStats.IsTutorEnabled)
            PlayGamesPlatform.Instance.IncrementAchievement(Name, incremental_points, (bool success) => { });
    }

    public static void GetAchiv(string Name)
    {
        if (!DeviceInfo.Amazon && !GlobalStats.IsTutorEnabled)
            Social.ReportProgress(Name, 100, (bool success) => { });
    }
    
    public static void ShowAchivWindow()
    {
        if (!DeviceInfo.Amazon) {
            Voronki.Button_achiv();
            Social.ShowAchievementsUI();
        }
    }
}
