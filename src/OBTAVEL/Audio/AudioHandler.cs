using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// What AudioControllerBase.Play is to play, set up link by link and played with Start.
	/// </summary>
	public class AudioHandler
	{
		internal readonly AudioClip[] clips;
		internal readonly string[] names;
		internal StreamGroup group = StreamGroup.FX;
		internal float volume = 1f;
		internal bool loop;
		internal float pitch = 1f;
		internal System.Action onComplete;
		/// <summary>
		/// The pause after each clip, in seconds.
		/// </summary>
		internal readonly List<float> intervals = new List<float>();

		internal AudioHandler(AudioClip[] clips, string[] names)
		{
			this.clips = clips;
			this.names = names;
		}

		public AudioHandler Group(StreamGroup group)
		{
			this.group = group;
			return this;
		}

		public AudioHandler Volume(float volume)
		{
			this.volume = volume;
			return this;
		}

		public AudioHandler Loop(bool loop)
		{
			this.loop = loop;
			return this;
		}

		public AudioHandler Pitch(float pitch)
		{
			this.pitch = pitch;
			return this;
		}

		public AudioHandler OnComplete(System.Action on_complete)
		{
			onComplete = on_complete;
			return this;
		}

		public AudioHandler Intervals(float[] intervals)
		{
			this.intervals.Clear();
			return AddIntervals(intervals);
		}

		public AudioHandler AddIntervals(float[] intervals)
		{
			if (intervals != null)
				this.intervals.AddRange(intervals);
			return this;
		}

		/// <summary>
		/// Plays on a source of the audio controller.
		/// </summary>
		public PlayingSound Start()
		{
			return AudioControllerBase.StartSound(this, null);
		}

		/// <summary>
		/// Plays on custom_src (on a source of the audio controller when null). Returns the length
		/// of what plays, clips and pauses.
		/// </summary>
		public float Start(AudioSource custom_src)
		{
			return AudioControllerBase.StartSound(this, custom_src).Length;
		}
	}
}
