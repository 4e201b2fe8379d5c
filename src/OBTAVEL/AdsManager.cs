/*
 * Routes ad requests from AdsInterop to an ordered list of ad providers and passes provider events
 * back to AdsInterop. StaticAwake loads AdsSettings, builds the provider list from the configured
 * order and hooks the AdsInterop events. The InitAds method, reached through the IAdsManager
 * instance, then subscribes to and initialises each provider. For banner and native ads, every
 * change reruns a selection: the home ads provider if requested and loaded, otherwise the first
 * provider in list order with a loaded ad. Interstitial and rewarded requests try providers in the
 * same order and report closed at once when none has an ad ready.
 */
using OBTAVEL.ADS.Attributes;
using System.Collections.Generic;
using OBTAVEL.Core;
using UnityEngine;
using System;
using OBTAVEL.ADS;

namespace OBTAVEL {
	public class AdsManager : IAdsManager {
		public static Action<string> OnMessageLogged;
		/// <summary>
		/// List order sets priority for every ad type. It is assigned only in SetProviders, so it
		/// is null until that runs.
		/// </summary>
		static List<IAdProvider> ad_providers;
		const AdNetwork HOME_NETWORK = AdNetwork.HomeAds;

		public const float REQUEST_INTERVAL = 10f;
		/// <summary>
		/// Position of the HomeAds provider in ad_providers, or -1 when there is none; in the
		/// editor it always stays -1.
		/// </summary>
		static int home_ads_index = -1;
		static bool banner_use_home_ads;
		static bool native_use_home_ads;
		static bool banner_visible;
		static bool native_visible;
		/// <summary>
		/// AdNetwork.Max means nothing has been recorded yet. The last_* fields change only while
		/// experimental_logic is on.
		/// </summary>
		static AdNetwork last_inter_network = AdNetwork.Max;
		static AdNetwork last_rewarded_network = AdNetwork.Max;
		static string last_inter_adapter;
		static string last_rewarded_adapter;

		[AwakeStatic(false)]
		public static void StaticAwake() {
			AwakeStatic.Done(typeof(AdsManager));
			AdsSettings.Init();
			SetProviders(AdsSettings.GetProvidersList());
			SubscribeListeners();
		}

		/// <summary>
		/// Returns null for any network without a case here, and SetProviders skips those networks.
		/// </summary>
		static IAdProvider GetProvider(AdNetwork net) {
			IAdProvider provider = null;
			switch(net) {
			case AdNetwork.NeatPlug:
				provider = new NeatPlugProvider();
				break;
			case AdNetwork.AdMob:
				provider = new GoogleAdsProvider();
				break;
			case AdNetwork.HomeAds:
				provider = new HomeAdsProvider();
				break;
			case AdNetwork.AdMobHigh:
				provider = new HighGoogleAdsProvider();
				break;
			case AdNetwork.AdMobMid:
				provider = new MidGoogleAdsProvider();
				break;
			}
			return provider;
		}

		static void SubscribeListeners() {
			// The explicit IAdsManager methods, such as InitAds and ShowInterstitial, can be
			// called only through an interface reference like this instance.
			AdsInterop.manager = new AdsManager();
			AdsInterop.OnShowBannerAd += ShowBanner;
			AdsInterop.OnHideBannerAd += HideBanner;
			AdsInterop.OnShowNativeAd += ShowNativeAd;
			AdsInterop.OnHideNativeAd += HideNativeAd;
			AdsInterop.OnRefreshBannerAd += RefreshBannerAd;
			AdsInterop.OnRefreshNativeAd += RefreshNativeAd;
			AdsInterop.OnAdsEnabled += EnableAds;
		}

		static void ShowBanner(bool use_home_ads) {
			LogMessage("ShowBanner: use_home_ads " + use_home_ads);
			banner_visible = true;
			banner_use_home_ads = use_home_ads;
			UpdateBannerAds();
		}

		static void HideBanner() {
			banner_visible = false;
			UpdateBannerAds();
		}

