/*
 * Arrow button that acts like a swipe: on release it raises the touch callback with its configured
 * direction.
 */
using UnityEngine;

public class ShopArrowsControl : ShopTouchControl
{
    [SerializeField]
    private SwipeType type;

    public override event CallBack touch;

    protected override void TouchUp()
    {
        if (touch != null)
        {
            touch.Invoke(type);
        }
    }
}
