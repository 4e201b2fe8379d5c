/*
 * Implements the ad provider interface on the NeatPlug AdmobAd plugin, covering banners and
 * interstitials; the native, rewarded and AdRequest members do nothing. Init finds or creates a
 * persistent AdmobAdAgent, stores the consent flags, hooks the agent's static events, initialises
 * AdmobAd with unit IDs from a settings dictionary, and requests one banner and one interstitial.
 * Agent callbacks are moved to the next frame and fed into BannerReadyChanged or
 * InterstitialReadyChanged. Those methods clear the loading flag and, when an ad is not ready,
 * request again at once or after request_interval seconds. The last failure text per ad type is
 * kept for GetCurrentError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
    public class NeatPlugProvider : ADS.IAdProvider
    {
        protected delegate void LoadAd ();

        public event Action<ADS.AdNetwork, bool> OnBannerEvent;
        public event Action<ADS.AdNetwork, bool> OnNativeEvent;
        public event Action<ADS.AdNetwork, bool> OnInterstitialEvent;
        public event Action<ADS.AdNetwork, bool> OnRewardedEvent;
        public event Action<string, bool>        OnMessageLogged;

        public event Action OnInterstitialShown;
        public event Action OnInterstitialClosed;
        public event Action OnBannerReadyChanged;
        public event Action OnNativeReadyChanged;
        public event Action OnRewardedShown;
        public event Action OnRewardedClosed;
        public event Action OnRewardedCompleted;

        /// <summary>
        /// Found or created in Init; its events are static, so the instance is only held here.
        /// </summary>
        private AdmobAdAgent agent;

        /// <summary>
        /// Init overwrites the four consent-related flags. Each ready/loading pair blocks duplicate
        /// requests: a load starts only when both are false, unless it is forced.
        /// </summary>
        private bool non_personalized;
        private bool tagged_for_children = true;
        private bool is_designed_for_families;
        private bool ads_enabled = true;
        private bool interstitial_ready;
        private bool interstitial_loading;
        private bool banner_ready;
        private bool banner_loading;

        /// <summary>
        /// Minimum seconds between a request and a retry after failure. For example, with 10, a
        /// banner requested at 3.0 that fails at 8.0 gets 5 &lt; 10 from CanRequestAd, so it is
        /// retried by a delayed call at 18.0.
        /// </summary>
        private float request_interval = 10.0f;
        private float last_banner_request;
        private float last_interstitial_request;

        protected ADS.AdPosition          ad_pos       = ADS.AdPosition.TOP;
        protected AdmobAd.BannerAdType    banner_type  = AdmobAd.BannerAdType.Universal_Banner_320x50;
        protected AdmobAd.AdLayout        banner_position  = AdmobAd.AdLayout.Bottom_Centered;
        /// <summary>
        /// Starts at the enum's default value, so a first RefreshBannerAd with that same size does
        /// not reload.
        /// </summary>
        protected ADS.AdSize ad_size;

        /// <summary>
        /// Keys looked up in the Init settings dictionary; because they are fields rather than
        /// constants, derived classes can change them before Init.
        /// </summary>
        protected string banner_param       = "NEATPLUG_BANNER_ID";
        protected string interstitial_param = "NEATPLUG_INTERSTITIAL_ID";

        /// <summary>
        /// Handles of pending retries, kept so the next ready-state change can cancel the old retry
        /// before scheduling another.
        /// </summary>
        private UnityEngine.Coroutine delayed_load_banner;
        private UnityEngine.Coroutine delayed_load_interstitial;

        /// <summary>
        /// Last failure text per ad type; it is set by a failure callback and removed by a success
        /// callback.
        /// </summary>
        private Dictionary<ADS.AdType, string> currentLoadedErrors = new Dictionary<ADS.AdType, string>();

        /// <summary>
        /// Set only when both unit IDs were found; this class reads it only in log messages, and
        /// requests are sent either way.
        /// </summary>
        private bool is_initialised = false;

        public NeatPlugProvider()
        {

        }

        public void ShowNativeAd(bool show)
        {}

        public void RefreshNativeAd(ADS.AdPosition ad_pos, ADS.AdSize ad_size)
        {}

        public void ShowRewardedAd()
        {}

        public override string ToString()
        {
            return GetNetworkType().ToString();
        }

        private bool CanRequestAd(float last_time)
        {
            // True once request_interval seconds of Time.time have passed since last_time.
            return  UnityEngine.Time.time- last_time >= request_interval;
        }

        protected void LogMessage(string message, bool error = false)
        {
            // The runtime type name is prefixed, so a derived provider logs under its own name.
            if (OnMessageLogged != null)
                OnMessageLogged(GetType().ToString() + " " + message, error);
        }

        public ADS.AdNetwork GetNetworkType()
        {
            return ADS.AdNetwork.NeatPlug;
        }

        public string[] GetNecessaryParams()
        {
            // A new array on each call, so callers cannot alter the stored keys.
            return new string[] {banner_param, interstitial_param};
        }

        public virtual void SetRequestInterval(float interval)
        {
            request_interval = interval;
        }

        public void Init(bool ads_enabled, bool children_tagged, bool for_families, bool non_personalized, System.Object settings)
        {
            // An agent already in the scene is reused; a new one goes on a GameObject kept across
            // scene loads.
            agent = UnityEngine.Object.FindObjectOfType<AdmobAdAgent>();
            if (agent == null)
            {
                LogMessage("AdmobAdAgent not found - creating new instance");

                GameObject agent_go = new GameObject();
                GameObject.DontDestroyOnLoad(agent_go);
                agent = agent_go.AddComponent<AdmobAdAgent>();
            }

            this.non_personalized = non_personalized;
            this.is_designed_for_families = for_families;
            this.tagged_for_children      = children_tagged;
            this.ads_enabled              = ads_enabled;

            LogMessage("Initializing with ads_enabled=" + this.ads_enabled + ", "
                + "tagged_for_children=" + tagged_for_children + ", "
                + "is_designed_for_families=" + is_designed_for_families + ", "
                + "non_personalized=" + non_personalized);

            // Listeners are hooked before the first requests, whose results arrive only through
            // those events.
            SubscribeListeners();
            InitAdMob(settings);

            LoadBanner();
            LoadInterstitial();
        }

        protected void InitAdMob(System.Object settings)
        {
            // Anything other than a Dictionary<string, string> becomes null and leaves AdmobAd
            // uninitialised.
            var _settings = settings as Dictionary<string, string>;
            LogMessage("Processing params: " + _settings.ConvertToString<string, string>());

            string _banner  = string.Empty;
            string _interst = string.Empty;

            // Both keys must be present; if either is missing, AdmobAd.Init is skipped.
            if (_settings != null &&
                _settings.TryGetValue(banner_param, out _banner) &&
                _settings.TryGetValue(interstitial_param, out _interst))
            {
                AdmobAd.Instance().Init(_banner, _interst);

                is_initialised = true;
            }
        }

        public void DisableAds()
        {
            // This hides the banner and blocks new banner loads. LoadInterstitial has no such
            // check, but IsAdLoaded reports no interstitial while ads are off.
            ads_enabled = false;
            HideBanner();
        }

        public void EnableAds()
        {
            // Each request is skipped if one of that kind is already loading or loaded.
            ads_enabled = true;
            LoadBanner();
            LoadInterstitial();
        }

        protected AdmobAd.AdLayout ConvertPosition(ADS.AdPosition pos)
        {
            // Maps by the value's name, with Bottom_Centered given as the default for names with
            // no match; ConvertAgentPosition does the same for the agent's layout, with Center as
            // its default.
            return Utils.ToEnum<AdmobAd.AdLayout>(pos.ToString(), AdmobAd.AdLayout.Bottom_Centered);
        }

        protected AdmobAdAgent.AdLayout ConvertAgentPosition(ADS.AdPosition pos)
        {
            return Utils.ToEnum<AdmobAdAgent.AdLayout>(pos.ToString(), AdmobAdAgent.AdLayout.Center);
        }

        protected AdmobAd.BannerAdType ConvertAdSize(ADS.AdSize size)
        {
            // Sizes not listed fall back to the 320x50 universal banner.
            if (size == ADS.AdSize.IAB_fullsize_banner_468x60)
                return AdmobAd.BannerAdType.Tablets_IAB_Banner_468x60;
            if (size == ADS.AdSize.IAB_leaderboard_728x90)
                return AdmobAd.BannerAdType.Tablets_IAB_LeaderBoard_728x90;
            if (size == ADS.AdSize.IAB_medium_rectangle_300x250)
                return AdmobAd.BannerAdType.Tablets_IAB_MRect_300x250;
            if (size == ADS.AdSize.IAB_SkyScraper_160x600)
                return AdmobAd.BannerAdType.Tablets_IAB_SkyScraper_160x600;
            if (size == ADS.AdSize.Standard_banner_320x50)
                return AdmobAd.BannerAdType.Universal_Banner_320x50;
            if (size == ADS.AdSize.Smart_banner)
                return AdmobAd.BannerAdType.Universal_SmartBanner;

            return AdmobAd.BannerAdType.Universal_Banner_320x50;
        }

        protected void SubscribeListeners()
        {
            // These are subscriptions to static events; UnsubscribeListeners removes the same set,
            // so the two lists must be kept in step.
            AdmobAdAgent.OnReceiveAd                  += OnReceiveAd;
            AdmobAdAgent.OnFailedToReceiveAd          += OnFailedToReceiveAd;

            AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
            AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
            AdmobAdAgent.OnPresentScreenInterstitial  += OnPresentScreenInterstitial;
            AdmobAdAgent.OnDismissScreenInterstitial  += OnDismissScreenInterstitial;

            AdmobAdAgent.OnAdShown += OnAdShown;
            AdmobAdAgent.OnAdHidden += OnAdHidden;
            AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
            AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
        }

        protected void UnsubscribeListeners()
        {
            AdmobAdAgent.OnReceiveAd                  -= OnReceiveAd;
            AdmobAdAgent.OnFailedToReceiveAd          -= OnFailedToReceiveAd;

            AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
            AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
            AdmobAdAgent.OnPresentScreenInterstitial  -= OnPresentScreenInterstitial;
            AdmobAdAgent.OnDismissScreenInterstitial  -= OnDismissScreenInterstitial;

            AdmobAdAgent.OnAdShown -= OnAdShown;
            AdmobAdAgent.OnAdHidden -= OnAdHidden;
            AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
            AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
        }

        public string GetMediationAdapterClassName(ADS.AdType type)
        {
            // Returns "Unknown" for the two supported types and an empty string for any other
            // type.
            if (type == ADS.AdType.Banner || type == ADS.AdType.Interstitial)
                return "Unknown";
            return string.Empty;
        }

        public string GetCurrentError(ADS.AdType type)
        {
            string _error = string.Empty;
            // When no error is stored, TryGetValue sets _error to null, so the result is null
            // rather than empty.
            currentLoadedErrors.TryGetValue(type, out _error);
            return _error;
        }
        
        public bool IsAdLoaded(ADS.AdType type)
        {
            switch (type)
            {
                case ADS.AdType.Banner:
                    return banner_ready;
                case ADS.AdType.Interstitial:
                    // An interstitial counts as loaded only while ads are enabled; a banner
                    // ignores ads_enabled here.
                    return ads_enabled && interstitial_ready;
                default:
                    return false;
            }
        }

        public void AdRequest(ADS.AdType type, bool force)
        {
        }

        protected void LoadBanner()
        {
            LoadBanner(false);
        }

        protected void LoadBanner(bool force)
        {
            // While ads are disabled, every banner request is blocked, forced or not.
            if (ads_enabled == false)
                return;
            
            // force skips the loading/ready guard; RefreshBannerAd uses it when the banner size
            // changes.
            if (force || (
                banner_loading == false && banner_ready == false))
            {
                LogMessage("Requesting banner is_initialised = " + is_initialised);

                banner_loading = true;
                // CanRequestAd uses this request time when a failure chooses between an immediate
                // retry and a delayed one.
                last_banner_request = Time.time;
                Vector2 ad_size = AdmobAd.Instance().GetAdSizeInPixels(banner_type);
                AdmobAd.TagForChildrenDirectedTreatment tagged_for_children = this.tagged_for_children ? AdmobAd.TagForChildrenDirectedTreatment.TagForChildrenDirectedTreatment_True : AdmobAd.TagForChildrenDirectedTreatment.TagForChildrenDirectedTreatment_False;
                var extra_params = new Dictionary<string, string>();
                extra_params.Add("is_designed_for_families", is_designed_for_families ? "true" : "false");
                // Both keys go with every banner request; pma is "1" for non-personalized ads.
                extra_params.Add("pma", non_personalized ? "1" : "0");
                try
                {
                    // Android places the banner by layout, while iOS passes pixel offsets. If
                    // GetAdSizeInPixels gives 320x50 on a 1920-high, 1080-wide screen, the first
                    // offset is 1920*0.5-50*0.5 = 935 and the second is 1080*0.25-320*0.25 = 190.
                    // Other platforms send nothing, so banner_loading stays true and later
                    // unforced calls return early.
                    if (Application.platform == RuntimePlatform.Android)
                        AdmobAd.Instance().LoadBannerAd(banner_type, banner_position, Vector2.zero, true, extra_params, tagged_for_children);
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                        AdmobAd.Instance().LoadBannerAd(banner_type, (int)(Screen.height * 0.5f - ad_size.y * 0.5f), (int)(Screen.width * 0.25f - ad_size.x * 0.25f), true, extra_params, tagged_for_children);
                }
                catch (System.Exception ex)
                {
                    LogMessage("LoadBanner exception: " + ex.Message, true);

                    // A thrown request counts as a failure. Because last_banner_request was just
                    // set, CanRequestAd is false for any positive interval, so the retry is
                    // delayed.
                    BannerReadyChanged(false);
                }
            }
        }

        public void ShowBannerAd(bool show)
        {
            if (show)
                ShowBanner();
            else
                HideBanner();
        }

        public void RefreshBannerAd(ADS.AdPosition ad_pos, ADS.AdSize ad_size)
        {
            // A new size changes the banner type and forces a reload, even if a banner is loading
            // or ready.
            if (this.ad_size != ad_size)
            {
                this.ad_size = ad_size;
                banner_type = ConvertAdSize(ad_size);

                LoadBanner(true);
            }
            // Positions are compared after conversion, so two positions that map to the same
            // layout cause no reposition.
            if (banner_position != ConvertPosition(ad_pos))
            {
                this.ad_pos = ad_pos;

                banner_position = ConvertPosition(ad_pos);
                LogMessage("RepositionBannerAd is_initialised = " + is_initialised);
                AdmobAd.Instance().RepositionBannerAd(banner_position);
            }
        }

        protected void ShowBanner()
        {
            LogMessage("ShowBanner: banner_ready - " + banner_ready + " is_initialised=" + is_initialised);

            // Showing waits for a loaded banner; HideBanner below always calls the plugin.
            if (banner_ready)
            {
                AdmobAd.Instance().ShowBannerAd();
            }
        }

        protected void HideBanner()
        {
            LogMessage("HideBanner is_initialised=" + is_initialised);
            AdmobAd.Instance().HideBannerAd();
        }

        protected void BannerReadyChanged(bool ready)
        {
            // was_ready separates an ad that was ready and is now gone, which reloads at once,
            // from a failed load, which must wait out the interval.
            bool was_ready = banner_ready;

            banner_ready   = ready;
            banner_loading = false;

            if (!banner_ready)
            {
                // Any pending retry is cancelled first, so at most one delayed load is waiting.
                DelayedCallHandler.StopDelayedCall(delayed_load_banner);

                if (was_ready || CanRequestAd(last_banner_request))
                {
                    LoadBanner();
                }else
                    delayed_load_banner = DelayedCallHandler.DelayedCall(LoadBanner, request_interval, true);
            }

            // Listeners hear every change, ready or not, after any reload has been requested.
            if (OnBannerEvent != null)
                OnBannerEvent(GetNetworkType(), ready);

            if (OnBannerReadyChanged != null)
                OnBannerReadyChanged();
        }

        private void LoadInterstitial()
        {
            // There is no ads_enabled check here; only the loading/ready pair stops a duplicate
            // request.
            if (interstitial_loading == false && interstitial_ready == false)
            {
                LogMessage("Requesting interstitial is_initialised=" + is_initialised);

                interstitial_loading = true;
                last_interstitial_request = Time.time;

                AdmobAd.TagForChildrenDirectedTreatment tagged_for_children = this.tagged_for_children ? AdmobAd.TagForChildrenDirectedTreatment.TagForChildrenDirectedTreatment_True : AdmobAd.TagForChildrenDirectedTreatment.TagForChildrenDirectedTreatment_False;
                // Unlike the banner request, the family flag is sent only when true, and pma is
                // not sent.
                Dictionary<string, string> extra_params = is_designed_for_families ? new Dictionary<string, string>{ { "is_designed_for_families", "true" } } : null;
                try
                {
                    AdmobAd.Instance().LoadInterstitialAd(true, extra_params, tagged_for_children);
                }
                catch (System.Exception ex)
                {
                    LogMessage("LoadInterstitial exception: " + ex.Message, true);

                    InterstitialReadyChanged(false);
                }
            }
        }

        public void ShowInterstitialAd()
        {
            LogMessage("Show Interstitial is_initialised=" + is_initialised);

            // Shows without checking interstitial_ready; IsAdLoaded is the way to check first.
            AdmobAd.Instance().ShowInterstitialAd();
        }

        protected void InterstitialReadyChanged(bool ready)
        {
            bool was_ready = interstitial_ready;
            interstitial_loading = false;
            interstitial_ready = ready;

            if (!ready)
            {
                // Same retry rule as BannerReadyChanged. For interstitials only
                // OnInterstitialEvent is raised, and there is no ready-changed Action.
                DelayedCallHandler.StopDelayedCall(delayed_load_interstitial);

                if (was_ready || CanRequestAd(last_interstitial_request))
                {
                    LoadInterstitial();
                } else
                    delayed_load_interstitial = DelayedCallHandler.DelayedCall(LoadInterstitial, request_interval, true);
            }

            if (OnInterstitialEvent != null)
                OnInterstitialEvent(GetNetworkType(), ready);
        }

        private void InterstitialShown()
        {
            if (OnInterstitialShown != null)
                OnInterstitialShown();
        }

        private void InterstitialClosed()
        {
            if (OnInterstitialClosed != null)
                OnInterstitialClosed();
        }
        #region ADMob Events override
        /// <summary>
        /// Raises the receive banner ad event.
        /// </summary>
        private void OnReceiveAd()
        {
            LogMessage("OnReceiveAd() Fired.");
            // The state change runs on the next frame through NextFrameCall, while the error entry
            // changes now; all four load callbacks follow this split.
            NextFrameCall.Add(() =>
                {
                    BannerReadyChanged(true);
                }
            );
            currentLoadedErrors.Remove(ADS.AdType.Banner);
        }

        /// <summary>
        /// Raises the failed to receive banner ad event.
        /// </summary>
        private void OnFailedToReceiveAd(string error)
        {
            LogMessage("OnFailedToReceiveAd() Fired. Error: " + error, true);
            NextFrameCall.Add(() =>
                {
                    BannerReadyChanged(false);
                }
            );
            currentLoadedErrors[ADS.AdType.Banner] = error;
        }

        private void OnAdShown()
        {
            LogMessage("OnAdShown() Fired.");
        }

        private void OnAdHidden()
        {
            LogMessage("OnAdHidden() Fired.");
        }

        private void OnLeaveApplication()
        {
            LogMessage("OnLeaveApplication() Fired.");
        }

        /// <summary>
        /// Raises the receive interstitial ad event.
        /// </summary>
        private void OnReceiveAdInterstitial()
        {
            LogMessage("OnReceiveAdInterstitial() Fired.");
            NextFrameCall.Add(() =>
                {
                    InterstitialReadyChanged(true);
                }
            );
            currentLoadedErrors.Remove(ADS.AdType.Interstitial);
        }

        /// <summary>
        /// Raises the failed to receive interstitial ad event.
        /// </summary>
        private void OnFailedToReceiveAdInterstitial(string error)
        {
            LogMessage("OnFailedToReceiveAdInterstitial() Fired. Error: " + error, true);
            NextFrameCall.Add(() =>
                {
                    InterstitialReadyChanged(false);
                }
            );
            currentLoadedErrors[ADS.AdType.Interstitial] = error;
        }

        void OnPresentScreenInterstitial()
        {
            LogMessage("OnPresentScreenInterstitial() Fired.");

            // Show and close notices are raised at once, not deferred.
            InterstitialShown();
        }

        void OnDismissScreenInterstitial()
        {
            LogMessage("OnDismissScreenInterstitial() Fired.");

            InterstitialClosed();

            // After closing, the used interstitial is marked not ready on the next frame; since it
            // was ready, a new one is requested at once without waiting for the interval.
            NextFrameCall.Add(() =>
                {
                    InterstitialReadyChanged(false);
                }
            );
        }

        void OnLeaveApplicationInterstitial()
        {
            LogMessage("OnLeaveApplicationInterstitial() Fired.");
        }
        #endregion
    }

}
