using UnityEngine;

/// <summary>
/// The music player's settings that every music source follows: the volume factor and whether
/// tracks wait through pauses and stop at the session's end. A finished track is not replaced.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer Instance;

    public bool OnPauseWait = true;
    public bool OnEndStop = true;
    public float Volume = 1f;

    void Awake()
    {
        Instance = this;
    }

    public void OnTrackEnd(CustomMusicSource source)
    {
    }
}
