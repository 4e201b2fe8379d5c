/*
 * Cactus obstacle with one Spine skeleton and a smoke object. Collision or destruction disables
 * the collider, hides the smoke, plays Crash once and plays the "Kystu" sound. Destruction also
 * runs IsReactionCheck and calls BoosterInit beside the cactus. InitState restores the collider,
 * smoke and looping Idle, and Pause/Play freeze or resume the animation.
 */
using Spine.Unity;
using UnityEngine;
using OBTAVEL;

public class Kaktus : StaticObstacle
{
    [SerializeField]
    private SkeletonAnimation kaktusAnimation;
    [SerializeField]
    private Renderer rend;
    [SerializeField]
    private GameObject smoke;

    public override void ReactionToCollision(GameObject contactPlayer)
    {
        // The collider goes off before the base reaction, so no second contact registers during
        // it.
        ColliderActive(false);
        kaktusAnimation.state.SetAnimation(0, "Crash", false);
        base.ReactionToCollision(null);
        smoke.SetActive(false);

        AudioController.PlaySound("Kystu");
    }

    public override void DestroyObstacle()
    {
        base.DestroyObstacle();
        
        smoke.SetActive(false);
        kaktusAnimation.state.SetAnimation(0, "Crash", false);
        ColliderActive(false);

        IsReactionCheck();

        // The booster spawns at the renderer's right edge and a quarter of its height above the
        // pivot: at (10,0) with extents (1,2) it appears at (11,1).
        float x = transform.position.x + rend.bounds.extents.x;
        float y = transform.position.y + rend.bounds.extents.y * 0.5f;
        Vector3 pos = new Vector3(x, y, transform.position.z);

        AudioController.PlaySound("Kystu");
        BoosterInit(pos);
    }

    private void ColliderActive(bool active)
    {
        colliderObstacle.enabled = active;
    }

    protected override void Pause()
    {
        kaktusAnimation.state.TimeScale = 0;
    }

    protected override void Play()
    {
        kaktusAnimation.state.TimeScale = 1;
    }

    protected override void InitState()
    {
        ColliderActive(true);

        smoke.SetActive(true);
        kaktusAnimation.state.SetAnimation(0, "Idle", true);
    }
}
