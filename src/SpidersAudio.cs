using UnityEngine;

public class SpidersAudio : MonoBehaviour
{
	[SerializeField] AudioClip[] Step;
	[SerializeField] AudioClip UltimateAttack;

	int stepCounter;

	public float stepVolume = 0.5f;

	/// <summary>
	/// Step 0 is never played when there are two or more clips; an empty array throws.
	/// </summary>
	public void PlayStep()
	{
		if (stepCounter >= Step.Length - 1)
		{
			stepCounter = 0;
		}
		stepCounter++;

		SoundPlayer.Instance.Play(Step[stepCounter], stepVolume);
	}

	public void PlayUltimateAttack()
	{
		// Volume above 1 makes this louder than the default steps.
		SoundPlayer.Instance.Play(UltimateAttack, 1.3f);
	}
}
