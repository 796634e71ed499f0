using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms;

/// <summary>
/// iOS back end on the Unity Social API. It caches titles and images to show a completion popup.
/// </summary>
public class IosAchivs : IAchivContol
{  
	/// <summary>
	/// Cached title, id, 200x200 sprite and completion flag for one platform achievement.
	/// </summary>
	public class IosAchivsData
	{
		public string Title;
		public string Id;
		public Sprite MainImage;
		public bool Complate;
        
		public IosAchivsData(string title, string id, Texture2D mainImage, bool complate = false)
		{
            Title = title;
            Id = id;
			// The sprite always uses a fixed 200x200 rect from the origin, so the texture must be
			// at least that size.
			MainImage = Sprite.Create(mainImage, new Rect (0, 0, 200, 200), Vector2.zero);
			Complate = complate;
		}
	}

    /// <summary>
    /// Static, so every instance shares the cache. It is filled only once, when the first load
    /// succeeds.
    /// </summary>
    static List<IosAchivsData> AllAchivs = new List<IosAchivsData>();
    static bool loaded;
    public IosAchivs()
    {
        // Loading is asynchronous. Instances made before it finishes trigger their own load, which
        // can add duplicate entries.
        if (!loaded)
        {
            LoadAllAchivments();
        }
    }

	public void GetAchiv(AchievementData achiv)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate)
			{
                // Reports full progress. The local flag is set only after the platform confirms.
                Social.ReportProgress(achiv.id, 100.0, (bool success) =>
				                      {
					if (success)
					{
						achiv.complate = true;
						CheckAchivs(achiv);
					}
				});
			}
		}
	}

	public void GetAchiv(AchievementData achiv, int incremental_points)
	{
		if (!GlobalStats.IsTutorEnabled)
		{
			if (!achiv.complate)
			{
				// Progress is summed locally. The platform is only told once the total reaches
				// max_progress, so the call that crosses the limit reports nothing, and the next
				// call sends the report.
				if (achiv.current_progress >= achiv.max_progress)
				{
                    Social.ReportProgress(achiv.id, SetIosCurrentProgress(achiv), (bool success) =>
					                      {
						if (success)
						{
							achiv.complate = true;
							CheckAchivs(achiv);
						}
                        
					});
				}
				else
				{
					achiv.current_progress = incremental_points; // the setter adds to the saved total
				}
			}
		}
	}

	int SetIosCurrentProgress(AchievementData achiv)
	{
		return Mathf.FloorToInt((float)((achiv.current_progress / achiv.max_progress) * 100));
	}

	/// <summary>
	/// Shows the popup only for cached entries that are already marked complete. The cache flag
	/// comes from load time.
	/// </summary>
	void CheckAchivs(AchievementData achiv)
	{
        if (loaded)
        {
            foreach (IosAchivsData a in AllAchivs)
            {
                if (achiv.id == a.Id)
                {
                    if (a.Complate && MainAchivController.AchieveComplete_Sprite != null)
                    {
                        MainAchivController.AchieveComplete_Sprite(a.Title, a.MainImage);
                    }
                    break;
                }
            }
        }
	}

	void LoadAllAchivments()
	{
		// Descriptions are paired with achievements by index, so both lists must come back in the
		// same order and descriptions must not outnumber achievements.
		Social.LoadAchievements(achievements =>
		                        {
			if (achievements.Length > 0)
			{
				Social.LoadAchievementDescriptions(descriptions =>
				                                   {
					if (descriptions.Length > 0){
						for (int i = 0; i < descriptions.Length; i++)
						{
                            AllAchivs.Add(new IosAchivsData(descriptions[i].title, achievements[i].id, descriptions[i].image, achievements[i].completed));
						}
						// Set only after a non-empty load. An empty result leaves the flag false,
						// so the next instance retries.
						loaded = true;
					}else{
						Debug.Log("Failed to load achievement descriptions");
					}
				});
			}
			else 
			{
				Debug.Log("No achievements returned");
			}
		});
	}
}
