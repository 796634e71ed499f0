/*
 * Implements both achievement calls with the tutorial and completion guards, then scans
 * AchivData._achievements for an entry with the same id and stops at the first match.
 */
using UnityEngine;


public class SteamAchivs : IAchivContol
{
	public SteamAchivs(){
	}

	public void GetAchiv(AchievementData achiv)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate) {
				for (int i = 0; i < AchivData._achievements.Length; i++) {
					if (AchivData._achievements [i].id == achiv.id) {
						break;
					}
				}
			}
		}
	}

	public void GetAchiv(AchievementData achiv, int incremental_points)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate) {
				for (int i = 0; i < AchivData._achievements.Length; i++) {
					if (AchivData._achievements [i].id == achiv.id) {
						break;
					}
				}
			}
		}
	}	
}
