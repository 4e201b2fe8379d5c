/*
 * Holds ad provider parameters copied from OBTAVELSettings and hands them out to providers on
 * request. Init must run before GetSettings. LoadInitialParams copies every param/value pair with
 * a non-empty value into InitialParams, and a later entry with the same param overwrites an
 * earlier one. GetSettings looks up the requested params and swaps the placeholder values "DEMO",
 * "HOME" and "DEMO_VIDEO" for built-in IDs chosen by each param's ad type. The ReadFromString
 * extensions parse a string into a float, bool or int in place.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using OBTAVEL.ADS.Attributes;

namespace OBTAVEL.ADS {
	public static class AdsSettings {
		/// <summary>
		/// Keyed by param name and filled only by LoadInitialParams. It is never cleared, so a
		/// second Init overwrites matching keys and keeps all others.
		/// </summary>
		static Dictionary<string, string> InitialParams = new Dictionary<string, string>();

		const string DEMO_HOME_BANNER = "YOUR_HOME_BANNER_AD_UNIT_ID";
		const string DEMO_HOME_INTERSTITIAL = "YOUR_HOME_INTERSTITIAL_AD_UNIT_ID";
		const string DEMO_ADMOB_BANNER = "ca-app-pub-3940256099942544/6300978111";
		const string DEMO_ADMOB_INTERSTITIAL = "ca-app-pub-3940256099942544/1033173712";
		const string DEMO_ADMOB_REWARDED = "ca-app-pub-3940256099942544/5224354917";
		const string DEMO_ADMOB_NATIVE = "ca-app-pub-3940256099942544/2247696110";
		const string DEMO_ADMOB_INTERSTITIAL_VIDEO = "ca-app-pub-3940256099942544/8691691433";
		const string DEMO_ADMOB_NATIVE_VIDEO = "ca-app-pub-3940256099942544/1044960115";

		/// <summary>
		/// Null, empty and any value other than the three placeholders pass through unchanged.
		/// Example: a Banner-type param with value "DEMO" becomes DEMO_ADMOB_BANNER.
		/// </summary>
		static string CheckForCanstants(string param, string val) {
			if(!string.IsNullOrEmpty(val)) {
				switch(val) {
				case "DEMO":
					val = GetDemoSettings(param);
					break;
				case "HOME":
					val = GetDemoHomeSettings(param);
					break;
				case "DEMO_VIDEO":
					val = GetDemoVideoSettings(param);
					break;
				}
			}
			return val;
		}

		/// <summary>
		/// ProviderParams.GetType maps the param name to an ad type. Types without a case return
		/// null, and GetSettings then drops that param.
		/// </summary>
		static string GetDemoSettings(string param_name) {
			switch(ProviderParams.GetType(param_name)) {
			case AdType.Interstitial:
				return DEMO_ADMOB_INTERSTITIAL;
			case AdType.Banner:
				return DEMO_ADMOB_BANNER;
			case AdType.Rewarded:
				return DEMO_ADMOB_REWARDED;
			case AdType.Native:
				return DEMO_ADMOB_NATIVE;
			}
			return null;
		}

		/// <summary>
		/// Banner has no video ID here and falls through to null, while Rewarded reuses the plain
		/// rewarded ID.
		/// </summary>
		static string GetDemoVideoSettings(string param_name) {
			switch(ProviderParams.GetType(param_name)) {
			case AdType.Interstitial:
				return DEMO_ADMOB_INTERSTITIAL_VIDEO;
			case AdType.Rewarded:
				return DEMO_ADMOB_REWARDED;
			case AdType.Native:
				return DEMO_ADMOB_NATIVE_VIDEO;
			}
			return null;
		}

		/// <summary>
		/// Only Interstitial and Banner have home placeholders; every other type yields null.
		/// </summary>
		static string GetDemoHomeSettings(string param_name) {
			switch(ProviderParams.GetType(param_name)) {
			case AdType.Interstitial:
				return DEMO_HOME_INTERSTITIAL;
			case AdType.Banner:
				return DEMO_HOME_BANNER;
			}
			return null;
		}

		public static void Init() {
			LogMessage("AdsSettings initializing");
			LoadInitialParams();
		}

		static void LoadInitialParams() {
			// A null array leaves InitialParams unchanged.
			OBTAVELSettingsData.ProviderSettings[] provider_settings = OBTAVELSettings.settings.ads_provider_settings;
			if(provider_settings != null) {
				for(int i = 0; i < provider_settings.Length; i++) {
					if(!string.IsNullOrEmpty(provider_settings[i].value)) {
						InitialParams[provider_settings[i].param] = provider_settings[i].value;
					}
				}
			}
		}

		static void LogMessage(string message, bool error = false) {
			AdsManager.LogMessage("AdsSettings: " + message, error);
		}

		public static AdNetwork[] GetProvidersList() {
			return OBTAVELSettings.settings.providers_order;
		}

		/// <summary>
		/// Returns only params that exist and resolve to a non-empty value. A missing param is
		/// logged, while one that resolves to null or empty is dropped silently. A name repeated in
		/// _params that resolves non-empty makes Dictionary.Add throw.
		/// </summary>
		public static Dictionary<string, string> GetSettings(string[] _params) {
			var settings = new Dictionary<string, string>();
			for(int i = 0; i < _params.Length; i++) {
				string _param = _params[i];
				string val = null;
				if(InitialParams.TryGetValue(_param, out val)) {
					val = CheckForCanstants(_param, val);
					if(!string.IsNullOrEmpty(val)) {
						settings.Add(_params[i], val);
					}
				} else {
					LogMessage("no settings found for param " + _param);
				}
			}
			return settings;
		}

		static string GetLocalParam(string key) {
			return PlayerPrefs.GetString(key, string.Empty);
		}

		static void SetLocalParam(string key, string value) {
			LogMessage("Setting param " + key + " = " + value);
			PlayerPrefs.SetString(key, value);
			NextFrameCall.SavePrefs();
		}

		/// <summary>
		/// Extension on a ref float: "1.5" sets 1.5, while text that does not parse, such as "abc",
		/// leaves target untouched. Parsing uses the current culture.
		/// </summary>
		public static void ReadFromString(ref this float target, string val) {
			float result;
			if(float.TryParse(val, out result)) {
				target = result;
			}
		}

		/// <summary>
		/// bool.TryParse accepts "true" or "false" in any letter case and ignores surrounding
		/// whitespace; any other text keeps the old value.
		/// </summary>
		public static void ReadFromString(ref this bool target, string val) {
			bool result;
			if(!string.IsNullOrEmpty(val) && bool.TryParse(val, out result)) {
				target = result;
			}
		}

		/// <summary>
		/// Text such as "2.5", or a number outside the int range, fails to parse and keeps target
		/// unchanged.
		/// </summary>
		public static void ReadFromString(ref this int target, string val) {
			int result;
			if(!string.IsNullOrEmpty(val) && int.TryParse(val, out result)) {
				target = result;
			}
		}
	}
}
