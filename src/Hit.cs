/*
 * Drives a hit effect made of two particle systems that pause and resume together. Its parent gets
 * a random rotation about Z each time the object is enabled.
 */
using UnityEngine;
using Spine.Unity;

public class Hit : MonoBehaviour {

    //Переменные интерфейса в инспекторе.
    [SerializeField] protected ParticleSystem mainEffect;
    [SerializeField] protected ParticleSystem sparks;
    [SerializeField] protected GameObject mainEffectParent;

   void Start()
   {
     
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

    /// <summary>
    /// Pausing leaves live particles frozen in place, and Play resumes them.
    /// </summary>
    protected void Pause()
    {
        mainEffect.Pause();
        sparks.Pause();
    }

    protected void Play()
    {
        mainEffect.Play();
        sparks.Play();
    }
}
