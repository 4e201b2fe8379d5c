/*
 * Static facade over the audio stream groups. Each method either looks up a group by its
 * StreamGroup value or builds a sound through the fluent Play handler and starts it. The obsolete
 * members keep older call signatures working by forwarding to the newer ones, with argument order
 * or method names adjusted. Overloads that take a custom AudioSource return the float from
 * Start(custom_src), while the others return the PlayingSound from Start().
 */
using OBTAVEL.Audio;

namespace OBTAVEL
{
	public class AudioController : AudioControllerBase 
	{
		/// <summary>
		/// Same as SetStreamsVolume(group, volume); only the parameter order differs.
		/// </summary>
		[System.Obsolete]
		public static void SetStreamsVolume (float volume, StreamGroup group) 
		{
			SetStreamsVolume(group,volume);
		}

		[System.Obsolete("Is deprecated. Use MuteStreams for specific group.")]
		public static void EnableMusic (bool param)
        {
            // Muting is the inverse of param, and true is passed as the second Mute argument, the
            // one MuteStreams names save_settings.
            GetGroup(StreamGroup.MUSIC).Mute(!param, true);
        }

        /// <summary>
        /// Spit Out stream volume in smth like SoundGroup
        /// </summary>
        [System.Obsolete("Renamed to GetGroupVolume")]
        public static float GetStreamVolume (StreamGroup group)
		{
			return GetGroupVolume(group);
		}

		/// <summary>
		/// Spit out deprecated.
		/// </summary>
		[System.Obsolete ("You can use SetSoundVolume or SetMusicVolume methods instead.")]
		protected static void SetStreamsVolume (float volume, bool is_music) 
		{
            // A true is_music sets the music volume, and false sets the sounds volume.
            if (is_music)
                SetMusicVolume(volume);
    		else 
                SetSoundsVolume(volume);
		}

		/// <summary>
		/// Spit out deprecated.
		/// </summary>
		[System.Obsolete ("Better use Play() method with AudioHandler")]
		public static float PlaySound (
			UnityEngine.AudioClip clip, UnityEngine.AudioSource custom_src, StreamGroup group, 
			float volume_override = 1f,	bool loop = false, float pitch = 1f, System.Action on_complete = null
			) 
		{
            return Play(clip).Group(group).Volume(volume_override).Loop(loop).Pitch(pitch).OnComplete(on_complete).Start(custom_src);
		}

		/// <summary>
		/// Spit out deprecated.
		/// </summary>
		[System.Obsolete ("Better use Play() method with AudioHandler")]
		public static float PlaySound (
			string snd_name, UnityEngine.AudioSource custom_src, StreamGroup group = StreamGroup.FX,
			float volume_override = 1f,	bool loop = false, float pitch = 1f, System.Action on_complete = null
			) 
		{
			return Play(snd_name).Group(group).Volume(volume_override).Loop(loop).Pitch(pitch).OnComplete(on_complete).Start(custom_src);
		}

		/// <summary>
		/// Spit out deprecated.
		/// </summary>
		[System.Obsolete ("Better use Play() method with AudioHandler")]
		public static float PlaySound (
            UnityEngine.AudioClip[] clips, UnityEngine.AudioSource custom_src, StreamGroup group = StreamGroup.FX,
			float[] intervals = null, float volume_override = 1f, bool loop = false, float pitch = 1f, 
			System.Action on_complete = null
			) 
		{
			return Play(clips).Group(group).Volume(volume_override).Loop(loop).Intervals(intervals).Pitch(pitch).OnComplete(on_complete).Start(custom_src);
		}

		/// <summary>
		/// Spit out deprecated.
		/// </summary>
		[System.Obsolete ("Better use Play() method with AudioHandler")]
		public static float PlaySound (
			string[] snd_name, UnityEngine.AudioSource custom_src, StreamGroup group = StreamGroup.FX, float interval = 0, 
			float volume_override = 1f, bool loop = false, float pitch = 1, System.Action on_complete = null
            ) 
		{
            // The handler is built without intervals, and a positive interval is expanded below
            // into one gap per name.
            AudioHandler handler = Play(snd_name).Group(group).Volume(volume_override).Loop(loop).Pitch(pitch).OnComplete(on_complete);
            if (interval > 0)
            {
                // Example: three names with interval 0.5 give {0.5, 0.5, 0.5}; a zero or negative
                // interval adds no intervals.
                float[] intervals = new float[snd_name.Length];
                for (int i = 0; i < intervals.Length; i++)
                    intervals[i] = interval;
                handler.AddIntervals(intervals);
            }

            return handler.Start(custom_src);
		}

        public static AudioStreamContainer GetGroup(StreamGroup group)
        {
            // Indexes the inherited groups array by the enum's integer value, so each StreamGroup
            // must have a slot there.
            return groups[(int)group];
        }

        public static void SetStreamsVolume(StreamGroup group, float volume)
        {
            GetGroup(group).Volume = volume;
        }

        /// <summary>
        /// save_settings is forwarded to the group's Mute and defaults to false here, whereas
        /// EnableMusic always passes true.
        /// </summary>
        public static void MuteStreams(StreamGroup group, bool param, bool save_settings = false)
        {
            GetGroup(group).Mute(param, save_settings);
        }

        /// <summary>
        ///  Stop a sound and return amount of stopped sounds.
        /// </summary>
        public static int StopSound(string snd_name, StreamGroup group)
        {
            return GetGroup(group).StopSound(snd_name);
        }

        public static void Release(StreamGroup group)
        {
            // Release only stops the group's sounds through StopSounds; it changes neither volume
            // nor mute.
            GetGroup(group).StopSounds();
        }

        public static float GetGroupVolume(StreamGroup group)
        {
            return GetGroup(group).Volume;
        }

        public static bool GetGroupSoloMode(StreamGroup group)
        {
             return GetGroup(group).Solo;   
        }

        public static bool IsSoundPlaying(string snd_name, StreamGroup group)
        {
            return GetGroup(group).IsSoundPlaying(snd_name);
        }

        public static PlayingSound PlaySound(
            UnityEngine.AudioClip clip, StreamGroup group = StreamGroup.FX, 
			float volume_override = 1f,	bool loop = false
            ) 
		{
            // Start() without a custom source returns a PlayingSound handle instead of a float.
            return Play(clip).Group(group).Volume(volume_override).Loop(loop).Start();
        }

        public static PlayingSound PlaySound (
            string snd_name, StreamGroup group = StreamGroup.FX,
			float volume_override = 1f,	bool loop = false
            ) 
		{
            return Play(snd_name).Group(group).Volume(volume_override).Loop(loop).Start();
		}

        public static PlayingSound PlaySound (
            UnityEngine.AudioClip[] clips, StreamGroup group = StreamGroup.FX,
			float[] intervals = null, float volume_override = 1f, bool loop = false
            ) 
		{
            return Play(clips).Group(group).Volume(volume_override).Loop(loop).Intervals(intervals).Start();
		}

        public static PlayingSound PlaySound(
			string[] snd_name, StreamGroup group = StreamGroup.FX, float interval = 0,
			float volume_override = 1f, bool loop = false
            ) 
		{
            AudioHandler handler = Play(snd_name).Group(group).Volume(volume_override).Loop(loop);
            // Same interval expansion as the obsolete string[] overload.
            if (interval > 0)
            {
                float[] intervals = new float[snd_name.Length];
                for (int i = 0; i < intervals.Length; i++)
                    intervals[i] = interval;
                handler.AddIntervals(intervals);
            }
            return handler.Start();
        }
    }
}
