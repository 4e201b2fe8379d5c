/*
 * Downloads the ad data list for one platform and group and hands the result to complete. The
 * request starts in the constructor, and the caller polls MoveNext as a coroutine until it returns
 * false. A parsed list replaces the stale one, and cached files of apps it dropped are deleted. If
 * parsing yields nothing, the stale list is reused with today's date. On a network or HTTP error,
 * complete receives null.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace OBTAVEL.ADS.TargetAd
{
    public sealed class LoadableContentData : IEnumerator
    {
        private const string ftpRoot = "https://cdn.example/OBTAVELData/";
        private const string fileName = "OBTAVELAdTarget";
        private readonly string group;

        public LoadableContentData(Action<ContentData> complete, ContentData obsoletedData, string group)
        {
            this.complete = complete;
            this.obsoletedData = obsoletedData;
            this.group = group;

            string platform = string.Empty;
            // Android and the Windows editor fetch the Android list, while iPhone and the macOS
            // editor fetch the IOS list; any other platform leaves the platform part of the name
            // empty.
            switch (EditorOBTAVELSettings.GetTargetPlatform())
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.WindowsEditor:
                    platform = "Android";
                    break;
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXEditor:
                    platform = "IOS";
                    break;
            }

            // Example: platform Android with an empty group gives the file name
            // OBTAVELAdTargetAndroid.json under the data root.
            var url = ftpRoot + fileName + platform + group + ".json";
            webRequest = UnityWebRequest.Get(url);
            operation = webRequest.SendWebRequest();
        }

        private UnityWebRequest webRequest;
        private UnityWebRequestAsyncOperation operation;
        private ContentData obsoletedData;
        public event Action<ContentData> complete;

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            if (operation.isDone)
            {
                var isNotFound = webRequest.responseCode == 404;
                if (isNotFound || webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Debug.LogWarning(
                        $"OBTAVEL Target Ads data: {webRequest.error}|Code:{webRequest.responseCode}\n{webRequest.url}");
                    // The stale list is not offered after a request error; only a failed parse
                    // falls back to it.
                    complete?.Invoke(null);
                }
                else
                {
                    ContentData data_to_return = null;
                    try
                    {
                        var text = webRequest.downloadHandler.text;
                        data_to_return = JsonUtility.FromJson<ContentData>(text);
                        // This runs after data_to_return is assigned, so if it throws, the
                        // exception is logged and the parsed list is still used.
                        TargetAdManager.FilterInstalledApps(data_to_return);
                    }
                    catch (Exception exp)
                    {
                        OBTAVEL.Utils.LogException(exp, "OBTAVEL Target Ads read data");
                    }

                    if (data_to_return != null)
                    {
                        if (obsoletedData != null)
                        {
                            // Files are deleted only for old aliases missing from the new list, so
                            // apps kept across days reuse their cached video and image.
                            for (int w = 0; w < obsoletedData.Count; w++)
                            {
                                var alias = obsoletedData[w].alias;
                                var unused = true;
                                for (var i = 0; i < data_to_return.Count; i++)
                                {
                                    if (alias == data_to_return[i].alias)
                                    {
                                        unused = false;
                                        break;
                                    }
                                }

                                if (unused)
                                {
                                    obsoletedData[w].DeleteImage();
                                    obsoletedData[w].DeleteVideo();
                                }
                            }
                        }

                        // Today's date lets ContentData.LoadData return this list without
                        // downloading again once it has been saved.
                        data_to_return.createDate = DateTime.Today.ToBinary();
                        data_to_return.group = group;
                    }
                    else if (obsoletedData != null)
                    {
                        //Fallback to obsoleted data
                        data_to_return = obsoletedData;
                        data_to_return.createDate = DateTime.Today.ToBinary();
                        data_to_return.group = group;
                    }

                    complete?.Invoke(data_to_return);
                }

                // Returning false ends the coroutine; the request is released only after complete
                // has run.
                operation = null;
                webRequest.Dispose();
                return false;
            }

            return true;
        }

        public void Reset()
        {
        }
    }
}
