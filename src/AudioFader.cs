/*
 * Fades the sibling AudioSource linearly from From to To over FadeTime seconds, then sets To,
 * optionally stops it, and removes or disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioFader : MonoBehaviour
{
	public bool DestroyOnEnd = true;
	public bool StopOnEnd = false;
	public float From;
	public float To;
	public float FadeTime = 1.5f;
	
	AudioSource s;
	float timer;

	void Start()
	{
		s = GetComponent<AudioSource>();
		s.volume = From;
		
		enabled = true;
	}

	void Update()
	{
		// A zero frame delta, as when the time scale is zero, falls back to the fixed step.
		Process(Time.deltaTime == 0 ? Time.fixedDeltaTime : Time.deltaTime);
	}

	void Process(float delta)
	{
		if (timer > FadeTime)
		{
			s.volume = To;
			if (StopOnEnd)
			{
				s.Stop();
			}
			if (DestroyOnEnd)
			{
				Destroy(this);
			}
			else
			{
				enabled = false;
			}
		}
		else
		{
			s.volume = Mathf.Lerp(From, To, timer / FadeTime);
			timer += delta;
		}
	}
}
