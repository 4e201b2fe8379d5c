#if UNITY_ANDROID
using UnityEngine;

namespace OBTAVEL.ADS.TargetAd.Android
{
    public sealed class InterstitialAdapter : IInterstitialAdapter
    {
        public const string nativeClass = "com.psvplugins.ads.OBTAVELAdAdapter";
        private readonly AndroidJavaObject adapter;

        public InterstitialAdapter(AndroidJavaObject adapter)
        {
            this.adapter = adapter;
        }

        public void Dispose()
        {
            if (adapter != null)
                adapter.Dispose();
        }

        public void OnInterAdClicked()
        {
            adapter.Call("onInterAdClicked");
        }

        public void OnInterAdClosed()
        {
            adapter.Call("onInterAdClosed");
        }

        public void OnInterAdFailedToLoad(int code)
        {
            adapter.Call("onInterAdFailedToLoad", code);
        }

        public void OnInterAdLoaded()
        {
            adapter.Call("onInterAdLoaded");
        }

        public void OnInterAdOpened()
        {
            adapter.Call("onInterAdOpened");
        }

        public static void SetHandler(UnityInterstitialHandler handler)
        {
            using (var jc = new AndroidJavaClass(nativeClass))
            {
                jc.CallStatic("setHandler", handler);
            }
        }

        public static int[] FilterInstalledApps(string listAlias)
        {
            using (var jc = new AndroidJavaClass(nativeClass))
            {
                return jc.CallStatic<int[]>("filterInstalledApps", listAlias);
            }
        }
    }
}
#endif
