/*
 * Records achievement progress only on the AchievementData object, and skips every call during the
 * tutorial or once an achievement is complete. CheckAchiv announces completion through
 * MainAchivController.AchieveComplete_Url with a fixed title and image link.
 */
using UnityEngine;


public class AmazonAchivs : IAchivContol
{

	public void GetAchiv(AchievementData achiv)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate) {
				achiv.current_progress = achiv.max_progress;
				CheckAchiv(achiv);
			}
		}
	}

	public void GetAchiv(AchievementData achiv, int incremental_points)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate) {
				achiv.current_progress = incremental_points; // the setter adds to the saved total
				CheckAchiv(achiv);
			}
		}
	}
	
	void CheckAchiv(AchievementData achiv){
		// Completion is recorded only when a listener is set. With AchieveComplete_Url null,
		// complate stays false and later calls keep adding progress.
		if (achiv.current_progress >= achiv.max_progress && MainAchivController.AchieveComplete_Url != null) {
			MainAchivController.AchieveComplete_Url ("Hasnt Title","https://tracker.example/secure/useravatar?ownerId=user.one%40studio.example&avatarId=18206&s=48");
			achiv.complate = true;
		}
	}
}
