using UnityEngine;

public class DogAudio : MonoBehaviour
{
	[SerializeField] AudioClip[] Step;

	int stepCounter;

	/// <summary>
	/// Playback cycles through every clip, starting from index 1 (or 0 when there is only one).
	/// </summary>
	public void PlayStep()
	{
		stepCounter++;
		if (stepCounter >= Step.Length)
		{
			stepCounter = 0;
		}

		SoundPlayer.Instance.Play(Step[stepCounter], 0.5f);
	}
}
