// Stand-in for the ad network under the game's ManagerGoogle (the mobile ads SDK), so the game
// runs without it. Written from what ManagerGoogle needs; nothing is fetched or shown on a device.
// - A rewarded video plays for RewardedVideo.Length seconds of unscaled time (the game may pause its
//   own time under the video) and is then reported watched. RewardedVideo.CloseEarly() ends it at
//   once, reported closed with no reward (the viewer's close button: a test's own call).
// - The banner is a size and an anchor, shown or hidden.
// State is cleared on Engine.Resetting (tests start a fresh world).
using System;
using UnityEngine;

namespace AdNetwork
{
    public static class RewardedVideo
    {
        /// <summary>Seconds of unscaled time a rewarded video lasts.</summary>
        public const float Length = 15f;

        static Action watched, closed;
        static float left;

        static RewardedVideo()
        {
            Engine.Ticked += Tick;
            Engine.Resetting += () => { watched = closed = null; left = 0; };
        }

        public static bool IsPlaying => watched != null;

        /// <summary>Starts a video; watched or closed is called once when it ends. A request while
        /// one plays is ignored.</summary>
        public static void Show(Action onWatched, Action onClosed)
        {
            if (IsPlaying) return;
            watched = onWatched;
            closed = onClosed;
            left = Length;
            Debug.Log("[AdNetwork] rewarded video playing (" + Length + " s)");
        }

        /// <summary>The viewer closes the video before its end: no reward.</summary>
        public static void CloseEarly()
        {
            if (!IsPlaying) return;
            Action c = closed;
            watched = closed = null;
            Debug.Log("[AdNetwork] rewarded video closed early");
            c?.Invoke();
        }

        static void Tick()
        {
            if (!IsPlaying) return;
            left -= Time.unscaledDeltaTime;
            if (left > 0) return;
            Action w = watched;
            watched = closed = null;
            Debug.Log("[AdNetwork] rewarded video watched");
            w?.Invoke();
        }
    }

    public static class Banner
    {
        static Banner()
        {
            Engine.Resetting += () => { IsShown = false; Size = Vector2.zero; Anchor = Vector2.zero; };
        }

        public static bool IsShown { get; private set; }
        /// <summary>The banner's size in screen units (320x50 for the standard banner).</summary>
        public static Vector2 Size { get; private set; }
        /// <summary>The screen corner or edge it sits on: (0,0) bottom left ... (1,1) top right.</summary>
        public static Vector2 Anchor { get; private set; }

        public static void Show(Vector2 size, Vector2 anchor)
        {
            IsShown = true;
            Size = size;
            Anchor = anchor;
            Debug.Log("[AdNetwork] banner " + size.x + "x" + size.y + " shown at " + anchor.x + "," + anchor.y);
        }

        public static void Hide()
        {
            if (!IsShown) return;
            IsShown = false;
            Debug.Log("[AdNetwork] banner hidden");
        }
    }
}
