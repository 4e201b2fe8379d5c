using System.Collections.Generic;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Scenes listed here are the ones where interstitials are not allowed; the base offer reads
	/// them through ScenesList.
	/// </summary>
	[InitializeSceneOfferAttribute]
	public class InterstitialAdsOffer : InterstitialAdsBaseOffer
	{
		readonly HashSet<string> not_allowed_interstitial;

		/// <summary>
		/// Scenes are stored by their string form, so a lookup must use the scene name, not the
		/// enum value.
		/// </summary>
		public InterstitialAdsOffer() {
			HashSet<string> hashSet = new HashSet<string>();
			Utils.Add(hashSet, Scenes.None);
			Utils.Add(hashSet, Scenes.MainMenu);
			Utils.Add(hashSet, Scenes.RateMeScene);
			Utils.Add(hashSet, Scenes.PurchaseMeNew);
			Utils.Add(hashSet, Scenes.HomeADSBox);
			Utils.Add(hashSet, Scenes.FinalBattleTutorial);
			Utils.Add(hashSet, Scenes.RunnerTutorial);
			not_allowed_interstitial = hashSet;
		}

		/// <summary>
		/// Returns the live set rather than a copy, so callers share this instance.
		/// </summary>
		public override HashSet<string> ScenesList() {
			return not_allowed_interstitial;
		}
	}
}
