/*
 * Empty subclass of OBTAVEL.Playables.AudioPlayName, declaring the clip type under DalmeRa.
 */
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.Playables;

namespace DalmeRa
{
	public class AudioPlayName : OBTAVEL.Playables.AudioPlayName
    {
	}
}
