/*
 * Turns a horizontal drag into one left or right swipe event once it moves farther than
 * needSwipeLegth in world X, firing at most once per touch.
 */
using UnityEngine;
using DG.Tweening;

public class ShopSwipeControl : ShopTouchControl
{
    [SerializeField] float needSwipeLegth;//минимальная длина свайпа для активации прокрутки
    bool isSwipeComplete;
    float startPos_X;

    public override event CallBack touch;

    protected override void TouchStart(Gesture gesture)
    {
        startPos_X = gesture.GetTouchToWorldPoint(0f).x;
        isSwipeComplete = false;       
    }

    protected override void TouchDown(Gesture gesture)
    {
        if (isSwipeComplete) return;
        float posNow = gesture.GetTouchToWorldPoint(0f).x;
        // Example: start at x=2, drag to x=0.5, needSwipeLegth 1: difference is 1.5, beyond the
        // limit, so a left swipe fires and further movement is ignored until the next TouchStart.
        float difference = startPos_X - posNow; 
        if(difference > needSwipeLegth || difference< -needSwipeLegth)
        {
            SwipeType swipeType;
            if (posNow < startPos_X)
            {
                swipeType = SwipeType.left;
            }
            else
            {
                swipeType = SwipeType.right;
            }
            if (touch != null)
            {
                touch(swipeType);
            }
            isSwipeComplete = true;            
        }
        
    } 

}
