/*
 * A coroutine samples the frame rate and builds a label with the current, minimum and maximum
 * values, or "Pause" when the time scale is not 1; the rect is scaled from screen fractions.
 */
using System.Collections;
using UnityEngine;

//Display fps
public class SimpleFpsCounter : MonoBehaviour
{
	public Rect InfoRect = new Rect(0.01f, 0.01f, 0.25f, 0.1f);
	public int Depth = -100;
	public float RefreshRate = 0.1f;
	public float FontSize = 32;
	public Color FontColor = Color.red;

	Rect infoRect;
	string label = string.Empty;
	int count;
	int min = int.MaxValue;
	int max = int.MinValue;
	GUIStyle style = new GUIStyle();

	void Awake()
	{
		infoRect = ConvertRect(InfoRect);
		style.fontSize = 32;
		style.fontStyle = FontStyle.Bold;
		
	}
	
	Rect ConvertRect(Rect relativeRect)
	{
		return new Rect(Convert(relativeRect.x), Convert(relativeRect.y), Convert(relativeRect.width), Convert(relativeRect.height));
	}

	float Convert(float relative)
	{
		// Fractions scale by the shorter screen side, e.g. 0.25 on 1920x1080 gives 270 pixels.
		return relative * Mathf.Min(Screen.width, Screen.height);
	}

	IEnumerator Start()
	{
		while (true)
		{
			if (Time.timeScale == 1.0f)
			{
				// The loop waits twice, so a reading comes every two RefreshRate intervals.
				yield return new WaitForSeconds(RefreshRate);
				count = Mathf.RoundToInt(1.0f / Time.deltaTime);
				min = Mathf.Min(count, min);
				max = Mathf.Max(count, max);
				label = "FPS: " + count + " (" + min + "-" + max + ")";
			}
			else
			{
				label = "Pause";
			}

			yield return new WaitForSeconds(RefreshRate);
		}
	}
}
