/*
 * Drives one shooting hero on a lane. It listens to touches only after OnStartGame; a tap on the
 * hero starts the IdleFire animation and a recharge timer, and the Spine "Fire" event spawns the
 * bullet and muzzle flash from pools named after the hero type. End-game events stop shooting and
 * play the death chain on the matching lane, reporting back to FinalBattleManager when the last
 * light fades, while a win plays a random happy animation.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using OBTAVEL;

public class Hero : MonoBehaviour
{
    [SerializeField] PlayerControl.PlayerType playerType;
    [SerializeField] SkeletonAnimation heroAnimation;
    [SerializeField] float rechargeTime;
    [SerializeField] GunInHero gun;
    [SerializeField] SkeletonAnimation shield;
    [SerializeField] SkeletonAnimation lastLight;
    [SerializeField] string[] happyAnimations;
    [SerializeField] SkeletonAnimation shadow;
    Tween rechargeTween, reloadTween;
    Pool buletPool, fireEffectPool;
    bool isPause, isRecharge, isStan, isEndGame, isShoting;
    string shotSound = string.Empty, typeName;

    private void Start()
    {
        // Pools are looked up by name, so pools named after the type's enum name plus "Bulet" and
        // "Fire" must exist.
        buletPool = PoolManager.GetPoolByName(playerType.ToString() + "Bulet");
        fireEffectPool = PoolManager.GetPoolByName(playerType.ToString() + "Fire");
        heroAnimation.state.Event += State_Event;
        heroAnimation.state.Complete += State_Complete;
        // The shot sound comes from the gun skin in this hero's skin slot, indexed by the type's
        // int value.
        shotSound = "Shot" + SkinsManager.Instance.HeroSkins[(int)playerType].gunSkinNmbr();
    }

    /// <summary>
    /// Runs only when the battle starts, so taps during the intro are ignored.
    /// </summary>
    void StartGame()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        FinalBattleManager.OnEndGame += EndGame;
        FinalBattleManager.WinStation += WinStation;
        FinalBattleManager.OnGyperRayLaunch += EndGame;
        FinalBattleManager.OnGyperRayLaunch += ShieldActive;
    }
    private void OnEnable()
    {
        FinalBattleManager.OnStartGame += StartGame;
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;
    }

    private void OnDisable()
    {
        FinalBattleManager.OnStartGame -= StartGame;
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;
        EasyTouch.On_TouchStart -= On_TouchStart;
        FinalBattleManager.OnEndGame -= EndGame;
        FinalBattleManager.WinStation -= WinStation;
        FinalBattleManager.OnGyperRayLaunch -= EndGame;
        FinalBattleManager.OnGyperRayLaunch -= ShieldActive;
    }

    private void OnDestroy()
    {
        // Spine handlers are added once in Start, so they are removed only here: a hero disabled
        // and enabled again keeps them.
        heroAnimation.state.Event -= State_Event;
        heroAnimation.state.Complete -= State_Complete;
    }

    void ShieldActive()
    {
        shield.gameObject.SetActive(true);
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.animation.name)
        {
            case "Death":
                // After the death animation the last light hides, and the manager is told only
                // when that ends.
                lastLight.state.SetAnimation(0, "Hide", false);
                // Added on each death and removed in LastLightEnd, so it fires once per death.
                lastLight.state.Complete += LastLightEnd;
                break;
        }
    }

    private void LastLightEnd(TrackEntry trackEntry)
    {
        // Lets the manager count this death as finished.
        FinalBattleManager.Instance.CheckShowFailMenu();
        lastLight.state.Complete -= LastLightEnd;
        lastLight.gameObject.SetActive(false);
    }

    void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "FireEnd":
                // Returns to Idle after firing unless the battle has ended or another tap has
                // queued a shot.
                if (!isEndGame && !isShoting)
                {
                    heroAnimation.state.SetAnimation(0, "Idle", true);
                }
                break;
            case "Fire":
                Shot();
                break;
        }
    }

    void Pause()
    {
        TweenController.TweenPause(reloadTween);
        TweenController.TweenPause(rechargeTween);
        // A Spine time scale of 0 freezes the animation, which also holds back its Fire event.
        heroAnimation.state.TimeScale = 0;
        isPause = true;
    }

    void Play()
    {
        TweenController.TweenPlay(reloadTween);
        TweenController.TweenPlay(rechargeTween);
        heroAnimation.state.TimeScale = 1;
        isPause = false;
    }

    void EndGame()
    {
        isEndGame = true;
    }

    void EndGame(int line)
    {
        isEndGame = true;

        // Every hero stops shooting; only the hero on the lane that died plays its death.
        if (line == (int)playerType)
        {
            shadow.state.SetAnimation(0, "Hide", false);
            heroAnimation.state.SetAnimation(0, "Death", false);
            lastLight.gameObject.SetActive(true);
            gun.Fade(0, .4f, .7f);
        }
    }

    void WinStation()
    {
        string happyAnimation = happyAnimations[Random.Range(0, happyAnimations.Length)];
        // Happy2 also sets the shadow bouncing.
        if (happyAnimation == "Happy2")
        {
            shadow.state.SetAnimation(0, "Bouncy", true);
        }
        shadow.gameObject.transform.DOLocalMoveX(0, 0.1f);
        heroAnimation.state.SetAnimation(0, happyAnimation, true);
        shield.state.SetAnimation(0, "Disable", false);
    }


    void On_TouchStart(Gesture gesture)
    {
        // Only taps whose picked object is this hero count.
        if (gesture.pickedObject == gameObject)
        {
            ShotCheck();
        }
    }

    void ShotCheck()
    {
        if (!isPause && !isStan && !isRecharge && !isEndGame)
        {
            // A tap that comes after recharge but before the previous Fire event fires the pending
            // shot at once, then restarts the animation for a new one. Example: with rechargeTime
            // 0.2 s and the Fire event at 0.5 s, a second tap at 0.3 s shoots immediately.
            if (isShoting)
            {
                Shot();
            }
            isShoting = true;
            heroAnimation.state.SetAnimation(0, "IdleFire", false);
            // Blocks taps for rechargeTime seconds; the tween is paused along with the game.
            isRecharge = true;
            rechargeTween = DOVirtual.DelayedCall(rechargeTime, () =>
            {
                isRecharge = false;
            });
        }
    }

    void Shot()
    {
        isShoting = false;
        AudioController.PlaySound(shotSound);
        Vector3 pos = new Vector3(transform.position.x + 1.6f, transform.position.y + 1.65f, transform.position.z);
        GameObject fireEffectObj = fireEffectPool.GetPooledObject();
        GameObject bulet = buletPool.GetPooledObject();
        fireEffectObj.transform.position = pos;
        fireEffectObj.SetActive(true);
        bulet.transform.position = pos;
        bulet.SetActive(true);
        // The flash hides after one second; only the latest such tween is kept for pausing.
        reloadTween = DOVirtual.DelayedCall(1, () =>
        {
            fireEffectObj.SetActive(false);
        });
    }
}
