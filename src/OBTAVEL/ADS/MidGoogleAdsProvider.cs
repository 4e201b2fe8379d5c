/*
 * Sets up the Google ads provider for the mid network slot: it reports AdMobMid as its network
 * type and supplies the MIDGAD banner and interstitial keys as its parameters.
 */
using UnityEngine;
using OBTAVEL;
using Extensions;
using OBTAVEL.ADS.Ext;

namespace OBTAVEL.ADS
{
    public class MidGoogleAdsProvider : GoogleAdsProvider
    {
        private const string banner_param = "MIDGAD_BANNER_ID";
        private const string interstitial_param = "MIDGAD_INTERSTITIAL_ID";
        /// <summary>
        /// Built once per instance and handed out by GetNecessaryParams as the same array, so a
        /// caller that writes to it changes what later calls return.
        /// </summary>
        private string[] necessary_params = new []{ banner_param, interstitial_param};

        public MidGoogleAdsProvider()
        {
        }

        public override AdNetwork GetNetworkType()
        {
            return AdNetwork.AdMobMid;
        }
        
        protected override string GetBannerParam()
        {
            return banner_param;
        }

        protected override string GetInterstitialParam()
        {
            return interstitial_param;
        }

        public override string[] GetNecessaryParams()
        {
            return necessary_params;
        }
    }
}
