/*
 * Serves interstitial ads for other apps from one shared static catalogue (ContentData), with one
 * handler per ad model type. Each handler picks the next app with a matching model, downloads its
 * video or image, and reports load, open, click and close to its platform adapter. TargetAdManager
 * starts the catalogue load once; every handler that asks before the load finishes waits on the
 * load's complete event, then starts picking on the next frame. Picking walks a per-model index in
 * the catalogue and fails with NO_FILL after a full lap back to its start index. Showing builds an
 * InterstitialView and counts down the model's hits; a closed handler removes its registry entry
 * and disposes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using OBTAVEL.ADS;
using OBTAVEL.ADS.TargetAd;
using OBTAVEL.ADS.TargetAd.Android;
using OBTAVEL;
using OBTAVEL.Ext;

namespace OBTAVEL.ADS.TargetAd
{
    public static class TargetAdManager 
    {
        internal const string analitycEvent = "OBTAVELTargetAd";
        internal const string logPrefix = "OBTAVEL Target Ads ";

        /// <summary>
        /// Shared by all handlers and null until the first load completes; StartLoadContent reads
        /// it directly, so a handler may start only once it is set.
        /// </summary>
        internal static ContentData contentData;

        /// <summary>
        /// One handler per model type. LoadInterstitial stores under settings.model and replaces
        /// any earlier entry, ShowInterstitial and Destroy look it up by the int cast to ModelType,
        /// and OnInterstitialClosed removes the entry for the shown model's type.
        /// </summary>
        internal static readonly Dictionary<ModelType, AdapterHandler> adapters = new Dictionary<ModelType, AdapterHandler>();

        /// <summary>
        /// The load in progress; it is set only between starting the load and OnAppDataLoaded,
        /// which lets later callers join the load instead of starting a second one.
        /// </summary>
        private static LoadableContentData loadableContentData;

        [OBTAVEL.AwakeStaticAttribute(false)]
        public static void StaticAwake()
        {
            AwakeStatic.Done(typeof(TargetAdManager));

            // Only Android gets a native interstitial handler; other platforms get none here.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    InterstitialAdapter.SetHandler(new UnityInterstitialHandler());
                    break;
            }
        }

        private static void OnAppDataLoaded(ContentData data)
        {
            contentData = data;
            loadableContentData = null;
        }

        public static void FilterInstalledApps(ContentData list)
        {
            // All aliases are joined with a newline after each one, and the platform answers with
            // positions in the list to drop; off Android nothing is dropped.
            var ids = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                ids.Append(list[i].alias).Append('\n');
            }
            int[] results;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    results = InterstitialAdapter.FilterInstalledApps(ids.ToString());
                    break;
                default:
                    results = new int[0];
                    break;
            }
            // Removing from the last returned position to the first keeps earlier positions valid.
            // For example, results {1, 3} on five apps removes index 3 and then index 1, which
            // holds while the positions come back in ascending order.
            for (int i = results.Length - 1; i >= 0; i--)
            {
                list.RemoveAt(results[i]);
            }
        }

        public static ServerParams ParseServerParams(string data)
        {
            // Null or empty data, a parse exception or a null parse result all yield a new
            // ServerParams with its default values, so callers never receive null.
            ServerParams result = null;
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    result = JsonUtility.FromJson<ServerParams>(data);
                }
                catch (Exception ex)
                {
                    Utils.LogException(ex, logPrefix+"LoadInterstitial server params");
                }
            }
            if (result == null)
            {
                result = new ServerParams();
            }
            return result;
        }
        
        public static void LoadInterstitial(AdapterHandler adapter)
        {
            adapters[adapter.settings.model] = adapter;
            // Three cases: with the catalogue ready, loading starts at once; with no load running,
            // one is started and the handler waits on it; with a load running, the handler is
            // added as another waiter.
            if (contentData == null)
            {
                if (loadableContentData == null)
                {
                    loadableContentData = ContentData.LoadData(OnAppDataLoaded, adapter.settings.group);
                    // A null from LoadData means no load was started, so the handler starts right
                    // away.
                    if (loadableContentData == null)
                    {
                        adapter.StartLoadContent();
                    }
                    else
                    {
                        // The handler subscribes before the coroutine starts, so it is listening
                        // when the load begins.
                        loadableContentData.complete += adapter.OnDataLoaded;
                        CoroutineHandler.Start(loadableContentData, false);
                    }
                }
                else
                {
                    loadableContentData.complete += adapter.OnDataLoaded;
                }
            }
            else
            {
                adapter.StartLoadContent();
            }
        }

        public static void ShowInterstitial(int modelType)
        {
            if (adapters.TryGetValue((ModelType)modelType, out var adapter))
            {
                // The show is deferred to the next frame through NextFrameCall; an unknown model
                // type is ignored.
                NextFrameCall.Add(adapter.ShowInterstitial);
            }
        }

        public static void Destroy(int modelType)
        {
            if (adapters.TryGetValue((ModelType)modelType, out var adapter))
            {
                adapter.Dispose();
                adapters.Remove((ModelType)modelType);
            }
        }
    }

    public sealed partial class AdapterHandler : IDisposable
    {
        /// <summary>
        /// Codes passed to the adapter's OnInterAdFailedToLoad.
        /// </summary>
        public const int ERROR_CODE_INTERNAL_ERROR = 0;
        public const int ERROR_CODE_NETWORK_ERROR = 2;
        public const int ERROR_CODE_NO_FILL = 3;

        public readonly ServerParams settings;
        private readonly IInterstitialAdapter adapter;
        private InterstitialView player;
        private CachedApp cachedApp;
        private Model appModel;

        /// <summary>
        /// Catalogue index where the current search began; TryLoadNext and OnInterstitialLoaded
        /// stop once the model's index comes back to it.
        /// </summary>
        private int startSearchContetnIndex;

        public AdapterHandler(IInterstitialAdapter adapter, ServerParams serverParams)
        {
            this.adapter = adapter;
            this.settings = serverParams;
        }

        public void StartLoadContent()
        {
            // An empty catalogue fails with NO_FILL before any index is read.
            if (TargetAdManager.contentData.Count == 0)
            {
                adapter.OnInterAdFailedToLoad(ERROR_CODE_NO_FILL);
                return;
            }
            bool canLoad;
            // StaticOnly checks for a ready image at the model's next app; every other content
            // setting checks for a ready video.
            if (settings.content == AdContent.StaticOnly)
            {
                canLoad = TargetAdManager.contentData.IsNextReadyImage(settings.model);
            }
            else
            {
                canLoad = TargetAdManager.contentData.IsNextReadyVideo(settings.model);
            }
            startSearchContetnIndex = TargetAdManager.contentData.GetIndex(settings.model);
            // If the content is ready, the cached app's files are reused, load is reported at
            // once, and the index advances so the next request starts at the following app;
            // otherwise the search-and-download path runs.
            if (canLoad)
            {
                cachedApp = TargetAdManager.contentData[startSearchContetnIndex];
                appModel = cachedApp.FindModel(settings.model, settings.content);
                adapter.OnInterAdLoaded();
                TargetAdManager.contentData.SetNextIndex(settings.model);
            }
            else
            {
                TryLoadNext();
            }
        }

        /// <summary>
        /// Walks the catalogue from the model's current index and takes the first app with a model
        /// for this type and content. It advances the index past that app and downloads its video
        /// (VideoOnly or VideoAndStatic) or its image, and OnInterstitialLoaded receives the
        /// result.
        /// </summary>
        private void TryLoadNext()
        {
            var type = settings.model;
            int contentSelectedIndex = TargetAdManager.contentData.GetIndex(type);
            do
            {
                var app = TargetAdManager.contentData[contentSelectedIndex];
                var model = app.FindModel(type, settings.content);
                if (model != null)
                {
                    cachedApp = app;
                    appModel = model;
                    TargetAdManager.contentData.SetNextIndex(type);

                    switch(model.content)
                    {
                        case AdContent.VideoAndStatic:
                        case AdContent.VideoOnly:
                        cachedApp.DownloadVideo(OnInterstitialLoaded);
                        break;

                        default:
                        cachedApp.DownloadImage(OnInterstitialLoaded);
                        break;
                    }
                    return;
                }
                // SetNextIndex returns the new index; the loop ends only when that index equals
                // the start index again.
                contentSelectedIndex = TargetAdManager.contentData.SetNextIndex(type);
            } while (startSearchContetnIndex != contentSelectedIndex);
            // Clearing both makes a later ShowInterstitial report closed at once instead of
            // showing stale content.
            cachedApp = null;
            appModel = null;
            adapter.OnInterAdFailedToLoad(ERROR_CODE_NO_FILL);
        }

        public void ShowInterstitial()
        {
            // With no loaded app, closed is reported at once so the caller is not left waiting.
            if (cachedApp == null)
            {
                OnInterstitialClosed();
                return;
            }
            // A view left from an earlier show is destroyed before a new one is built.
            if (player != null)
            {
                player.Destroy();
            }
            player = new InterstitialView(cachedApp, OnInterstitialClosed, OnInterstitialClicked, settings.delay, appModel.content);
            switch (appModel.content)
            {
                case AdContent.VideoOnly:
                case AdContent.VideoAndStatic:
                // For video, the loading overlay stays up until the video view calls
                // OnInterstitialOpened, which hides it; a static image opens at once.
                ServiceFade.ShowLoadingUI();
                    player.CreateVideoView(OnInterstitialOpened);
                    break;

                case AdContent.StaticOnly:
                    player.ShowStaticOnly();
                    OnInterstitialOpened(null);
                    break;

                default:
                    OnInterstitialClosed();
                    break;
            }
        }

        #region PlayerCallbacks
        public void OnDataLoaded(ContentData appData)
        {
            if (appData == null)
            {
                adapter.OnInterAdFailedToLoad(ERROR_CODE_NETWORK_ERROR);
            }
            else
            {
                // Loading starts on the next frame, not inside the catalogue's completion
                // callback.
                NextFrameCall.Add(StartLoadContent);
            }
        }

        private void OnImageLoadedAfterVideo(System.Net.HttpStatusCode result)
        {
            // A VideoAndStatic model with no image found falls back to VideoOnly; any other image
            // result still counts as loaded, because the video is already there.
            if (result == System.Net.HttpStatusCode.NotFound)
            {
                appModel.content = AdContent.VideoOnly;
            }
            adapter.OnInterAdLoaded();
        }

        public void OnInterstitialLoaded(System.Net.HttpStatusCode result)
        {
            if (result == System.Net.HttpStatusCode.OK)
            {
                // VideoAndStatic needs both files: the image is fetched after the video, and load
                // is reported from OnImageLoadedAfterVideo.
                if (appModel.content == AdContent.VideoAndStatic)
                {
                    cachedApp.DownloadImage(OnImageLoadedAfterVideo);
                }
                else
                {
                    adapter.OnInterAdLoaded();
                }
            }
            else if (result == System.Net.HttpStatusCode.NotFound)
            {
                // A missing file moves on to the next app on the following frame, until the
                // search is back at the app it started from: then no app could be loaded.
                if (TargetAdManager.contentData.GetIndex(settings.model) == startSearchContetnIndex)
                {
                    cachedApp = null;
                    appModel = null;
                    adapter.OnInterAdFailedToLoad(ERROR_CODE_NO_FILL);
                }
                else
                {
                    NextFrameCall.Add(TryLoadNext);
                }
            }
            else 
            {
                // Any status other than OK or NotFound is reported as a network error, and the
                // search does not continue.
                adapter.OnInterAdFailedToLoad(ERROR_CODE_NETWORK_ERROR);
            }
        }

        public void OnInterstitialClosed()
        {
            // appModel is null when nothing was loaded, so the registry and hits steps are
            // skipped.
            if (appModel != null)
            {
                TargetAdManager.adapters.Remove(appModel.type);
                // The app leaves the catalogue once this model's hits reach zero and the app
                // reports its hits done.
                if (appModel.hits == 0 && cachedApp.IsDoneHits())
                {
                    TargetAdManager.contentData.Remove(cachedApp);
                }
            }
            adapter.OnInterAdClosed();
            // Disposing after the close notice destroys the view and disposes the platform
            // adapter.
            Dispose();
        }

        public void OnInterstitialClicked(PointerEventData eventData = null)
        {
            OBTAVEL.AnalyticsManager.LogEvent(TargetAdManager.analitycEvent, "Click on ad");
            adapter.OnInterAdClicked();
            // The store link is built from the app's alias. The view is destroyed now, and the
            // close sequence runs on the next frame.
            Application.OpenURL(ConstSettings.GetMarketURL(cachedApp.alias, "promo", "interstitial"));
            player.Destroy();
            player = null;
            NextFrameCall.Add(OnInterstitialClosed);
        }

        public void OnInterstitialOpened(VideoPlayer vid = null)
        {
            OBTAVEL.AnalyticsManager.LogEvent(TargetAdManager.analitycEvent, "Shown");
            ServiceFade.HideLoadingUI();
            player.Play();
            // Each opening uses up one hit, and SaveOnDisk is queued for the next frame after the
            // count changes.
            appModel.hits--;
            adapter.OnInterAdOpened();
            NextFrameCall.Add(TargetAdManager.contentData.SaveOnDisk);
            // If the app's icon is already present, the install panel is built now; otherwise the
            // LoadAppContent coroutine runs first.
            if (cachedApp.icon)
            {
                player.CreateInstallPanel();
            }
            else
            {
                CoroutineHandler.Start(LoadAppContent(), false);
            }
        }
        #endregion

        public void Dispose()
        {
            if (player != null)
            {
                player.Destroy();
            }
            if (adapter != null)
            {
                adapter.Dispose();
            }
        }
    }
}
