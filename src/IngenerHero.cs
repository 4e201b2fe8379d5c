/*
 * Animates the engineer, who stands by during the battle and calls the laser at the end. A Spine
 * "End" event picks the next idle animation; WinGame plays "LazerCall" and then holds "Idle1" by
 * unhooking the idle switching. It raises its shield on the laser event and plays the shield's
 * "Disable" animation on the win event.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class IngenerHero : MonoBehaviour
{
    public static IngenerHero Instance;
    [SerializeField] SkeletonAnimation heroAnimation;
    [SerializeField] string[] idleAnimations;
    [SerializeField] GameObject gyperLazer;
    int curentAnimationNmbr = -1;
    [SerializeField] SkeletonAnimation shield;
    [SerializeField] SkeletonAnimation shadow;
    Tween rechargeTween;
    bool isEndGame;
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The skin is taken from slot 4 of the hero skins.
        heroAnimation.skeleton.SetSkin(SkinsManager.Instance.HeroSkins[4].bodySkin);
        heroAnimation.state.Event += State_Event;
    }

    void OnEnable()
    {
        FinalBattleManager.WinStation += WinStation;
        FinalBattleManager.OnGyperRayLaunch += ShieldActive;
    }

    void OnDisable()
    {
        FinalBattleManager.WinStation -= WinStation;
        FinalBattleManager.OnGyperRayLaunch -= ShieldActive;
        heroAnimation.state.Complete -= IngenerHero_End;
    }

    void Pause()
    {
        if (rechargeTween != null && rechargeTween.IsActive())
        {
            rechargeTween.Pause();
        }
        heroAnimation.state.TimeScale = 0;
    }

    void Play()
    {
        if (rechargeTween != null && rechargeTween.IsActive())
        {
            rechargeTween.Play();
        }
        heroAnimation.state.TimeScale = 1;
    }

    void WinStation()
    {
        shield.state.SetAnimation(0, "Disable", false);
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.data.name)
        {
            case "End":
                ChangeIdleAnimation();
                break;
        }
    }
    void ChangeIdleAnimation()
    {
        int nextAnimationNmbr;

        // Index 1 is always followed by 0; any other index rolls randomly. Example: at 2, a roll
        // of 2 leaves the current loop running, while a roll of 1 switches to it.
        if (curentAnimationNmbr == 1)
        {
            nextAnimationNmbr = 0;
        }
        else
        {
            nextAnimationNmbr = Random.Range(0, idleAnimations.Length);
        }

        // Skipping the same index avoids restarting an animation that is already looping.
        if (nextAnimationNmbr != curentAnimationNmbr)
        {
            curentAnimationNmbr = nextAnimationNmbr;
            heroAnimation.state.SetAnimation(0, idleAnimations[nextAnimationNmbr], true);
        }
    }

    public void WinGame()
    {
        isEndGame = true;
        heroAnimation.state.SetAnimation(0, "LazerCall", false).Complete += IngenerHero_End;
    }

    private void IngenerHero_End(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == "LazerCall")
        {
            // Removing the event handler stops further idle changes, so Idle1 stays.
            heroAnimation.state.Event -= State_Event;
            heroAnimation.state.SetAnimation(0, "Idle1", true);
        }
    }

    void ShieldActive()
    {
        shield.gameObject.SetActive(true);
    }
}
