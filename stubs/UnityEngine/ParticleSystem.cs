// Stand-in for the engine's ParticleSystem, for the game's scripts to build and run without the
// engine. No particles are made: the system keeps whether it plays, is paused or stopped, and for
// how long it has run. It plays on its own when enabled if playOnAwake (as effects do when their
// object is switched on), runs on scaled time in its Update (the engine stand-in sends Update to
// every active, enabled Behaviour; in the engine it is a plain Component), and a system that does
// not loop stops once its duration has passed.
namespace UnityEngine
{
    public partial class ParticleSystem : Behaviour
    {
        /// <summary>A colour, or a range between two, that particles start with.</summary>
        [System.Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;
            public Color color
            {
                get { return colorMax; }
                set { colorMin = value; colorMax = value; }
            }

            public MinMaxGradient(Color color)
            {
                colorMin = color;
                colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        private bool m_Playing;
        private bool m_Paused;
        private bool m_Started;
        private float m_Time;

        public bool loop = true;
        public bool playOnAwake = true;
        /// <summary>Seconds one cycle lasts.</summary>
        public float duration = 5f;
        public MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public bool isPaused
        {
            get { return m_Paused; }
        }

        public bool isStopped
        {
            get { return !m_Playing && !m_Paused; }
        }

        /// <summary>Seconds into the current cycle.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = Mathf.Max(0f, value); }
        }

        /// <summary>Starts, or resumes a paused system.</summary>
        public void Play()
        {
            if (m_Paused)
            {
                m_Paused = false;
                return;
            }
            if (!m_Playing)
                m_Time = 0f;
            m_Playing = true;
        }

        public void Pause()
        {
            if (m_Playing)
                m_Paused = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        /// <summary>Removes what was emitted; the play state is left alone.</summary>
        public void Clear()
        {
        }

        private void Start()
        {
            m_Started = true;
            if (playOnAwake && !m_Playing)
                Play();
        }

        private void OnEnable()
        {
            if (m_Started && playOnAwake)
            {
                Stop();
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
            m_Time = 0f;
        }

        private void Update()
        {
            if (!m_Playing || m_Paused)
                return;
            m_Time += Time.deltaTime;
            if (m_Time < duration)
                return;
            if (loop && duration > 0f)
                m_Time %= duration;
            else
                Stop();
        }
    }
}
