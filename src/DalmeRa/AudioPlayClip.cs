/*
 * Empty subclass of OBTAVEL.Playables.AudioPlayClip, declaring the clip type under DalmeRa.
 */
using OBTAVEL.Playables;
using UnityEngine;
using UnityEngine.Playables;

namespace DalmeRa
{
	public class AudioPlayClip : OBTAVEL.Playables.AudioPlayClip
    {
	}
}
