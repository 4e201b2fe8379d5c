// Stand-in for the engine's UnityEngine.Video (VideoClip, VideoPlayer), for the game's scripts to
// build and run without the engine. Nothing is shown: a clip is a name and a length, and a player
// keeps what it plays and how far it got. The player advances in its Update (the engine stand-in
// sends Update to every active, enabled Behaviour) by unscaled time times playbackSpeed, as the
// engine's default time source is not slowed by Time.timeScale.
namespace UnityEngine.Video
{
    public partial class VideoClip : Object
    {
        /// <summary>Stand-in only: the length given to a clip made without one (Resources.Load).</summary>
        public const double DefaultLength = 5.0;

        private double m_Length = DefaultLength;

        public VideoClip()
        {
        }

        /// <summary>Stand-in only: a blank clip of the given length in seconds.</summary>
        public VideoClip(string name, double length)
        {
            this.name = name ?? "";
            m_Length = System.Math.Max(0.0, length);
        }

        /// <summary>Stand-in only: a blank clip of the given length in seconds.</summary>
        public static VideoClip Create(string name, double length)
        {
            return new VideoClip(name, length);
        }

        /// <summary>Seconds.</summary>
        public double length
        {
            get { return m_Length; }
        }
    }

    public partial class VideoPlayer : ClipPlayer
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>Raised when a Prepare (or a Play that had to prepare) is done: one frame later.</summary>
        [field: System.NonSerialized]
        public event EventHandler prepareCompleted;
        /// <summary>Raised when the clip reaches its end (each time round when looping).</summary>
        [field: System.NonSerialized]
        public event EventHandler loopPointReached;

        private VideoClip m_Clip;
        private double m_Time;
        private bool m_Prepared;
        private bool m_Preparing;
        private bool m_PlayWhenPrepared;
        private bool m_Playing;
        private bool m_Paused;

        public bool isLooping = false;
        public float playbackSpeed = 1f;
        /// <summary>Where the frames would be drawn.</summary>
        public RenderTexture targetTexture;

        public VideoClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(m_Clip, value))
                    return;
                // A new clip has to be prepared again; what played stops.
                m_Clip = value;
                m_Time = 0;
                m_Prepared = false;
                m_Preparing = false;
                m_PlayWhenPrepared = false;
                m_Playing = false;
                m_Paused = false;
            }
        }

        public bool isPrepared
        {
            get { return m_Prepared; }
        }

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public bool isPaused
        {
            get { return m_Paused; }
        }

        /// <summary>Seconds into the clip.</summary>
        public double time
        {
            get { return m_Time; }
            set { m_Time = m_Clip == null ? 0 : System.Math.Min(System.Math.Max(0, value), m_Clip.length); }
        }

        /// <summary>Length of the clip in seconds (0 without one).</summary>
        public double length
        {
            get { return m_Clip == null ? 0 : m_Clip.length; }
        }

        /// <summary>Gets the clip ready; prepareCompleted follows on the next frame the player runs.</summary>
        public void Prepare()
        {
            if (m_Clip == null || m_Prepared)
                return;
            m_Preparing = true;
        }

        /// <summary>Plays the clip, preparing it first when needed; resumes when paused.</summary>
        public override void Play()
        {
            if (m_Clip == null)
                return;
            if (m_Paused)
            {
                m_Paused = false;
                return;
            }
            if (m_Playing)
                return;
            if (!m_Prepared)
            {
                m_Preparing = true;
                m_PlayWhenPrepared = true;
                return;
            }
            StartPlaying();
        }

        public void Pause()
        {
            if (m_Playing)
                m_Paused = true;
        }

        /// <summary>Stops and rewinds; the clip must be prepared again.</summary>
        public override void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Preparing = false;
            m_PlayWhenPrepared = false;
            m_Prepared = false;
            m_Time = 0;
        }

        private void StartPlaying()
        {
            m_Playing = true;
            m_Paused = false;
            if (m_Time >= length)
                m_Time = 0;
        }

        protected override bool HasClip => m_Clip != null;
        protected override bool IsBusy => m_Playing || m_PlayWhenPrepared;

        /// <summary>Stand-in only: one frame of dt seconds of real time.</summary>
        public override void Advance(float dt)
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                m_Prepared = true;
                bool play = m_PlayWhenPrepared;
                m_PlayWhenPrepared = false;
                prepareCompleted?.Invoke(this);
                if (play && !m_Playing && m_Prepared)
                    StartPlaying();
                return;
            }
            if (!m_Playing || m_Paused || m_Clip == null || dt <= 0f)
                return;
            m_Time += dt * playbackSpeed;
            double len = m_Clip.length;
            if (m_Time < len)
                return;
            if (isLooping && len > 0)
            {
                m_Time %= len;
                loopPointReached?.Invoke(this);
                return;
            }
            m_Time = len;
            m_Playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}
