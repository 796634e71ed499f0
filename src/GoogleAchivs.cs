/*
 * Reports achievements to Google Play Games: full grants report 100 percent and incremental grants
 * call IncrementAchievement. Each successful callback runs CheckAchiv to read the platform's state
 * back.
 */
using UnityEngine;

using GooglePlayGames;

public class GoogleAchivs : IAchivContol
{
	public void GetAchiv(AchievementData achiv)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate)
			{
				Social.ReportProgress(achiv.id, 100.0, (bool success) =>
				                      {
					// A failed report leaves complate false, so the next call for this achievement
					// tries again.
					if (success)
                        CheckAchiv(achiv);
				});
			}
		}
	}

	public void GetAchiv(AchievementData achiv, int incremental_points)
	{
		if(!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate)
			{
				PlayGamesPlatform.Instance.IncrementAchievement(achiv.id, incremental_points, (bool success) =>
				                                                {
					if (success)
					{
						CheckAchiv(achiv);
					}
				});
			}
		}
	}

	void CheckAchiv(AchievementData achiv)
	{
		GooglePlayGames.BasicApi.Achievement achiv_local = new GooglePlayGames.BasicApi.Achievement();
		achiv_local = PlayGamesPlatform.Instance.GetAchievement(achiv.id);
		// Once the steps are reached, the popup fires with the platform's name and unlocked image,
		// and complate copies IsUnlocked rather than being set to true.
		if (achiv_local.CurrentSteps >= achiv_local.TotalSteps)
		{
			if(MainAchivController.AchieveComplete_Url != null)
				MainAchivController.AchieveComplete_Url(achiv_local.Name, achiv_local.UnlockedImageUrl);
            achiv.complate = achiv_local.IsUnlocked;
        }
	}
}
