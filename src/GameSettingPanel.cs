/*
 * Binds the music and sound sliders to UserSettings and keeps an on/off icon pair for each in step
 * with its slider value. Start loads both volumes and picks the icons, and the slider callbacks
 * save the volume and an enabled flag. The icon buttons mute by saving the current value and
 * setting 0, then restore that saved value on the next click.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingPanel : MonoBehaviour{

    public GameObject SoundEnable;
    public GameObject SoundDisable;
    
    public GameObject MusicEnable;
    public GameObject MusicDisable;

    public Slider Music;
    public Slider Sound;

    /// <summary>
    /// The last unmuted volume, taken in Start or at the latest mute, which unmuting restores.
    /// </summary>
    private float prevValueMus;
    private float prevValueSound;

    void Start(){

        Music.value = UserSettings.MusicVolume;
        Sound.value = UserSettings.SoundVolume;

        prevValueMus = Music.value;
        prevValueSound = Sound.value;

        // Any value above 0 counts as on; 0 shows the disabled icon.
        if(Music.value > 0){
            MusicEnable.SetActive(true);
            MusicDisable.SetActive(false);
        }else{
            MusicEnable.SetActive(false);
            MusicDisable.SetActive(true);
        }
                
        if(Sound.value > 0){
            SoundEnable.SetActive(true);
            SoundDisable.SetActive(false);
        }else{
            SoundEnable.SetActive(false);
            SoundDisable.SetActive(true);
        }	
    }

    void Update(){
  
    }

    public void SetSoundVolume(){
        UserSettings.SetSoundVolume(Sound.value);

        // Dragging the slider to 0 also clears the enabled flag, and any positive value sets it.
        if(Sound.value > 0){
            UserSettings.SetSoundEnabled(true);
            SoundEnable.SetActive(true);
            SoundDisable.SetActive(false);
        }else{
            UserSettings.SetSoundEnabled(false);
            SoundEnable.SetActive(false);
            SoundDisable.SetActive(true);
        }
    }

    public void SetMusicVolume(){
        UserSettings.SetMusicVolume(Music.value);
        
        if(Music.value > 0){
            UserSettings.SetMusicEnabled(true);
            MusicEnable.SetActive(true);
            MusicDisable.SetActive(false);
        }else{
            UserSettings.SetMusicEnabled(false);
            MusicEnable.SetActive(false);
            MusicDisable.SetActive(true);
        }
    }

    public void SoundButtonClick()
    {
        MySoundPlayer.Instance.Play("click", 1);
        // The visible icon decides the direction: with sound at 0.6, a click stores 0.6 and sets
        // 0, and the next click puts 0.6 back.
        if(SoundEnable.activeSelf){
            prevValueSound = Sound.value;

            UserSettings.SetSoundVolume(0);

            SoundEnable.SetActive(false);
            SoundDisable.SetActive(true);

            Sound.value = 0;
        }else{
            UserSettings.SetSoundVolume(prevValueSound);

            SoundEnable.SetActive(true);
            SoundDisable.SetActive(false);

            Sound.value = prevValueSound;
        }
    }

    public void MusicButtonClick()
    {
        MySoundPlayer.Instance.Play("click", 1);
        // Works like SoundButtonClick, but for music, using prevValueMus.
        if(MusicEnable.activeSelf){
            prevValueMus = Music.value;

            UserSettings.SetMusicVolume(0);

            MusicEnable.SetActive(false); 
            MusicDisable.SetActive(true);

            Music.value = 0;
        }else{
            UserSettings.SetMusicVolume(prevValueMus);

            MusicEnable.SetActive(true);
            MusicDisable.SetActive(false);

            Music.value = prevValueMus;
        }
    }

}
