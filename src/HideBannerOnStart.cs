/*
 * A static flag hides the banner on the first Awake after the program loads; later Awakes show it
 * only in online mode.
 */
using UnityEngine;

public class HideBannerOnStart : MonoBehaviour
{
	public GameObject BannerController;

	private static bool start = true;
	
	void Awake()
	{	
		if (start)
		{
			start = false;
			BannerController.SetActive(false);
		}
		else if (LoginToServer.GameMode == LoginToServer.GameModes.Online)
		{
			BannerController.SetActive(true);
		}
	}
}
