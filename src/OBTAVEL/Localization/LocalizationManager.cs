using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Texts and sounds for the device's language. A narrator's line is a clip per language in
	/// Resources, named after the line and the language (n-15_Russian); other sounds have one clip,
	/// named after the sound.
	/// </summary>
	public static class LocalizationManager
	{
		/// <summary>
		/// Raised when the texts and voice of a language are taken into use.
		/// </summary>
		public static event System.Action<Languages.Language> OnLanguageLoaded;

		/// <summary>
		/// The texts by key, one per language in the order of Languages.Language.
		/// </summary>
		private static readonly Dictionary<string, string[]> strings = new Dictionary<string, string[]>()
		{
			{ "play_btn", new string[] { "Play", "Играть", "Jugar", "Gioca", "Jogar", "Graj" } },
		};

		/// <summary>
		/// The narrator's lines, n-1 to n-41 (the code names some by a number range).
		/// </summary>
		private static readonly HashSet<string> voices = new HashSet<string>();

		private static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		private static Languages.Language? loaded;

		static LocalizationManager()
		{
			for (int i = 1; i <= 41; i++)
				voices.Add("n-" + i);
		}

		public static string GetString(string key)
		{
			return strings[key][(int)Load()];
		}

		public static AudioClip GetSound(string snd_name)
		{
			Languages.Language language = Load();
			string path = voices.Contains(snd_name) ? snd_name + "_" + language : snd_name;
			AudioClip clip;
			if (!clips.TryGetValue(path, out clip))
			{
				clip = Resources.Load<AudioClip>(path);
				clips[path] = clip;
			}
			return clip;
		}

		/// <summary>
		/// The device's language, taken into use when it is not yet.
		/// </summary>
		private static Languages.Language Load()
		{
			Languages.Language language = Languages.GetLanguage();
			if (loaded != language)
			{
				loaded = language;
				if (OnLanguageLoaded != null)
					OnLanguageLoaded(language);
			}
			return language;
		}
	}
}
