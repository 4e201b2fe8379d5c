/*
 * Tracks one advertised app's cached video and image in the temporary cache folder, along with its
 * list of ad models. Downloads are never duplicated. A pending request collects extra callbacks,
 * and a file already on disk is accepted as OK without any request. The private result handlers
 * are subscribed first, so they record the status and delete failed files before callers'
 * callbacks run. FindModel then uses those statuses to skip models whose asset is known to be
 * missing.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

namespace OBTAVEL.ADS.TargetAd
{
    [Serializable]
    public sealed class CachedApp
    {
        private const string ftpRoot = "https://cdn.example/OBTAVELData/HomeVideoAd/";
        private const string cacheFolder = "/psvtargetadcache/";
        private const string videoFormat = ".mp4";
        private const string imageFormat = ".jpg";

        public string alias;
        public Model[] models;
        [NonSerialized] public string name;
        [NonSerialized] public Sprite icon;
        /// <summary>
        /// These are serialized, so a recorded OK or NotFound is saved with ContentData; zero means
        /// not checked yet, which ContentData treats as a cue to probe the disk.
        /// </summary>
        public HttpStatusCode videoStatus;
        public HttpStatusCode imageStatus;

        /// <summary>
        /// Non-null only while a download is in flight; the result handlers set it back to null.
        /// </summary>
        private LoadableCacheContent loadableVideo;
        private LoadableCacheContent loadableImage;

        public CachedApp()
        {
        }

        public CachedApp(string alias)
        {
            this.alias = alias;
        }

        /// <summary>
        /// Returns the first model of the given type that has hits left and passes the content
        /// filter, where Any accepts every content. A model is skipped only when its required asset
        /// status is NotFound, so an unchecked status of zero still qualifies. Models with any
        /// other content value are returned without a status check. Returns null when nothing
        /// matches.
        /// </summary>
        public Model FindModel(ModelType type, AdContent content)
        {
            for (var i = 0; i < models.Length; i++)
            {
                var model = models[i];
                if (model.type != type || model.hits == 0)
                    continue;
                if (content != AdContent.Any && content != model.content)
                    continue;
                switch (model.content)
                {
                    case AdContent.StaticOnly:
                        if (imageStatus == HttpStatusCode.NotFound) continue;
                        break;
                    case AdContent.VideoOnly:
                    case AdContent.VideoAndStatic:
                        if (videoStatus == HttpStatusCode.NotFound) continue;
                        break;
                }

                return model;
            }

            return null;
        }

        /// <summary>
        /// True when every model's hits are zero, and also when the models array is empty.
        /// </summary>
        public bool IsDoneHits()
        {
            for (int i = 0; i < models.Length; ++i)
                if (models[i].hits != 0)
                    return false;
            return true;
        }

        public void DeleteVideo()
        {
            try
            {
                var path = GetVideoPath();
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception e)
            {
                OBTAVEL.Utils.LogException(e, "Delete cached video");
            }
        }

        public void DeleteImage()
        {
            try
            {
                var path = GetImagePath();
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception e)
            {
                OBTAVEL.Utils.LogException(e, "Delete cached video");
            }
        }

        public string GetRoot()
        {
            // Creates the cache folder on demand, so every path getter guarantees that the
            // directory exists.
            var folder = Application.temporaryCachePath + cacheFolder;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return folder;
        }

        public string GetVideoPath()
        {
            return GetRoot() + alias + videoFormat;
        }

        public string GetImagePath()
        {
            // The remote .jpg fetched by DownloadImage is stored under this path with the .texture
            // extension.
            return GetRoot() + alias + ".texture";
        }

        public void DownloadVideo(Action<HttpStatusCode> complete)
        {
            if (videoStatus == HttpStatusCode.OK)
            {
                complete?.Invoke(HttpStatusCode.OK);
                return;
            }

            // Joins the in-flight download instead of starting a second one; the callback receives
            // that download's result.
            if (loadableVideo != null && !loadableVideo.isDone)
            {
                loadableVideo.complete += complete;
                return;
            }

            var path = GetVideoPath();
            if (File.Exists(path))
            {
                videoStatus = HttpStatusCode.OK;
                complete?.Invoke(HttpStatusCode.OK);
                return;
            }

            // The constructor subscribes DownloadVideoResult first, so videoStatus is already
            // updated when the caller's callback runs.
            var url = ftpRoot + alias + videoFormat;
            loadableVideo = new LoadableCacheContent(url, path, DownloadVideoResult);
            loadableVideo.complete += complete;
            loadableVideo.LoadAsync();
        }

        public void DownloadImage(Action<HttpStatusCode> complete)
        {
            if (imageStatus == HttpStatusCode.OK)
            {
                complete?.Invoke(HttpStatusCode.OK);
                return;
            }

            if (loadableImage != null && !loadableImage.isDone)
            {
                loadableImage.complete += complete;
                return;
            }

            var path = GetImagePath();
            if (File.Exists(path))
            {
                imageStatus = HttpStatusCode.OK;
                complete?.Invoke(HttpStatusCode.OK);
                return;
            }

            var url = ftpRoot + alias + imageFormat;
            loadableImage = new LoadableCacheContent(url, path, DownloadImageResult);
            loadableImage.complete += complete;
            loadableImage.LoadAsync();
        }

        /// <summary>
        /// On failure, deletes any partial file and stores the code, so after a 404 FindModel skips
        /// VideoOnly and VideoAndStatic models. Clearing loadableVideo lets a later DownloadVideo
        /// call try again, since a NotFound status is not OK.
        /// </summary>
        private void DownloadVideoResult(HttpStatusCode result)
        {
            if (result != HttpStatusCode.OK)
            {
                DeleteVideo();
            }

            videoStatus = result;
            loadableVideo = null;
        }

        private void DownloadImageResult(HttpStatusCode result)
        {
            if (result != HttpStatusCode.OK)
            {
                DeleteImage();
            }

            imageStatus = result;
            loadableImage = null;
        }

        public override string ToString()
        {
            return alias + " state " + videoStatus;
        }
    }
}
