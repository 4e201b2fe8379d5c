// Stand-in for the EasyTouch input library (global namespace): its static touch events and the
// Gesture they carry, so the game's scripts build and run without the library.
// Written from how the game's scripts call it; only the members they use.
//
// The device's part (the finger) is played by the start or a test through the stand-in entry
// points below: RaiseTouch (a tap: TouchStart, TouchDown, TouchUp), RaiseSwipe (TouchStart,
// TouchDown at moving positions, TouchUp), or RaiseTouchStart / RaiseTouchDown / RaiseTouchUp
// one at a time (to hold a finger across frames). The caller names the object under the finger
// (pickedObject), as EasyTouch's pick would find it. Subscribers are cleared on Engine.Resetting.
using System;
using UnityEngine;

public static class EasyTouch
{
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;

    // The finger that is down, if any (EasyTouch reports one finger here).
    private static bool fingerDown;
    private static Vector2 startPosition;
    private static Vector2 lastPosition;
    private static float startTime;

    static EasyTouch()
    {
        Engine.Resetting += () =>
        {
            On_TouchStart = null;
            On_TouchDown = null;
            On_TouchUp = null;
            fingerDown = false;
        };
    }

    /// <summary>Stand-in only: a tap at a screen position (pixels) on the named object: TouchStart, TouchDown, TouchUp.</summary>
    public static void RaiseTouch(Vector2 screenPosition, GameObject picked)
    {
        RaiseTouchStart(screenPosition, picked);
        RaiseTouchDown(screenPosition, picked);
        RaiseTouchUp(screenPosition, picked);
    }

    /// <summary>
    /// Stand-in only: a swipe from one screen position to another (pixels), begun on the named object:
    /// TouchStart at from, TouchDown at each of steps positions moving to to, TouchUp at to.
    /// The picked object is the same throughout.
    /// </summary>
    public static void RaiseSwipe(Vector2 from, Vector2 to, GameObject picked, int steps = 5)
    {
        if (steps < 1) steps = 1;
        RaiseTouchStart(from, picked);
        for (int i = 1; i <= steps; i++)
            RaiseTouchDown(Vector2.Lerp(from, to, (float)i / steps), picked);
        RaiseTouchUp(to, picked);
    }

    /// <summary>Stand-in only: the finger touches the screen.</summary>
    public static void RaiseTouchStart(Vector2 screenPosition, GameObject picked)
    {
        fingerDown = true;
        startPosition = screenPosition;
        lastPosition = screenPosition;
        startTime = Time.unscaledTime;
        On_TouchStart?.Invoke(MakeGesture(screenPosition, picked));
    }

    /// <summary>Stand-in only: the finger is (still) down, at this position.</summary>
    public static void RaiseTouchDown(Vector2 screenPosition, GameObject picked)
    {
        if (!fingerDown) RaiseTouchStart(screenPosition, picked);
        On_TouchDown?.Invoke(MakeGesture(screenPosition, picked));
    }

    /// <summary>Stand-in only: the finger leaves the screen.</summary>
    public static void RaiseTouchUp(Vector2 screenPosition, GameObject picked)
    {
        if (!fingerDown) RaiseTouchStart(screenPosition, picked);
        Gesture g = MakeGesture(screenPosition, picked);
        fingerDown = false;
        On_TouchUp?.Invoke(g);
    }

    private static Gesture MakeGesture(Vector2 position, GameObject picked)
    {
        var g = new Gesture
        {
            position = position,
            startPosition = startPosition,
            deltaPosition = position - lastPosition,
            actionTime = Time.unscaledTime - startTime,
            pickedObject = picked,
        };
        lastPosition = position;
        return g;
    }
}

/// <summary>What EasyTouch reports about a touch.</summary>
public class Gesture
{
    /// <summary>Where the finger is, in screen pixels.</summary>
    public Vector2 position;
    /// <summary>Where the finger touched down, in screen pixels.</summary>
    public Vector2 startPosition;
    /// <summary>How far the finger moved since the last report, in screen pixels.</summary>
    public Vector2 deltaPosition;
    /// <summary>Seconds (unscaled) since the finger touched down.</summary>
    public float actionTime;
    /// <summary>The object under the finger, or null.</summary>
    public GameObject pickedObject;

    /// <summary>The finger's position in the world, through the main camera, z units in front of it.</summary>
    public Vector3 GetTouchToWorldPoint(float z)
    {
        Camera camera = Camera.main;
        if (camera == null)
            throw new InvalidOperationException("Gesture.GetTouchToWorldPoint needs a main camera (a Camera tagged MainCamera).");
        return camera.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
    }
}
