/*
 * Downloads one remote file straight to a cache path and reports the HTTP outcome through the
 * complete event. The request starts in the constructor. The instance serves as its own coroutine,
 * and MoveNext polls until the request finishes, raises complete once and then disposes the
 * request.
 */
using System;
using System.Collections;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;

namespace OBTAVEL.ADS.TargetAd
{
    public sealed class LoadableCacheContent : LoadableObject, IEnumerator
    {
        private UnityWebRequest webRequest;
        private UnityWebRequestAsyncOperation operation;

        public LoadableCacheContent(string url, string cachePath, Action<HttpStatusCode> complete) : base(url)
        {
            this.complete = complete;
            webRequest = new UnityWebRequest(url)
                {downloadHandler = new DownloadHandlerFile(cachePath) {removeFileOnAbort = true}};
            operation = webRequest.SendWebRequest();
        }

        public event Action<HttpStatusCode> complete;

        public object Current => null;

        public override float progress
        {
            get
            {
                if (isDone)
                    return 1;
                return operation?.progress ?? 0;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (webRequest != null)
            {
                webRequest.Dispose();
                webRequest = null;
            }
        }

        public new bool MoveNext()
        {
            if (operation == null)
                return false;
            // If the base already marks the load done, the request is aborted; removeFileOnAbort
            // discards the partial file and complete is not raised.
            if (isDone)
            {
                webRequest.Abort();
                return false;
            }

            if (operation.isDone)
            {
                var isNotFound = webRequest.responseCode == 404;
                if (isNotFound || webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Debug.LogWarning(
                        $"OBTAVEL Target Ads video: {webRequest.error}|Code:{webRequest.responseCode}\n{webRequest.url}");
                    // The response code is passed through as the status, and a network failure
                    // with no response gives zero.
                    complete?.Invoke((HttpStatusCode) webRequest.responseCode);
                }
                else
                {
                    complete?.Invoke(HttpStatusCode.OK);
                }

                Dispose();
                // Clearing operation makes every later MoveNext call end at once.
                operation = null;
                return false;
            }

            return true;
        }

        public new void Reset()
        {
        }

        protected override IEnumerator GetInstruction()
        {
            return this;
        }
    }
}
