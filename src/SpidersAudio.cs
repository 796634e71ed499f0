using UnityEngine;

public class SpidersAudio : MonoBehaviour
{
	[SerializeField] AudioClip[] Step;
	[SerializeField] AudioClip UltimateAttack;

	int stepCounter;

	public float stepVolume = 0.5f;

	/// <summary>
	/// Playback cycles through every clip, starting from index 1; an empty array throws.
	/// </summary>
	public void PlayStep()
	{
		stepCounter++;
		if (stepCounter >= Step.Length)
		{
			stepCounter = 0;
		}

		SoundPlayer.Instance.Play(Step[stepCounter], stepVolume);
	}

	public void PlayUltimateAttack()
	{
		// Volume above 1 makes this louder than the default steps.
		SoundPlayer.Instance.Play(UltimateAttack, 1.3f);
	}
}
