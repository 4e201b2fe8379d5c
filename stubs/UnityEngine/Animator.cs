// Stand-in for the engine's Animator, for the game's scripts to build and run without the engine.
// There is no animation graph: the animator keeps its parameters (so they can be read back with
// GetInteger, GetBool, GetFloat; a set trigger reads back as true until reset), the state last
// asked for with Play, and how long that state has run.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public partial class Animator : Behaviour
    {
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private string m_State = "";
        private float m_StateTime;

        public float speed = 1f;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }

        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void ResetTrigger(string name) { m_Bools[name] = false; }

        /// <summary>Enters the named state from its start.</summary>
        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName ?? "";
            m_StateTime = 0f;
        }

        /// <summary>Stand-in only: the state last entered with Play ("" for none).</summary>
        public string currentStateName
        {
            get { return m_State; }
        }

        /// <summary>Stand-in only: seconds the current state has run (scaled by speed, and by
        /// Time.timeScale unless updateMode is UnscaledTime).</summary>
        public float currentStateTime
        {
            get { return m_StateTime; }
        }

        private void Update()
        {
            float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            m_StateTime += dt * speed;
        }
    }
}
