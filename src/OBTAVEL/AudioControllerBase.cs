using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// The stream a sound plays in. The value indexes the groups array.
	/// </summary>
	public enum StreamGroup
	{
		MUSIC,
		FX,
		VOICE,
	}

	/// <summary>
	/// Plays sounds through AudioSources in stream groups (music, effects, voice), each group with
	/// its volume and mute. The sources live on one GameObject kept across scenes; PlayStream plays
	/// on a source the caller gives. Sounds by name are loaded from Resources.
	/// </summary>
	public class AudioControllerBase : MonoBehaviour
	{
		private const string HolderName = "AudioController";

		private static AudioControllerBase instance;

		private AudioStreamContainer[] streamGroups;
		private readonly List<AudioSource> sources = new List<AudioSource>();

		/// <summary>
		/// Made on first use and kept across scenes; made again once it is no longer in the world.
		/// </summary>
		private static AudioControllerBase Instance
		{
			get
			{
				if (instance == null || GameObject.Find(HolderName) != instance.gameObject)
				{
					GameObject holder = new GameObject(HolderName);
					DontDestroyOnLoad(holder);
					instance = holder.AddComponent<AudioControllerBase>();
					// Music plays one at a time: the next replaces it.
					instance.streamGroups = new AudioStreamContainer[]
					{
						new AudioStreamContainer(StreamGroup.MUSIC, true),
						new AudioStreamContainer(StreamGroup.FX, false),
						new AudioStreamContainer(StreamGroup.VOICE, false),
					};
				}
				return instance;
			}
		}

		/// <summary>
		/// The stream groups, indexed by StreamGroup.
		/// </summary>
		protected static AudioStreamContainer[] groups
		{
			get { return Instance.streamGroups; }
		}

		public static AudioHandler Play(AudioClip clip)
		{
			return new AudioHandler(new AudioClip[] { clip }, new string[] { clip != null ? clip.name : null });
		}

		public static AudioHandler Play(string snd_name)
		{
			return Play(new string[] { snd_name });
		}

		public static AudioHandler Play(AudioClip[] clips)
		{
			string[] names = new string[clips.Length];
			for (int i = 0; i < clips.Length; i++)
				names[i] = clips[i] != null ? clips[i].name : null;
			return new AudioHandler(clips, names);
		}

		public static AudioHandler Play(string[] snd_names)
		{
			AudioClip[] clips = new AudioClip[snd_names.Length];
			for (int i = 0; i < snd_names.Length; i++)
				clips[i] = LocalizationManager.GetSound(snd_names[i]);
			return new AudioHandler(clips, snd_names);
		}

		/// <summary>
		/// Background music, looped, in the MUSIC group: it replaces the music that plays.
		/// </summary>
		public static void PlayMusic(string snd_name, AudioSource custom_src = null)
		{
			Play(snd_name).Group(StreamGroup.MUSIC).Loop(true).Start(custom_src);
		}

		/// <summary>
		/// Plays clip on the given source, in the FX group. Returns the clip's length.
		/// </summary>
		public static float PlayStream(AudioSource src, AudioClip clip, bool loop = false)
		{
			return Play(clip).Loop(loop).Start(src);
		}

		/// <summary>
		/// Stops what plays on the given source.
		/// </summary>
		public static void StopStream(AudioSource src)
		{
			foreach (AudioStreamContainer group in groups)
				group.Drop(src);
			src.Stop();
		}

		/// <summary>
		/// Stops every sound but the music.
		/// </summary>
		public static void ReleaseStreams()
		{
			groups[(int)StreamGroup.FX].StopSounds();
			groups[(int)StreamGroup.VOICE].StopSounds();
		}

		public static void SetMusicVolume(float volume)
		{
			groups[(int)StreamGroup.MUSIC].Volume = volume;
		}

		public static void SetSoundsVolume(float volume)
		{
			groups[(int)StreamGroup.FX].Volume = volume;
			groups[(int)StreamGroup.VOICE].Volume = volume;
		}

		/// <summary>
		/// Starts what the handler describes, on custom_src or on a free source of the holder.
		/// </summary>
		internal static PlayingSound StartSound(AudioHandler handler, AudioSource custom_src)
		{
			AudioControllerBase controller = Instance;
			AudioSource src = custom_src;
			if (src == null)
				src = controller.FreeSource();
			else
				// A source plays one sound: a new one on it ends the one before.
				foreach (AudioStreamContainer group in controller.streamGroups)
					group.Drop(src);
			PlayingSound sound = new PlayingSound(handler, src);
			controller.streamGroups[(int)sound.Group].Add(sound);
			sound.Begin();
			return sound;
		}

		private AudioSource FreeSource()
		{
			foreach (AudioSource src in sources)
			{
				bool used = false;
				foreach (AudioStreamContainer group in streamGroups)
					used |= group.Uses(src);
				if (!used)
					return src;
			}
			AudioSource added = gameObject.AddComponent<AudioSource>();
			added.playOnAwake = false;
			sources.Add(added);
			return added;
		}

		private void Update()
		{
			// Audio runs on real time, not slowed by Time.timeScale.
			foreach (AudioStreamContainer group in streamGroups)
				group.Tick(Time.unscaledDeltaTime);
		}
	}
}
