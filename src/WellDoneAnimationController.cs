/*
 * Waits 0.3 s, then plays a one-shot show animation on track 0 of a Spine skeleton and queues its
 * looping idle animation. The names come from the serialized type. DOVirtual.DelayedCall counts
 * unscaled time by default, so the delay runs even when Time.timeScale is 0.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class WellDoneAnimationController : MonoBehaviour
{
    [SerializeField] private MenuType type;
    [SerializeField]
    private SkeletonAnimation mainAnimation;
    private enum MenuType
    {
        WellDone,
        GameOver
    }

    void Start()
    {
        DOVirtual.DelayedCall(0.3f, () =>
        {
            // Any type other than WellDone uses the GameOver animations.
            if (type == MenuType.WellDone)
            {
                mainAnimation.state.SetAnimation(0, "WellDoneShow", false);
                mainAnimation.state.AddAnimation(0, "WellDoneIdle", true, 0.1f);
            }
            else
            {
                mainAnimation.state.SetAnimation(0, "GameOverShow", false);
                mainAnimation.state.AddAnimation(0, "GameOverIdle", true, 0.1f);
            }
                
        });
    }
}
