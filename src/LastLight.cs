/*
 * Spine light: Enable plays Show, which then loops Idle; Disable plays Hide, and the skeleton
 * object deactivates once Hide completes. Both follow-ups come from the Complete handler. A
 * "lazer" sound plays on every OnEnable and every Enable call.
 */
using Spine.Unity;
using UnityEngine;
using OBTAVEL;

public class LastLight : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation mainAnimation;
    private bool activate;
    private bool isFirstEnable = true;


    /// <summary>
    /// On first activation OnEnable runs before Start while isFirstEnable is still true, so Start
    /// makes the first subscription and OnEnable makes later ones.
    /// </summary>
    private void Start()
    {
        if (isFirstEnable)
        {
            mainAnimation.state.Complete += State_Complete;
        }
        isFirstEnable = false;
    }

    private void State_Complete(Spine.TrackEntry trackEntry)
    {
        // Complete fires for these non-looping tracks; other animation names are ignored.
        switch (trackEntry.animation.name)
        {
            case "Hide":
                mainAnimation.gameObject.SetActive(false);
                break;
            case "Show":
                mainAnimation.state.SetAnimation(0, "Idle", true);
                break;
        }
    }

    private void OnEnable()
    {
        if (!isFirstEnable)
        {
            mainAnimation.state.Complete += State_Complete;
        }
        AudioController.PlaySound("lazer");
    }

    private void OnDisable()
    {
        // Unsubscribes whenever Start or OnEnable has subscribed, so re-enabling adds the handler
        // only once.
        if (!isFirstEnable)
        {
            mainAnimation.state.Complete -= State_Complete;
        }
    }

    public void Enable()
    {
        AudioController.PlaySound("lazer");
        mainAnimation.gameObject.SetActive(true);
        mainAnimation.state.SetAnimation(0, "Show", false);
    }

    public void Disable()
    {
        activate = true;
        mainAnimation.state.SetAnimation(0, "Hide", false);
    }
}
