/*
 * Keyboard test harness for the player's Spine animations: each of six keys queues a looping
 * animation half a second later, some on both tracks 0 and 1, and C clears all tracks at once.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class PLayerAnimationChecker : MonoBehaviour
{
    [SerializeField] SkeletonAnimation anim;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
            DOVirtual.DelayedCall(.5f, () => 
            {
                anim.state.SetAnimation(0, "Jump", true);
            }, false);
        if (Input.GetKeyDown(KeyCode.S))
            DOVirtual.DelayedCall(.5f, () =>
            {
                anim.state.SetAnimation(0, "fly", true);
            }, false);
        if (Input.GetKeyDown(KeyCode.D))
            DOVirtual.DelayedCall(.5f, () =>
            {
                anim.state.SetAnimation(0, "Fire3", true);
            }, false);
        if (Input.GetKeyDown(KeyCode.Q))
            DOVirtual.DelayedCall(.5f, () =>
            {
                // Track 1 plays on top of track 0, so the bottom and top animations run together
                // as layers.
                anim.state.SetAnimation(0, "JumpBottom", true);
                anim.state.SetAnimation(1, "JumpTop", true);
            }, false);
        if (Input.GetKeyDown(KeyCode.W))
            DOVirtual.DelayedCall(.5f, () =>
            {
                anim.state.SetAnimation(0, "flyBottom", true);
                anim.state.SetAnimation(1, "flyTop", true);
            }, false);
        if (Input.GetKeyDown(KeyCode.E))
            DOVirtual.DelayedCall(.5f, () =>
            {
                anim.state.SetAnimation(0, "RunBottom", true);
                anim.state.SetAnimation(1, "FireTop", true);
            }, false);

        // ClearTracks acts at once, but any delayed call still pending will set its animation
        // afterward.
        if (Input.GetKeyDown(KeyCode.C))
            anim.state.ClearTracks();
    }
}
