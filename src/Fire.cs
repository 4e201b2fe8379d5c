/*
 * Drives a fire effect built from a Spine skeleton animation and a spark particle system. It
 * freezes or resumes both together, and turns their parent to a random angle each time the object
 * is enabled.
 */
using UnityEngine;
using Spine.Unity;

public class Fire : MonoBehaviour
{
    //Переменные интерфейса в инспекторе.
    [SerializeField] protected SkeletonAnimation mainEffect;
    [SerializeField] protected ParticleSystem sparks;
    [SerializeField] protected GameObject mainEffectParent;

    //Методы механики класса.

    protected void Pause()
    {
        // A time scale of 0 holds the skeleton on its current frame, and Play restores normal
        // speed with 1.
        mainEffect.state.TimeScale = 0;
        sparks.Pause();
    }

    protected void Play()
    {
        mainEffect.state.TimeScale = 1;
        sparks.Play();
    }

    //Методы взаимодействия с другими объектами и методы событий Unity.
    protected virtual void OnEnable()
    {
        InitState();
    }

    protected virtual void OnDisable()
    {

    }

    void InitState()
    {
        SetRotation();
    }

    void SetRotation()
    {
        float rand = Random.Range(0, 360);
        mainEffectParent.transform.eulerAngles = new Vector3(0, 0, rand);
    }
}
