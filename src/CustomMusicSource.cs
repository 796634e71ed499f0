/*
 * Plays one clip on its AudioSource with fades at start and near the clip's end, pausing and
 * resuming on settings changes and on game pause, resume and end events. Each fade is a temporary
 * AudioFader that SetFader replaces. Wait marks a silenced track and wait_time its resume
 * position; stop, set only by Stop, blocks later pauses and resumes.
 */
using UnityEngine;
using AlraTec;

[RequireComponent(typeof(AudioSource))]
public class CustomMusicSource : MonoBehaviour
{
	public AudioClip Clip;
	public bool Fade=true;
	public bool DestroyOnEnd = true;
	public float MaxVolume = 1.0f;
	public float FadeTime= 1.5f;
	public bool DebugMode = false;
	
	AudioSource s;
	AudioFader fader;
	/// <summary>
	/// After a faded pause, this is the clip time at which the fade-out finishes.
	/// </summary>
	float wait_time;
	/// <summary>
	/// While true, Update never destroys the track for not playing.
	/// </summary>
	public bool Wait = false;
	bool stop = false;
	
	void Start()
	{
		SetSource();
		SetStartFade();
		UserSettings.MusicChanged += HandleMusicChanged;
		UserSettings.MusicVolumeChanged += HandleMusicVolumeChanged;
		// Without a MusicPlayer, the track starts even with music off and gets no pause or end
		// events.
		if(MusicPlayer.Instance)
		{
			if(!UserSettings.MusicEnabled)
			{
			    // Music off at start means no fade-in, silence and waiting.
			    if(fader)
			    {
			        Destroy(fader);
			    }
                s.volume = 0;
			    Wait = true;
			}
			if(MusicPlayer.Instance.OnPauseWait)
			{
                AlraTec.AlraTec.PauseEvent += HandlePauseEvent;
                AlraTec.AlraTec.ResumeEvent += HandleResumeEvent;
			}  
            if(MusicPlayer.Instance.OnEndStop)
            {
                SafeAnalytics.EndEvent += HandleEndEvent;
            }   
            HandleMusicVolumeChanged();
            // The start fade rises to the volume the settings give.
            if(fader) fader.To = MaxVolume;
		}
        // Plays even when waiting; a later resume seeks back to wait_time, still 0 here.
        s.Play();
	}
	
	void HandleMusicVolumeChanged ()
	{
			// Needs MusicPlayer.Instance, dereferenced unchecked. E.g. settings 0.8 times player
			// 0.5 gives 0.4. A waiting track stays silent and gets the new volume when it resumes.
			MaxVolume = UserSettings.MusicVolume * MusicPlayer.Instance.Volume;
			if(!Wait) s.volume = MaxVolume;
	}

