/*
 * Drives a tutorial enemy that walks left every physics step at a speed read from the tutorial
 * manager until hits knock it back. Each hit sends a pooled energy effect toward the energy
 * display and lowers health: at 2 or 1 remaining the monster is stunned and pushed right, and at 0
 * it is deactivated. Pause and play events from the manager freeze and resume its animation,
 * movement and both tweens. Handlers are subscribed on enable and removed on disable.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class MonsterOnTutorial : MonoBehaviour
{
    public enum TypeMonster
    {
        weak,
        middle,
        strong
    }

    [SerializeField]
    private TypeMonster monsterType;

    [SerializeField]
    private SkeletonAnimation mainAnimation;

    [SerializeField]
    private float energyPowerUp;

    [SerializeField]
    private float repulsionPowerMax;

    [SerializeField]
    private float repulsionPowerMin;

    [SerializeField]
    private float repulsionTime;

    [SerializeField]
    private int healthPoint;

    [SerializeField]
    private Collider2D colliderComponent;

    private Tween stanTween;

    private Tween repulsionTween;

    private Pool energyEffectsPool;

    private RewartEnergyEffect rewartEnergyEffect;

    private bool isPause = false;

    private bool isStan = false;

    private FinalBattleTutorialManager finalBattleTutorialManager;

    public bool IsPause
    {
        get { return isPause; }
        set { isPause = value; }
    }

    // Start is called before the first frame update
    void Start()
    {
        finalBattleTutorialManager = FinalBattleTutorialManager.Instance;
        rewartEnergyEffect = RewartEnergyEffect.Instance;
        energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");
        
    }

    private void OnEnable() 
    {
        FinalBattleTutorialManager.OnStop += Pause;
        FinalBattleTutorialManager.OnPlay += Play;
    }

    private void OnDisable() 
    {
        FinalBattleTutorialManager.OnStop -= Pause;
        FinalBattleTutorialManager.OnPlay -= Play;   
    }

    void Pause()
    {
        isPause = true;
        mainAnimation.state.TimeScale = 0f;        
        TweenController.TweenPause(repulsionTween);
        TweenController.TweenPause(stanTween);
    }

    void Play()
    {
        isPause = false;
        mainAnimation.state.TimeScale = 1f;  
        TweenController.TweenPlay(repulsionTween);
        TweenController.TweenPlay(stanTween);
    }

    void StopSelf()
    {
        isPause = true;
    }

    void DestroySelf()
    {
        gameObject.SetActive(false);
    }

    void EnergyEffect()
    {
        GameObject energyEffect = energyEffectsPool.GetPooledObject();
        energyEffect.transform.position = transform.position;
        energyEffect.SetActive(true);

        // The energy gain is applied only in the callback, once the effect has finished its move.
        rewartEnergyEffect.Move(energyEffect, () =>
        {
            EnergyVisualization(energyPowerUp);
        });
    }

    private void EnergyVisualization(float energyUp)
    {
        EnergyVisualize.Instance.PowerUp(energyUp);
    }

    public void reacionToHit()
    {
        EnergyEffect();
        healthPoint--;

        // Starting from 3, the first two hits stun and the third kills. Any other remaining value,
        // above 2 or below 0, only spawns the effect.
        switch (healthPoint)
        {
            case 0:
                Death();
                break;
            case 1:
                Stan();
                break;
            case 2:
                Stan();
                break;
            default:
                break;
        }
    }

    void Death()
    {
        gameObject.SetActive(false);
    }

    void Stan()
    {
        mainAnimation.state.SetAnimation(0, "PushBack", false);
        colliderComponent.enabled = false;
        isStan = true;
        // The collider stays off for these 2 seconds, so hits cannot register again until StanEnd
        // turns it back on.
        stanTween = DOVirtual.DelayedCall(2f, StanEnd);
        Repulsion();
    }

    void Repulsion()
    {

        // With min 2 and max 4 this is Range(20, 50) / 10, which gives a push of 2.0 to 5.0 units.
        float repulsionPower = Random.Range(repulsionPowerMin * 10, (repulsionPowerMax + 1) * 10) / 10;

        if (healthPoint == 2)
        {
            // The first knockback, at health 2, is weakened to 70%.
            repulsionPower *= 0.7f;
        }

        float repulsionTargetX = transform.position.x + repulsionPower;

        // The push target is capped at x = 11.
        if (repulsionTargetX > 11)
            repulsionTargetX = 11;

        repulsionTween = transform.DOMoveX(repulsionTargetX, repulsionTime).SetEase(Ease.OutQuart);
    }

    void StanEnd()
    {
        // The walk animation is chosen by health, for example health 1 plays "Move2".
        mainAnimation.state.SetAnimation(0, "Move" + (healthPoint + 1).ToString(), true);
        colliderComponent.enabled = true;
        isStan = false;
    }

    void FixedUpdate()
    {
        // During a stun only the repulsion tween moves the monster.
        if (!isPause && !isStan)
            transform.Translate(Vector3.left * finalBattleTutorialManager.MonsterMoveSpeed * Time.fixedDeltaTime);
    }
}
