/*
 * Sets this object's uniform scale once, in Awake, from one of four inspector values picked by the
 * screen aspect that ScreenAspectChecker reports.
 */
using UnityEngine;

public class ScaleWithScreenSize : MonoBehaviour {

    [SerializeField] float scaleFor_16_9;
    [SerializeField] float scaleFor_16_10;
    [SerializeField] float scaleFor_4_3;
    [SerializeField] float scaleFor_18_9;

    void Awake ()
    {
        CheckScreenAspect();
    }
	
   
    void CheckScreenAspect()
    {
        switch (ScreenAspectChecker.GetScreenAspect())
        {
            case ScreenAspectChecker.screenAspect.Aspect_4_3: SetObjectScale(scaleFor_4_3);break;
            case ScreenAspectChecker.screenAspect.Aspect_16_9: SetObjectScale(scaleFor_16_9); break;
            case ScreenAspectChecker.screenAspect.Aspect_16_10: SetObjectScale(scaleFor_16_10); break;
            case ScreenAspectChecker.screenAspect.Aspect_18_9: SetObjectScale(scaleFor_18_9); break;
            // Any aspect not listed above falls back to the 16:10 scale.
            default: SetObjectScale(scaleFor_16_10); break;
        }
    }

    void SetObjectScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
