/*
 * A flying monster that moves left every physics step and deactivates once it passes disabledPosX,
 * unless the game has ended. Collision or destruction plays a random death sound and the Death
 * animation, disables the collider and deactivates the object 0.35 s later. Disabling also
 * unregisters it from WorldManager. InitState restores the collider and the looping Fly animation,
 * and Pause/Play freeze or resume the Spine time scale.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class FlyMonster : DynamicObstacle
{
    [SerializeField]
    private GameObject boom;
    
    protected override void Start()
    {
        base.Start();
 
        // Converts speed to distance per FixedUpdate: 3 units/s at a 0.02 step gives 0.06 per
        // step. Slow motion later scales this converted value.
        speed *= Time.fixedDeltaTime;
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

    private void Crash()
    {
        AudioController.PlaySound(RandomDeadSound());
        obstacleAnimation.state.SetAnimation(0, "Death", false);
        colliderObstacle.enabled = false;

        // Runs on scaled time, giving the Death animation time to play before the object
        // disappears.
        DOVirtual.DelayedCall(0.35f, () =>
        {
            gameObject.SetActive(false);
        }, false);
    }

    private string RandomDeadSound()
    {
        // Integer Random.Range excludes its maximum, so the suffix is 1 to 4.
        return "Monster Death " + Random.Range(1, 5).ToString();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Skips unregistering when no WorldManager instance exists.
        if (WorldManager.Instance != null)
        {
            WorldManager.Instance.RemoveDynamicObstControl(this);
        }
    }

    protected override void Pause()
    {
        obstacleAnimation.state.TimeScale = 0;
    }

    protected override void Play()
    {
        obstacleAnimation.state.TimeScale = 1;
    }

    private void Move()
    {
        if (!isDissable && !isReaction && !playGroundControl.IsPause())
        {   
            transform.Translate(Vector3.left * speed);
        }

        // This check runs even while paused or reacting, so the monster still deactivates once it
        // is behind the camera's stored x.
        if (transform.position.x < disabledPosX && !playGroundControl.IsEndGame)
        {
            gameObject.SetActive(false);
        }
    }

    protected override void InitState()
    {
        base.InitState();
        colliderObstacle.enabled = true;
        obstacleAnimation.state.SetAnimation(0, "Fly", true);
    }

    private void FixedUpdate()
    {
        Move();
    }
}
