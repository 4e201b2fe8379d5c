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

	public static void EnableMusic(bool enabled)
	{
		AudioController.MuteStreams(StreamGroup.MUSIC, !enabled, true);
	}

	/// <summary>
	/// Sounds are the effects and the voice.
	/// </summary>
	public static void EnableSounds(bool enabled)
	{
		AudioController.MuteStreams(StreamGroup.FX, !enabled, true);
		AudioController.MuteStreams(StreamGroup.VOICE, !enabled, true);
	}

	public static void EnableVibro(bool enabled)
	{
		PlayerPrefs.SetInt(VibroKey, enabled ? 1 : 0);
	}

	public static void SetMusicVol(float volume)
	{
		AudioController.SetMusicVolume(volume);
	}
}
