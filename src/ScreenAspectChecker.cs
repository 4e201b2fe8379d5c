using UnityEngine;

/// <summary>
/// Classifies the screen's shape. Callers switch on the result with the screenAspect names, int
/// constants of the codes 4, 9, 10 and 18.
/// </summary>
public static class ScreenAspectChecker
{
    public static class screenAspect
    {
        public const int Aspect_4_3 = 4;
        public const int Aspect_16_9 = 9;
        public const int Aspect_16_10 = 10;
        public const int Aspect_18_9 = 18;
    }

    /// <summary>
    /// The nearest of 4:3, 16:10, 16:9 and 18:9 to the long side over the short side.
    /// </summary>
    public static int GetScreenAspect()
    {
        float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
        if (aspect < (4f / 3f + 16f / 10f) / 2f) return screenAspect.Aspect_4_3;
        if (aspect < (16f / 10f + 16f / 9f) / 2f) return screenAspect.Aspect_16_10;
        if (aspect < (16f / 9f + 18f / 9f) / 2f) return screenAspect.Aspect_16_9;
        return screenAspect.Aspect_18_9;
    }
}