		/// <summary>
		/// Example: providers [AdMob, HomeAds], home index 1, both loaded, use_home_ads true.
		/// Selection starts at 1, the loop never overrides it, and only HomeAds gets
		/// ShowBannerAd(true). When the banner is hidden, every provider gets false.
		/// </summary>
		static void UpdateBannerAds() {
			LogMessage("UpdateBannerAds, banner_visible = " + banner_visible + ", banner_use_home_ads = " + banner_use_home_ads);
			int selected_adaptar = -1;
			if(banner_visible && banner_use_home_ads) {
				IAdProvider home_ads_provider = GetHomeAdsProvider();
				if(home_ads_provider != null && home_ads_provider.IsAdLoaded(AdType.Banner)) {
					selected_adaptar = home_ads_index;
				}
			}
			for(int i = 0; i < ad_providers.Count; i++) {
				if(banner_visible && selected_adaptar < 0 && ad_providers[i].IsAdLoaded(AdType.Banner)) {
					selected_adaptar = i;
				}
				// Called for every provider, so the one shown before is hidden when a different
				// one is chosen.
				ad_providers[i].ShowBannerAd(banner_visible && i == selected_adaptar);
			}
		}

		static void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size) {
			for(int i = 0; i < ad_providers.Count; i++) {
				ad_providers[i].RefreshBannerAd(ad_pos, ad_size);
			}
			UpdateBannerAds();
		}

		static void ShowNativeAd(bool use_home_ads) {
			LogMessage("ShowNativeAd: use_home_ads " + use_home_ads);
			native_visible = true;
			native_use_home_ads = use_home_ads;
			UpdateNativeAds();
		}

		static void HideNativeAd() {
			native_visible = false;
			UpdateNativeAds();
		}

		static void UpdateNativeAds() {
			bool banner_shown = false;
			int selected_adaptar = -1;
			if(native_visible && native_use_home_ads) {
				IAdProvider home_ads_provider = GetHomeAdsProvider();
				if(home_ads_provider != null && home_ads_provider.IsAdLoaded(AdType.Native)) {
					selected_adaptar = home_ads_index;
				}
			}
			for(int i = 0; i < ad_providers.Count; i++) {
				if(native_visible && selected_adaptar < 0 && ad_providers[i].IsAdLoaded(AdType.Native)) {
					selected_adaptar = i;
				}
				// As with banners, every provider is told to show or hide, so at most one native
				// ad is shown at a time.
				ad_providers[i].ShowNativeAd(!banner_shown && native_visible && i == selected_adaptar);
			}
		}

