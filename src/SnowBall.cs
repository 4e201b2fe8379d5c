/*
 * An obstacle that rolls left each physics step and crashes when it hits a player or is destroyed.
 * Move halts while it is disabled, reacting or paused, and hides the ball once it passes
 * disabledPosX. A crash disables the collider and hides the ball when the one-shot Crash animation
 * completes. InitState re-enables the collider and loops Move.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SnowBall : DynamicObstacle
{
    Rigidbody2D rgb_2D;

    protected override void Start()
    {
        base.Start();

        // Converted once, so speed becomes a distance per FixedUpdate; Move applies it without
        // scaling again.
        speed *= Time.fixedDeltaTime;

        if (PlayGroundControl.Instance != null)
        {
            playGroundControl = PlayGroundControl.Instance;
        }
    }

    public override void ReactionToCollision(GameObject contactPlayer)
    {
        base.ReactionToCollision(contactPlayer);
        Crash();
    }

    public override void DestroyObstacle()
    {
        base.DestroyObstacle();
        Crash();
    }

    void Crash()
    {
        // The handler is attached to this track entry's Complete, so the ball hides when the crash
        // has played, and not when a reuse replaces the entry.
        obstacleAnimation.state.SetAnimation(0, "Crash", false).Complete += SnowBall_End;
        colliderObstacle.enabled = false;
    }

    private void SnowBall_End(TrackEntry trackEntry)
    {
        trackEntry.Complete -= SnowBall_End;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes itself from WorldManager's dynamic obstacles on every disable.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (WorldManager.Instance != null)
            WorldManager.Instance.RemoveDynamicObstControl(this);

        gameObject.SetActive(false);
    }

    protected override void Pause()
    {
        obstacleAnimation.state.TimeScale = 0;
    }

    protected override void Play()
    {
        obstacleAnimation.state.TimeScale = 1;
    }

    void Move()
    {
        if (!isDissable && !isReaction && !playGroundControl.IsPause())
        {
            transform.Translate(Vector3.left * speed);
        }

        if (transform.position.x < disabledPosX)
        {
            gameObject.SetActive(false);
        }
    }

    protected override void InitState()
    {
        base.InitState();

        colliderObstacle.enabled = true;
        obstacleAnimation.state.SetAnimation(0, "Move", true);
    }

    void FixedUpdate()
    {
        Move();
    }
}
