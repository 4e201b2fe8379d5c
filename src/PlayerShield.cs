/*
 * Shows and hides a shield's Spine animation. Enable activates its object and plays "Enable", and
 * Disable plays "Disable", whose completion deactivates that object. On the first enable Start
 * adds the Complete handler, since OnEnable skips it then; later enables add it in OnEnable, and
 * OnDisable removes it.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerShield : MonoBehaviour
{
    [SerializeField] SkeletonAnimation mainAnimation;

    bool activate;
    bool isFirstEnable = true;

    void Start()
    {
        if (isFirstEnable)
        {
            Init();
        }
        isFirstEnable = false;
    }

    private void OnEnable()
    {
        if (!isFirstEnable)
        {
            Init();
        }
    }

    void Init()
    {
        mainAnimation.state.Complete += State_Complete;
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.animation.name == "Disable")
        {
            mainAnimation.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        mainAnimation.state.Complete -= State_Complete;
    }

    public void Enable()
    {
        mainAnimation.gameObject.SetActive(true);
        mainAnimation.state.SetAnimation(0, "Enable", false);
    }

    public void Disable()
    {
        activate = true;
        mainAnimation.state.SetAnimation(0, "Disable", false);
    }
}
