// Stand-in for Spine's Unity runtime (namespace Spine.Unity): the SkeletonAnimation component and
// the SkeletonDataAsset, so the game's scripts build and run without the Spine library.
// Written from how the game's scripts call it; only the members they use, plus the fields a scene
// file would set (skeletonDataAsset, AnimationName, loop, initialSkinName, timeScale).
//
// The component plays for real: in its own Update it advances its AnimationState by
// Time.deltaTime * timeScale, raising Start/Complete/End and the named events at their times
// (see Spine/AnimationState.cs). An inactive or disabled component does not advance.
//
// SkeletonDataAsset is art. Its blank placeholder lists the skeleton's animations (name, duration,
// named events at their times) and skins; the start builds it with SkeletonDataAsset.Placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>The skeleton data as an asset (the art). Built by the start as a blank placeholder.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] private SkeletonData skeletonData;

        /// <summary>
        /// A blank placeholder: the skeleton's name, its skins (besides "default") and its animations.
        /// Each animation is (name, duration) or (name, duration, events), events being (name, time).
        /// Example: SkeletonDataAsset.Placeholder("Hero", new[] { "DefaultSkin", "BatDogSkin" },
        ///     ("Idle", 1f), ("IdleFire", 0.5f, new[] { ("Fire", 0.2f) }));
        /// </summary>
        public static SkeletonDataAsset Placeholder(string name, IEnumerable<string> skins, params PlaceholderAnimation[] animations)
        {
            var asset = new SkeletonDataAsset { name = name ?? "" };
            asset.skeletonData = new SkeletonData(name);
            if (skins != null)
                foreach (string skin in skins) asset.skeletonData.AddSkin(skin);
            if (animations != null)
                foreach (PlaceholderAnimation a in animations)
                    asset.skeletonData.AddAnimation(a.Name, a.Duration, a.Events);
            return asset;
        }

        /// <summary>A blank placeholder with only the default skin.</summary>
        public static SkeletonDataAsset Placeholder(string name, params PlaceholderAnimation[] animations) =>
            Placeholder(name, null, animations);

        /// <summary>Adds an animation to the placeholder (for building it step by step).</summary>
        public SkeletonDataAsset WithAnimation(string animationName, float duration, params (string name, float time)[] events)
        {
            GetSkeletonData(false).AddAnimation(animationName, duration, events);
            return this;
        }

        /// <summary>Adds skins to the placeholder.</summary>
        public SkeletonDataAsset WithSkins(params string[] skinNames)
        {
            foreach (string s in skinNames) GetSkeletonData(false).AddSkin(s);
            return this;
        }

        /// <summary>The skeleton data; an asset made without Placeholder is an empty skeleton named after the asset.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null) skeletonData = new SkeletonData(name);
            return skeletonData;
        }
    }

    /// <summary>One animation of a placeholder skeleton: name, duration in seconds, events (name, time).</summary>
    public sealed class PlaceholderAnimation
    {
        public PlaceholderAnimation(string name, float duration, params (string name, float time)[] events)
        {
            Name = name;
            Duration = duration;
            Events = events ?? Array.Empty<(string, float)>();
        }

        public string Name { get; }
        public float Duration { get; }
        public IReadOnlyList<(string name, float time)> Events { get; }

        public static implicit operator PlaceholderAnimation((string name, float duration) a) =>
            new PlaceholderAnimation(a.name, a.duration);

        public static implicit operator PlaceholderAnimation((string name, float duration, (string name, float time)[] events) a) =>
            new PlaceholderAnimation(a.name, a.duration, a.events);
    }

    /// <summary>The component that shows a skeleton and plays its AnimationState.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>The skeleton's data (art), set as the scene file would.</summary>
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The skin set when the skeleton is built (empty: the default skin).</summary>
        public string initialSkinName = "";
        /// <summary>The animation started on track 0 when the skeleton is built (empty: none).</summary>
        [SerializeField] private string _animationName = "";
        /// <summary>Whether the animation named by AnimationName loops.</summary>
        public bool loop;
        /// <summary>Multiplies the game time the animation advances by.</summary>
        public float timeScale = 1f;

        [NonSerialized] private Spine.AnimationState animationState;
        [NonSerialized] private Skeleton skeletonValue;
        [NonSerialized] private bool bufferSkeleton;
        [NonSerialized] private bool reportedMissing;

        /// <summary>True once the skeleton and its AnimationState are built from skeletonDataAsset.</summary>
        public bool valid => animationState != null;

        /// <summary>The AnimationState; built on first use (null when there is no skeletonDataAsset).</summary>
        public Spine.AnimationState state
        {
            get { if (animationState == null) Initialize(false); return animationState; }
        }

        public Spine.AnimationState AnimationState => state;

        /// <summary>The Skeleton; built on first use (null when there is no skeletonDataAsset).</summary>
        public Skeleton skeleton
        {
            get { if (skeletonValue == null) Initialize(false); return skeletonValue; }
        }

        public Skeleton Skeleton => skeleton;

        /// <summary>The animation on track 0; setting it plays the named animation there (with loop).</summary>
        public string AnimationName
        {
            get
            {
                if (animationState == null) return _animationName;
                TrackEntry entry = animationState.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value ?? "";
                if (animationState == null) return;
                if (string.IsNullOrEmpty(value)) animationState.ClearTrack(0);
                else animationState.SetAnimation(0, value, loop);
            }
        }

        /// <summary>Marks the skeleton as a buffer skeleton (a flag kept for the callers; it changes nothing here).</summary>
        public void IsBufferSkeleton(bool isBuffer) => bufferSkeleton = isBuffer;

        /// <summary>Stand-in only: the flag IsBufferSkeleton set.</summary>
        public bool BufferSkeleton => bufferSkeleton;

        /// <summary>
        /// Builds the skeleton and a fresh AnimationState from skeletonDataAsset (listeners of the old
        /// state are dropped with it). Does nothing if already built, unless overwrite.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (animationState != null && !overwrite) return;
            animationState = null;
            skeletonValue = null;
            if (skeletonDataAsset == null)
            {
                if (reportedMissing) return;
                reportedMissing = true;
                Debug.LogError("SkeletonAnimation on '" + name + "' has no skeletonDataAsset: it has no skeleton or state.");
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            skeletonValue = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName)) skeletonValue.SetSkin(initialSkinName);
            animationState = new Spine.AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName)) animationState.SetAnimation(0, _animationName, loop);
        }

        /// <summary>Stops every track (End for each entry playing); the state and its listeners stay.</summary>
        public void ClearState()
        {
            if (animationState != null) animationState.ClearTracks();
        }

        private void Awake()
        {
            // A scene or prefab being built may set skeletonDataAsset after Awake: the state is then built on first use.
            if (skeletonDataAsset != null) Initialize(false);
        }

        /// <summary>Advances the animations by the frame's Time.deltaTime * timeScale.</summary>
        public virtual void Update()
        {
            if (animationState == null) return;
            animationState.Update(Time.deltaTime * timeScale);
        }
    }
}
