/*
 * Cycles a UI Image through the Frames sprites as a looping animation while the component is
 * enabled. OnEnable builds the two wait objects and starts a coroutine that restarts itself after
 * each full pass. DisableAnimation stops the loop and leaves the first frame showing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AnimatedImage : MonoBehaviour {

	public float FrameDelay;
	public float AnimationDelay;
	WaitForSeconds frameDelay;
	WaitForSeconds animationDelay;

	public Sprite[] Frames;
	Image img;
	Coroutine animationRoutine;

	// Use this for initialization
	void Awake ()
	{
		img = GetComponent<Image>();
	}

	void OnEnable ()
	{
		// The WaitForSeconds objects are rebuilt from the public delays on every enable, so delays
		// edited in the inspector apply from the next enable. Example: 4 frames, FrameDelay 0.1
		// and AnimationDelay 1 give one cycle every 1.4 seconds.
		frameDelay = new WaitForSeconds(FrameDelay);
		animationDelay = new WaitForSeconds(AnimationDelay);
		animationRoutine = StartCoroutine(animation_());
	}

	public void DisableAnimation ()
	{
		// Disabling a MonoBehaviour does not stop its coroutines, so the running one is stopped
		// here. Frames must hold at least one sprite.
		if (animationRoutine != null)
			StopCoroutine(animationRoutine);
		img.sprite = Frames[0];
		this.enabled = false;
	}

	IEnumerator animation_ ()
	{
		for (byte i = 0; i < Frames.Length; i++)
		{
			img.sprite = Frames[i];
			yield return frameDelay;
		}
		yield return animationDelay;

		// A coroutine keeps running on a disabled component, so the next pass starts only while
		// the component is still enabled.
		if (this.enabled)
		animationRoutine = StartCoroutine(animation_());
	}
}
