using UnityEngine;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Methods to get language specific sound
	/// </summary>
    [System.Obsolete("This logic move to LocalizationManager.")]
    public static class LanguageAudio
    {
		/// <summary>
		/// The multilanguage argument is ignored.
		/// </summary>
		public static UnityEngine.AudioClip GetSoundByName(string name, bool multilanguage = true)
		{
            return LocalizationManager.GetSound(name);
		}
	}
}
