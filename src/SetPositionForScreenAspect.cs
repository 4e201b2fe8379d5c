/*
 * Moves this object, once on Awake, to the serialized local position that matches the aspect
 * ScreenAspectChecker reports, falling back to defaultPosition for any other aspect.
 */
using UnityEngine;
public class SetPositionForScreenAspect : MonoBehaviour
{
    [SerializeField] private Vector3 positionFor_16_9;
    [SerializeField] private Vector3 positionFor_16_10;
    [SerializeField] private Vector3 positionFor_4_3;
    [SerializeField] private Vector3 positionFor_18_9;
    /// <summary>
    /// Used for every aspect value that none of the four explicit cases in CheckScreenAspect
    /// matches.
    /// </summary>
    [SerializeField] private Vector3 defaultPosition;
    private void Awake()
    {
        CheckScreenAspect();
    }
    private void CheckScreenAspect()
    {
        switch (ScreenAspectChecker.GetScreenAspect())
        {
            case ScreenAspectChecker.screenAspect.Aspect_16_9:
                SetPosition(positionFor_16_9);
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_10:
                SetPosition(positionFor_16_10);
                break;
            case ScreenAspectChecker.screenAspect.Aspect_4_3:
                SetPosition(positionFor_4_3);
                break;
            case ScreenAspectChecker.screenAspect.Aspect_18_9:
                SetPosition(positionFor_18_9);
                break;
            default:
                SetPosition(defaultPosition);
                break;
        }
    }
    private void SetPosition(Vector3 pos)
    {
        // Sets localPosition, so each serialized vector is relative to the parent transform rather
        // than in world coordinates.
        transform.localPosition = pos;
    }
}
