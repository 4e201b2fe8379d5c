/*
 * Keeps a scene-wide Instance set in Awake; its enable, disable, pause and play handlers have no
 * body, so beyond that it does nothing at runtime.
 */
using DG.Tweening;
using UnityEngine;

public class HeroesManager : MonoBehaviour
{
    public static HeroesManager Instance;

    [SerializeField] GameObject[] lines;
    GameObject tapHero;
    Hero tapHeroScript;
    Tween stanTween;

    #region Обработка событий

    public delegate void CallBack();

    #endregion

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void Pause()
    {

    }

    void Play()
    {

    }
}
