using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.Localization
{
	/// <summary>
	/// This class is localizing text on its gameobject by current language using provided keyword.
	/// Must be setup manually or via editor.
	/// </summary>
	[UnityEngine.AddComponentMenu("UI/OBTAVEL/Localized Text Enum Key")]
	[RequireComponent(typeof(Text))]
	public class LanguageText : MonoBehaviour
	{
		/// <summary>
		/// The key sent to GetString is the member name, so renaming a member changes the lookup.
		/// </summary>
		public enum AliasNames
		{
			play_btn,
		}

		public AliasNames alias;

		void OnEnable ()
		{
            // Refreshes at once so text is right after being re-enabled, then follows later
            // language loads.
            Refresh ();
			LocalizationManager.OnLanguageLoaded += Refresh;
		}

		void OnDisable ()
		{
			// Unsubscribing keeps the static event from calling disabled objects.
			LocalizationManager.OnLanguageLoaded -= Refresh;
		}

		/// <summary>
		/// The language argument is ignored; it exists to fit the event signature.
		/// </summary>
		public void Refresh (Languages.Language any_lang = default(Languages.Language) )
		{
            GetComponent <Text> ().text = LocalizationManager.GetString(alias.ToString());
		}
	}
}
