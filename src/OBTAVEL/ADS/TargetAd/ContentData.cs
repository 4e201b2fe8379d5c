/*
 * Holds one ad group's daily list of cached apps, saved as JSON in the temporary cache folder,
 * together with a rotation index for each model type. LoadData delivers the saved list at once if
 * it was created today. Otherwise it hands the stale list to a LoadableContentData, which fetches
 * a fresh one. The IsNextReady methods move the rotation index to the next app that has a ready
 * asset and a matching model. Remove deletes cached files that no other entry shares, and
 * SaveOnDisk writes the list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

namespace OBTAVEL.ADS.TargetAd
{
    [Serializable]
    public sealed class ContentData
    {
        private const string storageFileName = "OBTAVELTargetAdCacheData";

        /// <summary>
        /// Compared with DateTime.Today.ToBinary() to decide whether the saved list is still
        /// current.
        /// </summary>
        public long createDate; //beginning of the day
        /// <summary>
        /// One rotation position per ModelType value, sized from the enum's name count, so
        /// ModelType values must run from zero without gaps.
        /// </summary>
        public int[] index;
        public List<CachedApp> data;

        /// <summary>
        /// Not serialized; it only selects the storage file suffix and is set when fresh data
        /// arrives.
        /// </summary>
        [NonSerialized] public string group;


        public ContentData()
        {
            var modelCount = Enum.GetNames(typeof(ModelType)).Length;
            index = new int[modelCount];
            data = new List<CachedApp>();
        }

        /// <summary>
        /// Returns null when today's saved list was already delivered synchronously through result.
        /// Otherwise it returns a loader that must be run, carrying the stale list as a fallback;
        /// that list is null when there is no file or the file failed to parse.
        /// </summary>
        public static LoadableContentData LoadData(Action<ContentData> result, string group)
        {
            ContentData data_to_return = null;
            if (string.IsNullOrEmpty(group))
            {
                group = OBTAVELSettings.settings.ads_target_group; //For backwards compatibility (This is not recommended)
            }
            else if (group == OBTAVEL.ADS.TargetAd.ServerParams.mainGroupName)
            {
                // The mapped value is also passed to LoadableContentData, so the main group's
                // download name carries no group suffix either.
                group =
                    string.Empty; //Main group saves same path as inapps group removed for backwards compatibility.
            }

            var filePath = Path.Combine(Application.temporaryCachePath, storageFileName + group);
            if (File.Exists(filePath))
            {
                try
                {
                    var file = File.ReadAllText(filePath);
                    data_to_return = JsonUtility.FromJson<ContentData>(file);
                    var today = DateTime.Today.ToBinary();
                    if (today == data_to_return.createDate)
                    {
                        result?.Invoke(data_to_return);
                        return null;
                    }
                }
                catch (Exception e)
                {
                    OBTAVEL.Utils.LogException(e, "OBTAVEL Target Ads Load local data");
                }
            }

            return new LoadableContentData(result, data_to_return, group);
        }

        public CachedApp this[int i]
        {
            get { return data[i]; }
            set { data[i] = value; }
        }


        public int Count
        {
            get { return data.Count; }
        }

        /// <summary>
        /// Wraps the stored index into range; for example, a stored 7 with 5 apps gives 2. An empty
        /// list makes the modulo throw.
        /// </summary>
        public int GetIndex(ModelType model)
        {
            return index[(int) model] % data.Count;
        }


        public int SetNextIndex(ModelType model)
        {
            // Steps cyclically; index 4 with 5 apps becomes 0.
            var next = (index[(int) model] + 1) % Count;
            index[(int) model] = next;
            return next;
        }

        /// <summary>
        /// Scans the apps from the start and stops once three ready matches are found behind the
        /// current index. An app before the current index with an unchecked status is probed on
        /// disk, while apps at or after it count only if they are already marked OK. The first
        /// ready app at or after the current index becomes the new index. Example: index 3 of 5,
        /// with apps 0, 1 and 2 ready and apps 3 and 4 not. The loop ends after app 2 with three
        /// finds, so the index wraps to 0 and the method returns true. With only two earlier finds
        /// it returns false.
        /// </summary>
        public bool IsNextReadyVideo(ModelType modelType)
        {
            int foundCount = 0, firstFoundIndex = -1;
            var currentIndex = GetIndex(modelType);
            for (var i = 0; i < Count && foundCount < 3; i++)
            {
                var cachedApp = this[i];
                if (cachedApp.videoStatus == 0 && i < currentIndex)
                {
                    if (File.Exists(cachedApp.GetVideoPath()))
                        cachedApp.videoStatus = HttpStatusCode.OK;
                    else cachedApp.videoStatus = HttpStatusCode.NotFound;
                }

                if (cachedApp.videoStatus != HttpStatusCode.OK)
                    continue;
                for (var m = 0; m < cachedApp.models.Length; m++)
                {
                    var model = cachedApp.models[m];
                    if (model.type != modelType || model.hits == 0)
                        continue;
                    // Only content equal to zero or VideoOnly counts here, so this method never
                    // picks VideoAndStatic models.
                    if (model.content == 0 || model.content == AdContent.VideoOnly)
                    {
                        if (firstFoundIndex < 0)
                            firstFoundIndex = i;
                        //so that all adapters are synced to one app
                        if (currentIndex <= i)
                        {
                            index[(int) modelType] = i;
                            return true;
                        }

                        // An earlier ready app is only counted, and break moves on to the next app
                        // after its first matching model.
                        foundCount++;
                        break;
                    }
                }
            }

            if (foundCount > 2)
            {
                index[(int) modelType] = firstFoundIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same scan as IsNextReadyVideo, but using the image status and models whose content is
        /// zero or StaticOnly.
        /// </summary>
        public bool IsNextReadyImage(ModelType modelType)
        {
            int foundCount = 0, firstFoundIndex = -1;
            var currentIndex = GetIndex(modelType);
            for (var i = 0; i < Count && foundCount < 3; i++)
            {
                var cachedApp = this[i];
                if (cachedApp.imageStatus == 0 && i < currentIndex)
                {
                    if (File.Exists(cachedApp.GetImagePath()))
                        cachedApp.imageStatus = HttpStatusCode.OK;
                    else cachedApp.imageStatus = HttpStatusCode.NotFound;
                }

                if (cachedApp.imageStatus != HttpStatusCode.OK)
                    continue;
                for (var m = 0; m < cachedApp.models.Length; m++)
                {
                    var model = cachedApp.models[m];
                    if (model.type != modelType || model.hits == 0)
                        continue;
                    if (model.content == 0 || model.content == AdContent.StaticOnly)
                    {
                        if (firstFoundIndex < 0)
                            firstFoundIndex = i;
                        //so that all adapters are synced to one app
                        if (currentIndex <= i)
                        {
                            index[(int) modelType] = i;
                            return true;
                        }

                        foundCount++;
                        break;
                    }
                }
            }

            if (foundCount > 2)
            {
                index[(int) modelType] = firstFoundIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the cached files only when no other entry shares the alias, then removes the
        /// entry. The comparison is by reference, so the entry does not match itself.
        /// </summary>
        public void Remove(CachedApp cachedApp)
        {
            //Video could be used in other destribution
            var isUnused = true;
            for (var i = 0; i < Count; i++)
            {
                if (data[i] != cachedApp && data[i].alias == cachedApp.alias)
                {
                    isUnused = false;
                    break;
                }
            }

            if (isUnused)
            {
                cachedApp.DeleteImage();
                cachedApp.DeleteVideo();
            }

            data.Remove(cachedApp);
        }

        /// <summary>
        /// Removes the entry without touching its cached files.
        /// </summary>
        public void RemoveAt(int i)
        {
            data.RemoveAt(i);
        }

        /// <summary>
        /// JsonUtility writes createDate, index and data, including each app's alias, models and
        /// statuses; group, name, icon and pending downloads are not saved. Write failures are
        /// logged and swallowed.
        /// </summary>
        public void SaveOnDisk()
        {
            var json = JsonUtility.ToJson(this);
            try
            {
                File.WriteAllText(Path.Combine(Application.temporaryCachePath, storageFileName + group), json);
            }
            catch (Exception e)
            {
                OBTAVEL.Utils.LogException(e, "OBTAVEL Target Ads save data to disk");
            }
        }
    }
}