		static void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size) {
			for(int i = 0; i < ad_providers.Count; i++) {
				ad_providers[i].RefreshNativeAd(ad_pos, ad_size);
			}
			UpdateNativeAds();
		}

		/// <summary>
		/// Tries the home provider first when asked, then every provider in list order. If none has
		/// an interstitial loaded, OnInterClosed fires right away so listeners still receive a
		/// close.
		/// </summary>
		void IAdsManager.ShowInterstitial(bool use_home_ads) {
			LogMessage("ShowInterstitial: use_home_ads " + use_home_ads);
			if(use_home_ads) {
				IAdProvider home_ads_provider = GetHomeAdsProvider();
				if(home_ads_provider != null && TryShowInterstitial(home_ads_provider)) {
					return;
				}
			}
			for(int i = 0; i < ad_providers.Count; i++) {
				if(TryShowInterstitial(ad_providers[i])) {
					return;
				}
			}
			OnInterClosed();
		}

		/// <summary>
		/// Records the adapter and network before showing, so GetLastNetwork and
		/// GetLastMediationAdapterClassName describe the ad just requested.
		/// </summary>
		static bool TryShowInterstitial(IAdProvider provider) {
			if(provider.IsAdLoaded(AdType.Interstitial)) {
				if(OBTAVELSettings.settings.experimental_logic) {
					last_inter_adapter = provider.GetMediationAdapterClassName(AdType.Interstitial);
					last_inter_network = provider.GetNetworkType();
				}
				provider.ShowInterstitialAd();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same fallback order as interstitials; with nothing loaded, listeners receive
		/// RewardedClosed at once.
		/// </summary>
		void IAdsManager.ShowRewarded(bool use_home_ads) {
			LogMessage("ShowRewarded: use_home_ads " + use_home_ads);
			if(use_home_ads) {
				IAdProvider home_ads_provider = GetHomeAdsProvider();
				if(home_ads_provider != null && TryShowRewarded(home_ads_provider)) {
					return;
				}
			}
			for(int i = 0; i < ad_providers.Count; i++) {
				if(TryShowRewarded(ad_providers[i])) {
					return;
				}
			}
			OnRewardedClosed();
		}

		static bool TryShowRewarded(IAdProvider provider) {
			if(provider.IsAdLoaded(AdType.Rewarded)) {
				if(OBTAVELSettings.settings.experimental_logic) {
					last_rewarded_adapter = provider.GetMediationAdapterClassName(AdType.Rewarded);
					last_rewarded_network = provider.GetNetworkType();
				}
				provider.ShowRewardedAd();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Needs SetProviders to have run first. Each call subscribes the provider handlers again,
		/// so calling it twice attaches them twice.
		/// </summary>
		void IAdsManager.InitAds(bool ads_enabled, bool children_tagged, bool for_families, bool non_personalized) {
			bool home_inited = false;
			LogMessage("Initializing providers count " + ad_providers.Count);
			for(int i = 0; i < ad_providers.Count; i++) {
				InitialiseProvider(ad_providers[i], ads_enabled, children_tagged, for_families, non_personalized);
				if(!home_inited && ad_providers[i].GetNetworkType() == AdNetwork.HomeAds) {
					home_inited = true;
				}
			}
		}

		/// <summary>
		/// True as soon as any provider reports the type loaded, whatever its network.
		/// </summary>
		public bool IsAdLoaded(AdType type) {
			for(int i = 0; i < ad_providers.Count; i++) {
				if(ad_providers[i].IsAdLoaded(type)) {
					return true;
				}
			}
			return false;
		}

		public bool IsAdLoaded(AdNetwork net, AdType type) {
			for(int i = 0; i < ad_providers.Count; i++) {
				if(ad_providers[i].GetNetworkType() == net && ad_providers[i].IsAdLoaded(type)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Asks only the first provider with a matching network and returns empty when none
		/// matches. Outside the editor, SetProviders keeps at most one provider per network.
		/// </summary>
		public string GetMediationAdapterClassName(AdNetwork net, AdType type) {
			for(int i = 0; i < ad_providers.Count; i++) {
				if(ad_providers[i].GetNetworkType() == net) {
					return ad_providers[i].GetMediationAdapterClassName(type);
				}
			}
			return string.Empty;
		}

		public string GetCurrentErrorMessage(AdNetwork net, AdType type) {
			for(int i = 0; i < ad_providers.Count; i++) {
				if(ad_providers[i].GetNetworkType() == net) {
					return ad_providers[i].GetCurrentError(type);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Handlers and the request interval are set before Init, so any event raised during Init
		/// already reaches the handlers.
		/// </summary>
		static void InitialiseProvider(IAdProvider provider, bool ads_enabled, bool children_tagged, bool for_families, bool non_personalized) {
			SubscribeProvider(provider);
			provider.SetRequestInterval(REQUEST_INTERVAL);
			provider.Init(ads_enabled, children_tagged, for_families, non_personalized, AdsSettings.GetSettings(provider.GetNecessaryParams()));
		}

		static void SubscribeProvider(IAdProvider provider) {
			provider.OnInterstitialClosed += OnInterClosed;
			provider.OnBannerReadyChanged += BannerReadyChanged;
			provider.OnNativeReadyChanged += NativeReadyChanged;
			provider.OnRewardedClosed += OnRewardedClosed;
			provider.OnRewardedCompleted += OnRewardedCompleted;
			provider.OnInterstitialShown += InterstitialShown;
			provider.OnRewardedShown += RewardedShown;
			provider.OnBannerEvent += SendBannerAvailable;
			provider.OnInterstitialEvent += SendInterstitialAvailable;
			provider.OnNativeEvent += SendNativeAvailable;
			provider.OnRewardedEvent += SendRewardedAvailable;
			provider.OnMessageLogged += LogMessage;
		}

		/// <summary>
		/// In the editor, one DummyProvider replaces the whole list whenever any network is
		/// configured. On devices, repeated networks and networks without a provider are skipped,
		/// and home_index records where HomeAds landed. Example: [AdMob, AdMob, HomeAds] gives
		/// [AdMob, HomeAds] with home index 1.
		/// </summary>
		public static void SetProviders(AdNetwork[] providers) {
			int home_index = -1;
			List<IAdProvider> added_providers = new List<IAdProvider>();
			if(Application.isEditor) {
				if(providers.Length > 0) {
					added_providers.Add(DummyProvider.Create());
				}
			} else {
				for(int i = 0; i < providers.Length; i++) {
					AdNetwork adNetwork = providers[i];
					if(added_providers.FindIndex((IAdProvider X) => X.GetNetworkType() == adNetwork) < 0) {
						IAdProvider provider = GetProvider(adNetwork);
						if(provider != null) {
							added_providers.Add(provider);
							if(adNetwork == HOME_NETWORK) {
								home_index = added_providers.Count - 1;
							}
						}
					}
				}
			}
			// Both fields are replaced together at the end, so the index always refers to the new
			// list.
			home_ads_index = home_index;
			ad_providers = added_providers;
		}

		/// <summary>
		/// Returns null when there is no home provider or the stored index is outside the current
		/// list.
		/// </summary>
		static IAdProvider GetHomeAdsProvider() {
			IAdProvider home_provider = null;
			if(home_ads_index >= 0 && home_ads_index < ad_providers.Count) {
				home_provider = ad_providers[home_ads_index];
			}
			return home_provider;
		}

		static bool HasProvider(AdNetwork net) {
			return ad_providers.FindIndex((IAdProvider X) => X.GetNetworkType() == net) >= 0;
		}

		static void EnableAds(bool enabled) {
			for(int i = 0; i < ad_providers.Count; i++) {
				if(enabled) {
					ad_providers[i].EnableAds();
				} else {
					ad_providers[i].DisableAds();
				}
			}
		}

		/// <summary>
		/// Errors always go to the Unity error log, and other messages only when ads_manager_debug
		/// is on. OnMessageLogged listeners get every message, with errors prefixed by "~".
		/// </summary>
		public static void LogMessage(string message, bool error = false) {
			if(error) {
				Debug.LogError("@ AdsError @ " + message);
			} else if(OBTAVELSettings.settings.ads_manager_debug) {
				Debug.Log("@ Ads @ " + message);
			}
			if(OnMessageLogged != null) {
				OnMessageLogged((error ? "~" : string.Empty) + message);
			}
		}

		/// <summary>
		/// Only interstitial and rewarded are tracked. The values stay null until a show happens
		/// while experimental_logic is on.
		/// </summary>
		public static string GetLastMediationAdapterClassName(AdType type) {
			switch(type) {
			case AdType.Interstitial:
				return last_inter_adapter;
			case AdType.Rewarded:
				return last_rewarded_adapter;
			default:
				return string.Empty;
			}
		}

		public static AdNetwork GetLastNetwork(AdType type) {
			switch(type) {
			case AdType.Interstitial:
				return last_inter_network;
			case AdType.Rewarded:
				return last_rewarded_network;
			default:
				return AdNetwork.Max;
			}
		}

		public static void SendBannerAvailable(AdNetwork net, bool is_available) {
			AdsInterop.BannerEvent(net, is_available);
		}

		/// <summary>
		/// A provider raises this when its banner readiness changes, and rerunning the selection
		/// lets a newly loaded provider take over.
		/// </summary>
		static void BannerReadyChanged() {
			UpdateBannerAds();
		}

		static void InterstitialShown() {
			AdsInterop.InterstitialShown();
		}

		static void OnInterClosed() {
			AdsInterop.InterstitialClosed();
		}

		public static void SendInterstitialAvailable(AdNetwork net, bool is_available) {
			AdsInterop.InterstitialEvent(net, is_available);
		}

		static void RewardedShown() {
			AdsInterop.RewardedShown();
		}
		
		static void OnRewardedCompleted() {
			AdsInterop.RewardedCompleted();
		}

		static void OnRewardedClosed() {
			AdsInterop.RewardedClosed();
		}

		public static void SendRewardedAvailable(AdNetwork net, bool is_available) {
			AdsInterop.RewardedEvent(net, is_available);
		}

		static void NativeReadyChanged() {
			UpdateNativeAds();
		}

		public static void SendNativeAvailable(AdNetwork net, bool is_available) {
			AdsInterop.NativeEvent(net, is_available);
		}
	}
}
