/*
 * Base for components that attach event handlers only while enabled: OnEnable calls Subscribe and
 * sets isNeedToUnsubscribe, and OnDisable calls Unsubscribe only if that flag is still true.
 */
using UnityEngine;

public class BaseSubscriber : MonoBehaviour
{
    /// <summary>
    /// A subclass clears this after detaching early, so OnDisable does not run Unsubscribe again.
    /// </summary>
    protected bool isNeedToUnsubscribe;

    protected virtual void OnEnable()
    {
        Subscribe();
        isNeedToUnsubscribe = true;
    }
    

    protected virtual void OnDisable()
    {
        if (isNeedToUnsubscribe)
        {
            Unsubscribe();
        }
    }
    
    protected virtual void Subscribe(){}
    
    protected virtual void Unsubscribe(){}
}
