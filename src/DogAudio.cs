using UnityEngine;

public class DogAudio : MonoBehaviour
{
	[SerializeField] AudioClip[] Step;

	int stepCounter;

	/// <summary>
	/// The first clip plays only when the array holds a single one; otherwise playback cycles
	/// through indices 1 to Length - 1.
	/// </summary>
	public void PlayStep()
	{
		if (stepCounter >= Step.Length - 1)
		{
			stepCounter = 0;
		}
		stepCounter++;

		SoundPlayer.Instance.Play(Step[stepCounter], 0.5f);
	}
}
