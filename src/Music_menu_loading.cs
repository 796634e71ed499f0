/*
 * Keeps one music player that persists across scene changes. The first instance survives scene
 * loads. On each load, CheckScene plays a randomly chosen menu track in the "menu" and "loading"
 * scenes and pauses the music elsewhere. FadeTrack swaps clips with a volume fade. Update keeps
 * playback in line with RFSettings.IsMusicEnabled while a menu scene is active and no video is
 * flagged. SetWinLoseLoop plays the loading clip after a short delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Music_menu_loading : MonoBehaviour
{
	private AudioSource musicSource;

	public static Music_menu_loading Instance;

	private bool menu;

	public AudioClip[] MenuTrack;

	public AudioClip LoadingTracks;

	private float fadeSpeed = 10f;

	private float musicVolume = 0.3f;

	private AudioClip m_MenuTrack;

	private bool startVideo;

	public IEnumerator CheckScene()
	{
		yield return new WaitForSeconds(0.1f);
		string text;
		if ((text = SceneManager.GetActiveScene().name) != null && (text == "menu" || text == "loading"))
		{
			// A different clip is faded in. The same clip is only resumed, and only when music is
			// enabled.
			if (musicSource.clip != m_MenuTrack)
			{
				StartCoroutine(FadeTrack(m_MenuTrack));
			}
			else if (!musicSource.isPlaying && RFSettings.IsMusicEnabled)
			{
				musicSource.Play();
			}
			menu = true;
		}
		else
		{
			musicSource.Pause();
			menu = false;
		}
	}

	public IEnumerator FadeTrack(AudioClip clip)
	{
		// At 10 volume units per second, reaching or leaving the 0.3 level takes about 0.03 s, so
		// each fade spans only a few frames.
		while (musicSource.volume > 0f)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			musicSource.volume -= Time.deltaTime * fadeSpeed;
		}
		musicSource.clip = clip;
		musicSource.Play();
		while (musicSource.volume < musicVolume)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			musicSource.volume += Time.deltaTime * fadeSpeed;
		}
		// The last step can overshoot 0.3, so the volume is then set exactly.
		musicSource.volume = musicVolume;
	}

	public IEnumerator SetWinLoseLoop()
	{
		yield return new WaitForSeconds(0.4f);
		if (RFSettings.IsMusicEnabled)
		{
			musicSource.clip = LoadingTracks;
			musicSource.Play();
		}
	}

	private void Awake()
	{
		if (Instance == null)
		{
			Object.DontDestroyOnLoad(base.gameObject);
			musicSource = GetComponent<AudioSource>();
			Instance = this;
			SceneManager.sceneLoaded += OnSceneLoaded;
		}
		else
		{
			Object.Destroy(base.gameObject);
		}
		// Integer Random.Range excludes 2, so only the first two MenuTrack clips can be chosen.
		m_MenuTrack = MenuTrack[Random.Range(0, 2)];
	}

	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	// Each scene loaded picks its music.
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		StartCoroutine(CheckScene());
	}

	private void Start()
	{
		musicSource.volume = musicVolume;
	}

	private void DisableSounds()
	{
		startVideo = true;
		musicSource.Pause();
	}

	private void CloseVideo()
	{
		startVideo = false;
	}

	private void Update()
	{
		// While a video is flagged or outside menu scenes, playback is left as it is.
		if (startVideo || !menu)
		{
			return;
		}
		if (!RFSettings.IsMusicEnabled && musicSource.isPlaying)
		{
			musicSource.Pause();
		}
		if (RFSettings.IsMusicEnabled && !musicSource.isPlaying)
		{
			musicSource.Play();
		}
	}
}
