using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// A stream group: the sounds that play in it, with the group's volume and mute. A mute saved
	/// with the settings is kept in PlayerPrefs and read back when the group is made.
	/// </summary>
	public class AudioStreamContainer
	{
		private readonly StreamGroup group;
		private readonly List<PlayingSound> sounds = new List<PlayingSound>();
		private float volume = 1f;
		private bool muted;

		public AudioStreamContainer(StreamGroup group, bool solo)
		{
			this.group = group;
			Solo = solo;
			muted = PlayerPrefs.GetInt(MuteKey, 0) == 1;
		}

		private string MuteKey
		{
			get { return "AudioMute_" + group; }
		}

		/// <summary>
		/// In solo mode one sound plays at a time: the next stops the others.
		/// </summary>
		public bool Solo { get; private set; }

		public bool IsMuted
		{
			get { return muted; }
		}

		public float Volume
		{
			get { return volume; }
			set
			{
				volume = Mathf.Clamp01(value);
				Apply();
			}
		}

		public void Mute(bool param, bool save_settings = false)
		{
			muted = param;
			if (save_settings)
				PlayerPrefs.SetInt(MuteKey, param ? 1 : 0);
			Apply();
		}

		/// <summary>
		/// Stops the sounds of that name and returns how many were stopped.
		/// </summary>
		public int StopSound(string snd_name)
		{
			List<PlayingSound> stopped = sounds.FindAll(s => s.HasName(snd_name));
			foreach (PlayingSound sound in stopped)
			{
				sound.Stop();
				sounds.Remove(sound);
			}
			return stopped.Count;
		}

		public void StopSounds()
		{
			foreach (PlayingSound sound in sounds.ToArray())
				sound.Stop();
			sounds.Clear();
		}

		public bool IsSoundPlaying(string snd_name)
		{
			return sounds.Exists(s => s.HasName(snd_name) && s.IsPlaying);
		}

		internal void Add(PlayingSound sound)
		{
			if (Solo)
				StopSounds();
			sounds.Add(sound);
			sound.Apply(volume, muted);
		}

		internal bool Uses(AudioSource src)
		{
			return sounds.Exists(s => s.Source == src);
		}

		/// <summary>
		/// Forgets the sound on src, without stopping the source.
		/// </summary>
		internal void Drop(AudioSource src)
		{
			sounds.RemoveAll(s => s.Source == src);
		}

		internal void Tick(float dt)
		{
			foreach (PlayingSound sound in sounds.ToArray())
				if (!sound.Tick(dt))
					sounds.Remove(sound);
		}

		private void Apply()
		{
			foreach (PlayingSound sound in sounds)
				if (sound.Source != null)
					sound.Apply(volume, muted);
		}
	}
}
