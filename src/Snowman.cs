/*
 * Plays a snowman obstacle's Spine animations for being hit, being destroyed, pausing, resuming
 * and resetting, on top of StaticObstacle's behaviour. On a hit or on destruction it first runs
 * the base handler, then turns off the collider and hides the smoke. Destruction also clears any
 * reaction state and may drop a booster beside the sprite.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class SnowMan : StaticObstacle {
    [SerializeField] private Spine.Unity.SkeletonAnimation snowmanAnimation;
    [SerializeField] private Renderer rend;
    [SerializeField] private GameObject smoke;

    public override void ReactionToCollision(GameObject contactPlayer) {
        base.ReactionToCollision(contactPlayer);
        // Turning off the collider right after the base reaction stops this obstacle from taking
        // further contacts until InitState turns it back on.
        colliderObstacle.enabled = false;
        snowmanAnimation.state.SetAnimation(0, "AttackPower", false);
        smoke.SetActive(false);
        AudioController.PlaySound("Xlop");
    }

    public override void DestroyObstacle() {
        base.DestroyObstacle();
        snowmanAnimation.state.SetAnimation(0, "Destroy", false);
        colliderObstacle.enabled = false;
        smoke.SetActive(false);
        IsReactionCheck();
        // Bounds extents are half sizes, so the booster lands at the renderer's right edge and a
        // quarter of its height above the pivot; extents (1, 2) at (10, 0) give (11, 1).
        float bonusBoosterPosX = transform.position.x + rend.bounds.extents.x;
        float bonusBoosterPosY = transform.position.y + rend.bounds.extents.y * .5f;
        Vector3 bonusBoosterPos = new Vector3(bonusBoosterPosX, bonusBoosterPosY, transform.position.z);
        BoosterInit(bonusBoosterPos);
    }

    protected override void Pause() {
        snowmanAnimation.state.TimeScale = 0;
    }

    protected override void Play() {
        // Resumed playback runs at 1.5 times normal speed, not at 1.
        snowmanAnimation.state.TimeScale = 1.5f;
    }

    protected override void InitState() {
        snowmanAnimation.state.SetAnimation(0, "Idle2", true);
        smoke.SetActive(true);
        colliderObstacle.enabled = true;
    }
}
