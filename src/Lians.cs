/*
 * Vine obstacle drawn by several Spine skeletons plus a smoke object. Collision or destruction
 * plays "Kystu", hides the smoke, disables the collider and plays Down once on every skeleton.
 * Destruction also runs IsReactionCheck and calls BoosterInit at the vines' position. InitState
 * restores smoke, collider and the looping Idle2, and Pause/Play set every skeleton's time scale.
 */
using Spine.Unity;
using UnityEngine;
using OBTAVEL;

public class Lians : StaticObstacle
{
    [SerializeField]
    private SkeletonAnimation[] liansAnimation;
    [SerializeField]
    private GameObject smoke;

    protected override void Start()
    {
        base.Start();
    }

    public override void ReactionToCollision(GameObject contactPlayer)
    {
        AudioController.PlaySound("Kystu");
        smoke.SetActive(false);
        // The collider goes off before the base reaction, so the vines cannot be hit again while
        // falling.
        colliderObstacle.enabled = false;
        base.ReactionToCollision(null);
        SetAnimation("Down");
    }

    /// <summary>
    /// loop defaults to false, so Down plays once; only InitState asks for a loop.
    /// </summary>
    private void SetAnimation(string animation, bool loop = false)
    {
        foreach (SkeletonAnimation animator in liansAnimation)
        {
            animator.state.SetAnimation(0, animation, loop);
        }
    }

    private void SetAnimationTimeScale(float timeScale)
    {
        foreach (SkeletonAnimation animator in liansAnimation)
        {
            animator.state.TimeScale = timeScale;
        }
    }

    public override void DestroyObstacle()
    {
        base.DestroyObstacle();

        AudioController.PlaySound("Kystu");
        smoke.SetActive(false);
        colliderObstacle.enabled = false;
        IsReactionCheck();
        SetAnimation("Down");
        float x = transform.position.x;
        float y = transform.position.y;
        // Equal to transform.position, so the booster spawns at the vines' pivot.
        Vector3 pos = new Vector3(x, y, transform.position.z);
        BoosterInit(pos);
    }

    protected override void Pause()
    {
        SetAnimationTimeScale(0);
    }

    protected override void Play()
    {
        SetAnimationTimeScale(1);
    }

    protected override void InitState()
    {
        smoke.SetActive(true);
        // Idle2 loops until the next collision or destruction replaces it on track 0.
        SetAnimation("Idle2", true);
        colliderObstacle.enabled = true;
    }
}
