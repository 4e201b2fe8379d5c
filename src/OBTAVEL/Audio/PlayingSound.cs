using UnityEngine;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// A sound that plays: its clips one after another on its source, with the pauses between
	/// them, in its stream group.
	/// </summary>
	public class PlayingSound
	{
		private readonly AudioClip[] clips;
		private readonly string[] names;
		private readonly float[] intervals;
		private readonly bool loop;
		private readonly float pitch;
		private readonly System.Action onComplete;
		private int index;
		private float wait;

		public readonly StreamGroup Group;
		public readonly AudioSource Source;
		/// <summary>
		/// The sound's own volume; the source plays it times the group's volume.
		/// </summary>
		public readonly float Volume;

		internal PlayingSound(AudioHandler handler, AudioSource source)
		{
			clips = handler.clips;
			names = handler.names;
			intervals = handler.intervals.ToArray();
			loop = handler.loop;
			pitch = handler.pitch;
			onComplete = handler.onComplete;
			Group = handler.group;
			Volume = handler.volume;
			Source = source;
		}

		/// <summary>
		/// Seconds of clips and pauses, once through.
		/// </summary>
		public float Length
		{
			get
			{
				float length = 0f;
				for (int i = 0; i < clips.Length; i++)
					length += (clips[i] != null ? clips[i].length : 0f) + Interval(i);
				return length;
			}
		}

		public bool IsPlaying { get; private set; }

		public bool HasName(string snd_name)
		{
			return System.Array.IndexOf(names, snd_name) >= 0;
		}

		public void Stop()
		{
			IsPlaying = false;
			if (Source != null)
				Source.Stop();
		}

		internal void Apply(float group_volume, bool mute)
		{
			Source.volume = Volume * group_volume;
			Source.mute = mute;
		}

		internal void Begin()
		{
			IsPlaying = true;
			index = 0;
			PlayClip();
		}

		/// <summary>
		/// Moves the sound on by dt seconds; false once it is over (OnComplete is told) or its
		/// source is gone.
		/// </summary>
		internal bool Tick(float dt)
		{
			if (!IsPlaying || Source == null)
				return false;
			if (wait > 0f)
			{
				wait -= dt;
				if (wait <= 0f)
					PlayClip();
				return true;
			}
			if (Source.isPlaying)
				return true;
			float interval = Interval(index);
			index++;
			if (index >= clips.Length)
			{
				if (!loop)
				{
					IsPlaying = false;
					if (onComplete != null)
						onComplete();
					return false;
				}
				index = 0;
			}
			wait = interval;
			if (wait <= 0f)
				PlayClip();
			return true;
		}

		private float Interval(int i)
		{
			return i < intervals.Length ? intervals[i] : 0f;
		}

		private void PlayClip()
		{
			Source.clip = clips[index];
			// A single clip loops on its source; a row of clips is looped here.
			Source.loop = loop && clips.Length == 1;
			Source.pitch = pitch;
			Source.Play();
		}
	}
}
