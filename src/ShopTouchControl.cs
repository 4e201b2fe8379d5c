using UnityEngine;

/// <summary>
/// Base of the shop's touch areas (swipe zone, arrows). A touch counts for this object when it
/// starts on it: then TouchDown follows the finger wherever it moves, and TouchUp runs when the
/// finger is lifted over the object again.
/// </summary>
public class ShopTouchControl : MonoBehaviour
{
    public delegate void CallBack(SwipeType swipeType);

    public enum SwipeType
    {
        left,
        right
    }

    public virtual event CallBack touch;

    bool isTouched;

    void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }

    void OnDisable()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        isTouched = false;
    }

    void On_TouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            isTouched = true;
            TouchStart(gesture);
        }
    }

    void On_TouchDown(Gesture gesture)
    {
        if (isTouched)
        {
            TouchDown(gesture);
        }
    }

    void On_TouchUp(Gesture gesture)
    {
        if (isTouched)
        {
            isTouched = false;
            if (gesture.pickedObject == gameObject)
            {
                TouchUp();
            }
        }
    }

    protected virtual void TouchStart(Gesture gesture)
    {
    }

    protected virtual void TouchDown(Gesture gesture)
    {
    }

    protected virtual void TouchUp()
    {
    }
}
