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
			// The sprite uses a 200x200 rect from the origin, cut to the texture when it is smaller;
			// a missing texture gives no sprite.
			MainImage = mainImage == null ? null : Sprite.Create(mainImage, new Rect (0, 0, Mathf.Min(200, mainImage.width), Mathf.Min(200, mainImage.height)), Vector2.zero);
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
				// Progress is summed locally. The platform is told as soon as the total reaches
				// max_progress, by the call that crosses the limit.
				if (achiv.current_progress < achiv.max_progress)
				{
					achiv.current_progress = incremental_points; // the setter adds to the saved total
				}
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
			}
		}
	}

	int SetIosCurrentProgress(AchievementData achiv)
	{
		return Mathf.FloorToInt((float)((achiv.current_progress / achiv.max_progress) * 100));
	}

	/// <summary>
	/// Marks the cached entry complete, now that the platform has confirmed it, and shows its popup.
	/// </summary>
	void CheckAchivs(AchievementData achiv)
	{
        if (loaded)
        {
            foreach (IosAchivsData a in AllAchivs)
            {
                if (achiv.id == a.Id)
                {
                    a.Complate = true;
                    if (MainAchivController.AchieveComplete_Sprite != null)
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
		// Each description is paired with the achievement of its id; achievements load only once
		// progress was reported, so a description without one is not complete.
		Social.LoadAchievements(achievements =>
		                        {
			if (achievements.Length > 0)
			{
				Social.LoadAchievementDescriptions(descriptions =>
				                                   {
					if (descriptions.Length > 0){
						for (int i = 0; i < descriptions.Length; i++)
						{
                            IAchievement achievement = System.Array.Find(achievements, a => a.id == descriptions[i].id);
                            AllAchivs.Add(new IosAchivsData(descriptions[i].title, descriptions[i].id, descriptions[i].image, achievement != null && achievement.completed));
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
