/*
 * Timeline track subclass with its own track color that accepts the DalmeRa AudioPlayClip and
 * AudioPlayName clips.
 */
using OBTAVEL.Audio;
using OBTAVEL.Playables;
using UnityEngine;
using UnityEngine.Timeline;

namespace DalmeRa 
{
	[TrackColor(0.4f, 0.05f, 0.77f)]
	[TrackClipType(typeof(AudioPlayClip))]
	[TrackClipType(typeof(AudioPlayName))] 
	public class AudioPlayTrack : OBTAVEL.Playables.AudioPlayTrack
    {
    }
}
