// Stand-in for the engine's audio (AudioClip, AudioSource, AudioListener), for the game's scripts
// to build and run without the engine. Nothing is heard: a clip is a name and a length, and a
// source keeps what it plays and for how long. A source advances in its Update (the engine stand-in
// sends Update to every active, enabled Behaviour) by unscaled time times pitch, as audio is not
// slowed by Time.timeScale; it stops when its clip runs out unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        /// <summary>Stand-in only: the length given to a clip made without one (Resources.Load).</summary>
        public const float DefaultLength = 2f;

        private float m_Length = DefaultLength;

        public AudioClip()
        {
        }

        /// <summary>Stand-in only: a blank clip of the given length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name ?? "";
            m_Length = Mathf.Max(0f, length);
        }

        /// <summary>Stand-in only: a blank clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip(name, length);
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    public partial class AudioListener : Behaviour
    {
        /// <summary>Master volume, 0..1.</summary>
        public static float volume = 1f;

        /// <summary>While set, every source stands still.</summary>
        public static bool pause = false;
    }

    /// <summary>
    /// The stand-in's own base of AudioSource and VideoPlayer: with playOnAwake they play their clip
    /// when first started and each time they are enabled again; disabled, they stop; each frame
    /// they advance by real time.
    /// </summary>
    public abstract class ClipPlayer : Behaviour
    {
        private bool m_Started;
        public bool playOnAwake = true;

        protected abstract bool HasClip { get; }
        /// <summary>Playing, or about to.</summary>
        protected abstract bool IsBusy { get; }
        public abstract void Play();
        public abstract void Stop();
        public abstract void Advance(float dt);

        private void Start()
        {
            m_Started = true;
            if (playOnAwake && HasClip && !IsBusy)
                Play();
        }

        private void OnEnable()
        {
            if (m_Started && playOnAwake && HasClip)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            Advance(Time.unscaledDeltaTime);
        }
    }

    public partial class AudioSource : ClipPlayer
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Time;
        private bool m_Playing;
        private bool m_Paused;
        // Remaining seconds of each clip fired with PlayOneShot.
        private readonly List<float> m_OneShots = new List<float>();

        public float pitch = 1f;
        public bool loop = false;
        public bool mute = false;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(m_Clip, value))
                    return;
                // Changing the clip stops what played; Play starts the new one from its beginning.
                m_Clip = value;
                m_Time = 0f;
                m_Playing = false;
                m_Paused = false;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>Whether the clip or a one-shot is sounding (false while paused).</summary>
        public bool isPlaying
        {
            get { return (m_Playing || m_OneShots.Count > 0) && !m_Paused; }
        }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = m_Clip == null ? 0f : Mathf.Clamp(value, 0f, m_Clip.length); }
        }

        /// <summary>Plays the clip from its beginning (or from a time set while stopped).</summary>
        public override void Play()
        {
            if (m_Clip == null)
                return;
            if (m_Playing || m_Paused)
                m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
            if (m_Time >= m_Clip.length)
                m_Time = 0f;
        }

        /// <summary>Sounds clip once alongside whatever plays; clip, time and loop are left alone.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
                return;
            m_OneShots.Add(clip.length);
            m_Paused = false;
        }

        public override void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        public void Pause()
        {
            if (m_Playing || m_OneShots.Count > 0)
                m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        /// <summary>Stand-in only: what a listener would hear, 0..1 (0 when muted or silent).</summary>
        public float audibleVolume
        {
            get { return isPlaying && !mute ? m_Volume * AudioListener.volume : 0f; }
        }

        protected override bool HasClip => m_Clip != null;
        protected override bool IsBusy => m_Playing;

        /// <summary>Stand-in only: moves playback on by dt seconds of real time.</summary>
        public override void Advance(float dt)
        {
            if (m_Paused || AudioListener.pause || dt <= 0f)
                return;
            float step = dt * Mathf.Abs(pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                m_OneShots[i] -= step;
                if (m_OneShots[i] <= 0f)
                    m_OneShots.RemoveAt(i);
            }
            if (!m_Playing || m_Clip == null)
                return;
            m_Time += step;
            float length = m_Clip.length;
            if (m_Time < length)
                return;
            if (loop && length > 0f)
            {
                m_Time %= length;
                return;
            }
            m_Playing = false;
            m_Time = 0f;
        }
    }
}
