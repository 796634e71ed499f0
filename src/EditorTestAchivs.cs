/*
 * Editor-side achievement tracking kept only on AchievementData. Full grants set progress to
 * max_progress, incremental grants add points, and CheckAchiv marks completion once progress
 * reaches the maximum.
 */
using UnityEngine;


public class EditorTestAchivs : IAchivContol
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
		// Completion is recorded even when AchieveComplete_Url is null, and the achievement id
		// serves as the popup title.
		if (achiv.current_progress >= achiv.max_progress) {
			if(MainAchivController.AchieveComplete_Url != null)
				MainAchivController.AchieveComplete_Url(achiv.id,"https://tracker.example/secure/useravatar?ownerId=user.one%40studio.example&avatarId=18206&s=48");
			achiv.complate = true;
		}
	}
}
