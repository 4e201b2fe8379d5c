// Stand-in for the device vibration plugin (Vibration.Vibrate), for the game's scripts to build
// and run without a device. Nothing shakes: it prints and counts each vibration and keeps the last one.
using UnityEngine;

public static class Vibration
{
    /// <summary>Stand-in only: how many times the device was asked to vibrate.</summary>
    public static int Count { get; private set; }

    /// <summary>Stand-in only: the length of the last vibration, in milliseconds.</summary>
    public static long LastMilliseconds { get; private set; }

    /// <summary>Stand-in only: Time.unscaledTime of the last vibration.</summary>
    public static float LastTime { get; private set; }

    public static void Vibrate(long milliseconds)
    {
        Debug.Log("[Device] vibrate " + milliseconds + " ms");
        Count++;
        LastMilliseconds = milliseconds;
        LastTime = Time.unscaledTime;
    }

#pragma warning disable CA2255 // runs once when the stand-ins load, to hook Engine.Resetting
    [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
    internal static void HookReset()
    {
        Engine.Resetting += () =>
        {
            Count = 0;
            LastMilliseconds = 0;
            LastTime = 0f;
        };
    }
}
