// Stand-in for UnityEngine.AudioSource and AudioClip: no sound is made; a source is playing from Play
// until it is stopped or its clip's length of game time (Time.time) has passed.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>Seconds. Settable here because there are no sound files: a test gives a clip its length.</summary>
        public float length { get; set; }
    }

    public partial class AudioSource : Behaviour
    {
        private enum State { Stopped, Playing, Paused }

        private AudioClip m_Clip;
        private State m_State;
        private float m_Start;      // Time.time at which the clip's position 0 lies while playing
        private float m_Position;   // position while paused or stopped
        private float m_OneShotEnd;

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>Giving another clip stops the source.</summary>
        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                if (value == m_Clip) return;
                Stop();
                m_Clip = value;
            }
        }

        private float Length => m_Clip != null ? m_Clip.length : 0f;

        private bool ClipRunning => m_State == State.Playing && Time.time - m_Start < Length;

        public bool isPlaying => isActiveAndEnabled && (ClipRunning || Time.time < m_OneShotEnd);

        /// <summary>Playback position in seconds; 0 once the clip has ended.</summary>
        public float time
        {
            get => m_State == State.Playing ? (ClipRunning ? Time.time - m_Start : 0f) : m_Position;
            set
            {
                float t = System.Math.Clamp(value, 0f, Length);
                if (m_State == State.Playing) m_Start = Time.time - t;
                else m_Position = t;
            }
        }

        /// <summary>Starts the clip: a playing source restarts, a paused one resumes.</summary>
        public void Play()
        {
            if (m_Clip == null) return;
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_State == State.Playing) m_Position = 0f;
            m_Start = Time.time - m_Position;
            m_State = State.Playing;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_OneShotEnd = System.Math.Max(m_OneShotEnd, Time.time + clip.length);
        }

        public void Stop()
        {
            m_State = State.Stopped;
            m_Position = 0f;
            m_OneShotEnd = 0f;
        }

        public void Pause()
        {
            if (m_State != State.Playing) return;
            m_Position = time;
            m_State = State.Paused;
        }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable() => Stop();
    }
}
