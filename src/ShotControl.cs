/*
 * Plays the one-shot "Go" animation on each enable; when it completes and the player has not
 * failed, it ends the attack and hides itself. PlayGroundControl's static pause events set the
 * Spine time scale to zero and back to the value read in Start.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class ShotControl : MonoBehaviour
{
    [SerializeField] SkeletonAnimation shotAnimation;
    float deafultTimeScale;

    [SerializeField] PlayerControl playerControl;

    void Start()
    {
        deafultTimeScale = shotAnimation.state.TimeScale;
    }

    void State_Complete(TrackEntry trackEntry)
    {
        if (!playerControl.IsFail)
        {
            playerControl.AttackEnd();
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        PlayGroundControl.OnPause += Pause;
        PlayGroundControl.OnPlay += Play;
        shotAnimation.state.Complete += State_Complete;
        shotAnimation.state.SetAnimation(0, "Go", false);
    }

    void OnDisable()
    {
        PlayGroundControl.OnPause -= Pause;
        PlayGroundControl.OnPlay -= Play;
        shotAnimation.state.Complete -= State_Complete;
    }

    void Pause()
    {
        shotAnimation.state.TimeScale = 0;
    }

    void Play()
    {
        shotAnimation.state.TimeScale = deafultTimeScale;
    }
}
