/*
 * Icicle obstacle drawn by several Spine skeletons plus effect objects. Collision or destruction
 * hides the effects, plays Crash once on every skeleton and disables the collider. Destruction
 * also plays the sound first, runs IsReactionCheck and calls BoosterInit at the icicles' position.
 * InitState re-enables effects and collider and loops Idle, and Pause/Play set every skeleton's
 * time scale.
 */
using Spine.Unity;
using UnityEngine;
using OBTAVEL;

public class Icicles : StaticObstacle
{
    [SerializeField]
    private SkeletonAnimation[] iciclesAnimation;
    [SerializeField]
    private GameObject[] effects;

    protected override void Start()
    {
        base.Start();
    }

    public override void ReactionToCollision(GameObject contactPlayer)
    {
        base.ReactionToCollision(contactPlayer);

        EffectsEnable(false);
        SetAnimation(iciclesAnimation, "Crash", false);
        colliderObstacle.enabled = false;

        AudioController.PlaySound("Led 7");
    }

    public override void DestroyObstacle()
    {
        // In destruction the sound plays before the base call; in collision it plays after the
        // crash setup.
        AudioController.PlaySound("Led 7");
        base.DestroyObstacle();

        EffectsEnable(false);
        SetAnimation(iciclesAnimation, "Crash", false);
        colliderObstacle.enabled = false;

        IsReactionCheck();

        float x = transform.position.x;
        float y = transform.position.y;
        // Equal to transform.position, so the booster appears at the icicles' pivot.
        Vector3 pos = new Vector3(x, y, transform.position.z);
        BoosterInit(pos);
    }

    protected override void Pause()
    {
        SetAnimationTimeScale(0, iciclesAnimation);
    }

    protected override void Play()
    {
        SetAnimationTimeScale(1, iciclesAnimation);
    }

    private void SetAnimationTimeScale(float timeScale, SkeletonAnimation[] animators)
    {
        foreach (SkeletonAnimation animator in animators)
        {
            animator.state.TimeScale = timeScale;
        }
    }

    private void SetAnimation(SkeletonAnimation[] animators, string animation, bool loop)
    {
        foreach (SkeletonAnimation animator in animators)
        {
            // Track 0 replaces whatever animation each skeleton is currently playing.
            animator.state.SetAnimation(0, animation, loop);
        }
    }

    private void EffectsEnable(bool active)
    {
        foreach (GameObject effect in effects)
        {
            effect.SetActive(active);
        }
    }

    protected override void InitState()
    {
        EffectsEnable(true);
        colliderObstacle.enabled = true;
        SetAnimation(iciclesAnimation, "Idle", true);
    }
}
