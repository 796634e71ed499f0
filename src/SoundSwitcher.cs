/*
 * Makes a sound source follow the sound setting and silences it on pause, win or lose in game
 * scenes. Awake subscribes handlers to RFSettings.soundSwitched and the GameGuiEventAggregator
 * events. OnDestroy removes them so the events no longer reach a destroyed object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundSwitcher : MonoBehaviour
{
    private AudioSource soundSource;

    private bool game;

    private void Awake()
    {
        soundSource = GetComponent<AudioSource>();
        RFSettings.soundSwitched += Switch;
        GameGuiEventAggregator.Pause += SetVolumeToZero;
        GameGuiEventAggregator.Lose += SetVolumeToZero;
        GameGuiEventAggregator.Win += SetVolumeToZero;
    }

    private void Start()
    {
        Switch(RFSettings.IsSoundEnabled);
        // game becomes true only in scenes whose name contains "game", and only from Start onward,
        // so events before then leave the volume unchanged.
        if (SceneManager.GetActiveScene().name.Contains("game"))
        {
            game = true;
        }
    }

    private void Switch(bool enabled)
    {
        if (enabled)
        {
        }
        else
        {
            // The source is paused before being disabled, and re-enabling it does not call Play
            // here.
            soundSource.Pause();
        }
        soundSource.enabled = enabled;
    }

    private void OnDestroy()
    {
        RFSettings.soundSwitched -= Switch;
        GameGuiEventAggregator.Pause -= SetVolumeToZero;
        GameGuiEventAggregator.Lose -= SetVolumeToZero;
        GameGuiEventAggregator.Win -= SetVolumeToZero;
    }

    public void SetVolumeToZero()
    {
        if (game && soundSource.volume > 0f)
        {
            soundSource.volume = 0f;
        }
    }
}
