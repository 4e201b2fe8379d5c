/*
 * Moves the object on Awake to one of three marker transforms chosen by the screen aspect, so its
 * layout matches 16:9, 16:10 or 4:3.
 */
using UnityEngine;

public class PosWithScreenSize : MonoBehaviour
{
    [SerializeField] Transform posFor_16_9;
    [SerializeField] Transform posFor_16_10;
    [SerializeField] Transform posFor_4_3;

    void Awake()
    {
        CheckScreenAspect();
    }
   
    void CheckScreenAspect()
    {
        switch (ScreenAspectChecker.GetScreenAspect())
        {
            case ScreenAspectChecker.screenAspect.Aspect_4_3:
                SetObjectPos(posFor_4_3);//4:3
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_9:
                SetObjectPos(posFor_16_9);//16:9
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_10:
                SetObjectPos(posFor_16_10);//16:10
                break;
            // Any other aspect falls back to the 16:9 marker.
            default:
                SetObjectPos(posFor_16_9);
                break;
        }
    }

    void SetObjectPos(Transform pos)
    {
        // Only the world position is copied; rotation and scale stay as they are.
        transform.position = pos.position;
    }
}
