/*
 * Sets a camera's orthographic size once in Awake from the aspect class ScreenAspectChecker
 * reports, with one inspector value per aspect; any aspect without its own case uses the 18:9
 * size.
 */
using UnityEngine;

/// <summary>
/// Для разных сторон экрана, размер камер ставим разный.
/// </summary>
public class CameraOnScreenAspect : MonoBehaviour
{
    [SerializeField]
    private Camera changingCamera;

    [SerializeField]
    private float sizeFor_16_9;

    [SerializeField]
    private float sizeFor_16_10;

    [SerializeField]
    private float sizeFor_4_3;

    [SerializeField]
    private float sizeFor_18_9;

    private void Awake ()
    {
        CheckScreenAspect ();
    }

    private void CheckScreenAspect ()
    {
        switch (ScreenAspectChecker.GetScreenAspect ())
        {
            case ScreenAspectChecker.screenAspect.Aspect_4_3:
                SetCameraSize (sizeFor_4_3);
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_9:
                SetCameraSize (sizeFor_16_9);
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_10:
                SetCameraSize (sizeFor_16_10);
                break;
            case ScreenAspectChecker.screenAspect.Aspect_18_9:
                SetCameraSize (sizeFor_18_9);
                break;
			default:
				SetCameraSize(sizeFor_18_9);
				break;

        }
    }

    private void SetCameraSize (float size)
    {
        // Unity uses orthographicSize only while the camera is orthographic.
        changingCamera.orthographicSize = size;
    }
}
