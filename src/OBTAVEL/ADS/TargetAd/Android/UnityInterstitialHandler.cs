#if UNITY_ANDROID
using UnityEngine;

namespace OBTAVEL.ADS.TargetAd.Android
{
    public sealed class UnityInterstitialHandler : AndroidJavaProxy
    {
        public const string nativeInterface = "com.psvplugins.ads.UnityInterstitialHandler";

        public UnityInterstitialHandler() : base(nativeInterface)
        {
        }

        public void LoadInterstitial(AndroidJavaObject adapter, string serverParams)
        {
            var settings = TargetAdManager.ParseServerParams(serverParams);
            var intAdapter = new InterstitialAdapter(adapter);
            var handler = new AdapterHandler(intAdapter, settings);
            TargetAdManager.LoadInterstitial(handler);
        }

        public void ShowInterstitial(int modelId)
        {
            TargetAdManager.ShowInterstitial(modelId);
        }

        public void Destroy(int modelId)
        {
            TargetAdManager.Destroy(modelId);
        }
    }
}
#endif
