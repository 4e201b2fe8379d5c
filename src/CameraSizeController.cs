/*
 * At Awake, enlarges the orthographic camera size in small steps until the screen's top-right
 * corner, in world space, reaches at least the configured width and height on both axes.
 */
using UnityEngine;

public class CameraSizeController : MonoBehaviour
{
    [SerializeField]
    private float defaultCameraWidth;
    [SerializeField]
    private float defaultCameraHeight;
    [SerializeField]
    private Camera mainCamera;

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        CheckCamSize();
    }

    private void CheckCamSize()
    {
        if (GetCameraWidth() < defaultCameraWidth || GetCameraHeight() < defaultCameraHeight)
        {
            // Each step adds a tenth of the fixed timestep; with a fixed timestep of 0.02 that is
            // 0.002 per step.
            mainCamera.orthographicSize += Time.fixedDeltaTime * 0.1f;
            // Recursion adds one stack frame per step until both conditions hold.
            CheckCamSize();
        }
    }

    private float GetCameraWidth()
    {
        // This is the world x of the top-right corner, which equals the half-width only when the
        // camera sits at x = 0.
        return mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f)).x;
    }

    private float GetCameraHeight()
    {
        return mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f)).y;
    }
}