	void OnDestroy()
	{
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": OnDestroy");
		UserSettings.MusicChanged -= HandleMusicChanged;
		UserSettings.MusicVolumeChanged -= HandleMusicVolumeChanged;
		if(MusicPlayer.Instance)
		{
			if(MusicPlayer.Instance.OnPauseWait)
			{
				AlraTec.AlraTec.PauseEvent -= HandlePauseEvent;
				AlraTec.AlraTec.ResumeEvent -= HandleResumeEvent;
			}
			if(MusicPlayer.Instance.OnEndStop)
			{
				SafeAnalytics.EndEvent -= HandleEndEvent;
			}
		}
	}

	void HandlePauseEvent()
	{
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": PauseEvent");
		// With no menu, or outside its Pause state, a pause event leaves the track playing.
		if(NGameMenu.Instance!=null && NGameMenu.Instance.State == NGameMenu.NGameMenuState.Pause)
		{ 
			if(!Wait) Pause();
		}
	}
	
	void HandleResumeEvent()
	{
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": ResumeEvent");
		// Without a menu, every resume event resumes; Resume does nothing while music is off.
		if(NGameMenu.Instance!=null)
		{
			if(NGameMenu.Instance.State == NGameMenu.NGameMenuState.Normal)
			{ 			
				HandleMusicVolumeChanged();
				if(Wait)Resume();
			}
		}
		else Resume();
	}
	
	void HandleEndEvent()
	{
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": EndEvent");
		if(NGameMenu.Instance!=null)
		{
			Stop();
		}
	}


	void HandleMusicChanged ()
	{
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": MusicChangeEvent");
		// Turning music on resumes a waiting track at full volume with no fade.
		if(UserSettings.MusicEnabled)
		{ 
			if(Wait)
			{ 
			   ForceResume();
			}
		}
		else
		{ 
	       if(!Wait) Pause();
		}
	}
	
	void SetSource()
	{		
		s = GetComponent<AudioSource>(); 
		s.clip = Clip;
		if( s != null) s.spatialBlend = 0.0f;
	}
	
	void SetStartFade()
	{	        
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": Start Fade " + gameObject.name);
		if(Fade)
		{ 	
        	SetFader(0, MaxVolume);
		}
		else 
		{
			s.volume = MaxVolume;
		}
	}
	
	
	void Update()
	{	 
        if(!fader)
        {
    		// Checked only when no fade runs; e.g. a 120 s clip with FadeTime 1.5 starts its end
    		// fade past 118.5 s, and without Fade at the very end.
    		if(s.time > Clip.length - (Fade?FadeTime:0))
    		{
    	        SetEndFade();
    		}
        }
	
		// Covers both the end fade's stop and Stop, since neither leaves Wait set.
		if(!s.isPlaying && !Wait)
		{
		    if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": End play " + gameObject.name);
			if(MusicPlayer.Instance) MusicPlayer.Instance.OnTrackEnd(this);
		    Destroy(gameObject);
		}
	}
	
	void SetEndFade()
	{
		if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": End Fade " + gameObject.name);
		if(Fade)
		{
	        	SetFader(s.volume, 0, true);
		} 
		else
		{
				s.volume = 0;
				s.Stop();
		}
	}
	
	void SetFader(float from, float to, bool stop = false)
	{   
        if(fader) Destroy(fader);
	    // Equal endpoints add no fader; only a requested stop is applied.
	    if(from == to)
	    {
	        if(stop) s.Stop();
	    }
	    else
	    { 
    	        if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": Start fade from " + from + " to " + to + " stop = " + stop);
        	    // The fader's Start sets the source to from on its first frame.
        	    fader = gameObject.AddComponent<AudioFader>();
    			fader.From = from;
    			fader.To = to;
    			fader.FadeTime = FadeTime;
    			fader.StopOnEnd = stop;
        }
	}
	
	void Pause()
	{ 
	    if(stop) return;	
	    if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": Pause " + gameObject.name);
	    if(Fade)
	    {
	   		SetFader(s.volume, 0);
	        // The source keeps playing muted, so e.g. pausing at 40 s with FadeTime 1.5 resumes at
	        // 41.5 s.
	        wait_time = s.time + FadeTime;
	    }
	    else 
	    {
		    s.volume = 0;
		    wait_time = s.time;
	    }
	    Wait = true;
	}
	
	void Resume()
	{   
	     if(stop || !UserSettings.MusicEnabled) return;
	     if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": Resume " + gameObject.name);
	     if(Fade)
	     {
        	 SetFader(0, MaxVolume);
	     }
	     else 
	     {
	     	s.volume = MaxVolume;
	     }
	     s.time = wait_time;
	     Wait = false;
	}
	
	void ForceResume()
	{      
	     if(stop) return;
	     if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": ForceResume " + gameObject.name);
	     // Unlike Resume, there is no fade and no music-setting check.
	     s.volume = MaxVolume;
	     s.time = wait_time;
	     Wait = false;
	}
	
	public void Stop()
	{
        // Setting stop keeps later resumes from undoing the end fade.
        Wait = false;
        stop = true;
        if(DebugMode) CDebug.Log( "CMS " + gameObject.name + ": Stop");
        SetEndFade ();
	}
}
