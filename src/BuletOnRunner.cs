/*
 * Bullet variant that follows the game's pause and play events, destroys any Obstacle it hits, and
 * switches itself off once it gets far enough ahead of the first active person.
 */
using UnityEngine;
using Spine.Unity;

public class BuletOnRunner : Bulets
{
    PlayGroundControl playGroundControl;
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps disabled bullets off the static
    /// events.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        PlayGroundControl.OnPause += Pause;
        PlayGroundControl.OnPlay += Play;
        playGroundControl = PlayGroundControl.Instance;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        PlayGroundControl.OnPause -= Pause;
        PlayGroundControl.OnPlay -= Play;
    }

    protected override void HitReaction(RaycastHit2D hit)
    {
        base.HitReaction(hit);

        // The hit collider must carry an Obstacle component.
        hit.collider.gameObject.GetComponent<Obstacle>().DestroyObstacle();
    }

    protected void  BaseReaction(RaycastHit2D hit)
    {
        base.HitReaction(hit);
    }

    protected  void BaseFixedUpdate()
    {
        base.FixedUpdate();
    }

    protected override void FixedUpdate()
    {
        BaseFixedUpdate();
        // After the game ends this range check is skipped, so bullets are no longer switched off
        // by distance.
        if (!playGroundControl.IsEndGame)
        {
            if (transform.position.x > playGroundControl.ActivePersons[0].transform.position.x + rightDestroyPos)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
