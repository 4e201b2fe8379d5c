/*
 * Pauses or resumes every particle system in an inspector-assigned array as one effect. Subclasses
 * use the protected methods and other objects use the public ones. The parent is turned to a
 * random angle each time the object is enabled.
 */
using UnityEngine;
using Spine.Unity;

public class FireEffects : MonoBehaviour
{
    //Переменные интерфейса в инспекторе.
    [SerializeField] protected ParticleSystem[] mainEffects;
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
        // Integer arguments select Unity's int overload, so the angle is a whole number of degrees
        // from 0 to 359, and 360 itself is never returned.
        float rand = Random.Range(0, 360);
        mainEffectParent.transform.eulerAngles = new Vector3(0, 0, rand);
    }

    protected void Pause()
    {
        PauseEffects();
    }

    public void PausePublic()
    {
        PauseEffects();
    }

    public void PlayPublic()
    {
        PlayEffects();
    }

    void PauseEffects()
    {
        for (int i = 0; i < mainEffects.Length; i++)
        {
            mainEffects[i].Pause();
        }
    }

    void PlayEffects()
    {
        for (int i = 0; i < mainEffects.Length; i++)
        {
            mainEffects[i].Play();
        }
    }

    protected void Play()
    {
        PlayEffects();
    }
}
