using OBTAVEL;
using UnityEngine;

/// <summary>
/// The player's switches: music and sounds are the mute of their stream groups, saved with the
/// settings; vibration is kept in PlayerPrefs.
/// </summary>
public static class GameSettings
{
	private const string VibroKey = "VibroEnabled";

	public static bool IsMusicEnabled()
	{
		return !AudioController.GetGroup(StreamGroup.MUSIC).IsMuted;
	}

	public static bool IsSoundsEnabled()
	{
		return !AudioController.GetGroup(StreamGroup.FX).IsMuted;
	}

	public static bool IsVibroEnabled()
	{
		return PlayerPrefs.GetInt(VibroKey, 1) == 1;
	}

	public static void EnableMusic(bool param)
	{
		AudioController.MuteStreams(StreamGroup.MUSIC, !param, true);
	}

	/// <summary>
	/// Sounds are the effects and the voice.
	/// </summary>
	public static void EnableSounds(bool param)
	{
		AudioController.MuteStreams(StreamGroup.FX, !param, true);
		AudioController.MuteStreams(StreamGroup.VOICE, !param, true);
	}

	public static void EnableVibro(bool param)
	{
		PlayerPrefs.SetInt(VibroKey, param ? 1 : 0);
	}

	public static void SetMusicVol(float volume)
	{
		AudioController.SetMusicVolume(volume);
	}
}
