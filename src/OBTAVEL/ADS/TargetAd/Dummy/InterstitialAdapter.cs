/*
 * IInterstitialAdapter implementation that forwards each ad event to an optional Action field;
 * Dispose does nothing.
 */
using System;

namespace OBTAVEL.ADS.TargetAd.Dummy
{
    public sealed class InterstitialAdapter : IInterstitialAdapter
    {
        public Action OnOpen, OnClosed, OnClick, OnLoaded, OnLoadedFailed;

        public void Dispose()
        {
        }

        public void OnInterAdClicked()
        {
            OnClick?.Invoke();
        }

        public void OnInterAdClosed()
        {
            OnClosed?.Invoke();
        }

        public void OnInterAdFailedToLoad(int code)
        {
            // The failure code is dropped, because OnLoadedFailed takes no arguments.
            OnLoadedFailed?.Invoke();
        }

        public void OnInterAdLoaded()
        {
            OnLoaded?.Invoke();
        }

        public void OnInterAdOpened()
        {
            OnOpen?.Invoke();
        }
    }
}
