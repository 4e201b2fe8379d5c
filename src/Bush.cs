/*
 * Obstacle that plays a crash animation and turns off its collider and smoke either when a player
 * runs into it or when it is destroyed; destruction also spawns a booster near its upper right
 * edge. InitState restores the idle, collidable look.
 */
using UnityEngine;
using Spine.Unity;
using OBTAVEL;

public class Bush : StaticObstacle
{
    [SerializeField] SkeletonAnimation bushAnimation;
    [SerializeField] Renderer rend;

    [SerializeField] GameObject smoke;

    public override void ReactionToCollision(GameObject contactPlayer)
    {
        ColliderActive(false);
        bushAnimation.state.SetAnimation(0, "Crash", false);
        base.ReactionToCollision(null);
        smoke.SetActive(false);
        AudioController.PlaySound("Kystu");
    }

    public override void DestroyObstacle()
    {
        base.DestroyObstacle();
        smoke.SetActive(false);
        bushAnimation.state.SetAnimation(0, "Crash", false);
        ColliderActive(false);
        IsReactionCheck();

        // Spawn point is the right edge of the renderer bounds and half the half-height above the
        // pivot; extents (1, 2) at position (5, 0) give (6, 1).
        float x = transform.position.x + rend.bounds.extents.x;
        float y = transform.position.y + rend.bounds.extents.y * 0.5f;
        Vector3 pos = new Vector3(x, y, transform.position.z);
        AudioController.PlaySound("Kystu");
        BoosterInit(pos);
    }

    void ColliderActive(bool active)
    {
        colliderObstacle.enabled = active;
    }

    /// <summary>
    /// TimeScale 0 freezes the Spine animation in place; Play sets 1 to resume normal speed.
    /// </summary>
    protected override void Pause()
    {
        bushAnimation.state.TimeScale = 0;
    }
    protected override void Play()
    {
        bushAnimation.state.TimeScale = 1;
    }

    protected override void InitState()
    {

        ColliderActive(true);
        smoke.SetActive(true);
        bushAnimation.state.SetAnimation(0, "Idle1", true);
    }
}
