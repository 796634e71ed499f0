/*
 * Holds the achievement backend and the completion callbacks. The static constructor installs
 * GoogleAchivs on first use of the class, and backends raise AchieveComplete_Sprite or
 * AchieveComplete_Url.
 */
using UnityEngine;

using System;

public static class MainAchivController
{
	public static  IAchivContol AchivInterface;

	static bool Inited;
	public static Action<string, Sprite> AchieveComplete_Sprite;
	public static Action<string, string> AchieveComplete_Url;

	static MainAchivController()
	{
		if (!Inited) {
			AchivInterface = new GoogleAchivs ();
            Inited = true;
        }
	}
}
