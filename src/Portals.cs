/*
 * Plays the same Spine animation on every portal together: StartGame shows them and switches to a
 * looping Idle after 0.334 s, EndGame hides them, and Pause and Play freeze and resume their time
 * scale. A single laser object is moved to the height of the portal for a given line, then shown
 * or hidden.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.UI;
using DG.Tweening;

public class Portals : MonoBehaviour
{
    public static Portals Instance;

    [SerializeField]
    private SkeletonAnimation[] portalsAnimation;

    [SerializeField]
    private GameObject lazer;

    void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        SetAnimation("Show", false);

        DOVirtual.DelayedCall(0.334f, IdleState);
    }

    public void Pause()
    {
        foreach(var p in portalsAnimation)
        {
            p.state.TimeScale = 0;
        }
    }

    public void Play()
    {
        foreach (var p in portalsAnimation)
        {
            p.state.TimeScale = 1;
        }
    }

    void IdleState()
    {
        SetAnimation("Idle", true);
    }

    public void EndGame()
    {
        SetAnimation("Hide", false);
    }

    void SetAnimation(string animation, bool loop)
    {
        foreach (var p in portalsAnimation)
        {
            p.state.SetAnimation(0, animation, loop);
        }
    }

    public void LazerActive(int line)
    {
        float posX = lazer.transform.position.x;
        // line indexes portalsAnimation, so the portals must be ordered by line; only the laser's
        // y changes.
        float posY = portalsAnimation[line].transform.position.y;
        float posZ = lazer.transform.position.z;
        lazer.transform.position = new Vector3(posX, posY, posZ);

        lazer.SetActive(true);
    }

    public void LazerDisactive()
    {
        lazer.SetActive(false);
    }
}
