/*
 * Gives InitializeSceneOfferAttribute-marked InterstitialAdsBaseOffer a fixed scene set through
 * ScenesList: None, MainMenu, RateMeScene, PurchaseMeNew, HomeADSBox and the two tutorial scenes.
 * The set is built once in the constructor, and every call returns the same instance, so any
 * change a caller makes to it persists.
 */
using System.Collections.Generic;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.SceneManagement
{
	[InitializeSceneOfferAttribute]
	public class InterstitialAdsOffer : InterstitialAdsBaseOffer
	{
		readonly HashSet<string> not_allowed_interstitial;

		public InterstitialAdsOffer() {
			not_allowed_interstitial = new HashSet<string>();
			Utils.Add(not_allowed_interstitial, Scenes.None);
			Utils.Add(not_allowed_interstitial, Scenes.MainMenu);
			Utils.Add(not_allowed_interstitial, Scenes.RateMeScene);
			Utils.Add(not_allowed_interstitial, Scenes.PurchaseMeNew);
			Utils.Add(not_allowed_interstitial, Scenes.HomeADSBox);
			Utils.Add(not_allowed_interstitial, Scenes.FinalBattleTutorial);
			Utils.Add(not_allowed_interstitial, Scenes.RunnerTutorial);
		}

		public override HashSet<string> ScenesList() {
			return not_allowed_interstitial;
		}
	}
}
