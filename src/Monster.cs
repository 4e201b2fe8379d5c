/*
 * Drives one pooled monster from spawn to removal. Init resets its health and starts the Move
 * animation, FixedUpdate walks it left each physics step, and reacionToHit spends health, sends an
 * energy effect toward the energy bar, and then either stuns and pushes the monster back or kills
 * it. Spine completion events chain the states: PushBack leads to a numbered Idle, a timer leads
 * to a numbered Move, and Death ends by deactivating the object. Static events from
 * MonstersManager and UIManagerFinalBattle stop, destroy, pause and resume every enabled monster
 * at once.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using OBTAVEL;

public class Monster : MonoBehaviour
{
    //Типи монстрів
    public enum TypeMonster
    {
        /// <summary>
        /// The numeric value of each member indexes MonstersManager.activeMonstersTypes and is what
        /// FindType returns, so the order weak, middle, strong is relied on.
        /// </summary>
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

    /// <summary>
    /// Multiplier applied to energyPowerUp when a hit leaves the monster with one health point; see
    /// EneregyValueOfSituation.
    /// </summary>
    [SerializeField]
    private float energyDiferentionalOfType;

    //Потужність відштовхування монстра коли він отримує удар
    [SerializeField]
    private float repulsionPowerMax;

    [SerializeField]
    private float repulsionPowerMin;

    //Час протягом якого монстр буде відштовхуватись
    [SerializeField]
    private float repulsionTime;

    [SerializeField]
    private int defaultHealthPoint;

    [SerializeField]
    private float leftDestroyPos;    //Коли монстр досягне цієї координати він знищить героя

    [SerializeField]
    private Collider2D colliderComponent;

    [SerializeField]
    private ParticleSystem sparks;

    private Pool energyEffectsPool;

    /// <summary>
    /// Pending tweens kept so Pause, Play and Death can pause, resume or kill them: stanTween ends
    /// the stun, repulsionTween drives the push back, and sparksWaitTween delays hiding after a win
    /// death.
    /// </summary>
    private Tween stanTween;
    private Tween repulsionTween;
    private Tween sparksWaitTween;

    //Для зв'язку з іншими скриптами
    private MonstersManager monstersManager;
    private EnergyVisualize energyVisualize;
    private RewartEnergyEffect rewartEnergyEffect;
    private FinalBattleManager finalBattleManager;
    private LevelManager levelManager;

    private int healthPoint;        //Кількість життя монстра
    private int hitPoint;           //Кількість получених ударів
    private bool isPause;           //Чи не стоїть пауза?
    private bool isStan;            //Чи не отримав удар? (Монстр повинен деякий час в будь-якому випадку не реагувати на удари)
    private bool isDeath;           //Монстр вже отрмав свій чи нет?
    private bool isKillHero;        //Монстр више не рухається бо вбив кота
    private bool sparksIsActive;     //Магічні зірки актувні чи ні
    private bool isWin;             //Монстр вже нічого найти не зможе!

    private int spawnLine;          //На якій злінії спавнелись монстр?

    private void Start()
    {
        //Звязок з менеджерами
        monstersManager = MonstersManager.Instance;
        energyVisualize = EnergyVisualize.Instance;
        rewartEnergyEffect = RewartEnergyEffect.Instance;
        finalBattleManager = FinalBattleManager.Instance;

        energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");

        // When a LevelManager exists, the selected level's values replace the inspector values of
        // energyPowerUp and both repulsion limits.
        if (LevelManager.Instance != null)
        {
            levelManager = LevelManager.Instance;

            energyPowerUp = levelManager.SelectedLevelParams.energyPowerUp;
            repulsionPowerMin = levelManager.SelectedLevelParams.repulsionPowerMin;
            repulsionPowerMax = levelManager.SelectedLevelParams.repulsionPowerMax;
        }
    }

    private void OnEnable()
    {
        MonstersManager.OnDestroy += DestroySelf;
        MonstersManager.OnStop += StopSelf;
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;

        // Counts this monster under its type while enabled; OnDisable undoes it, so the counts
        // follow pooled reuse.
        MonstersManager.activeMonstersTypes[((int)monsterType)]++;
    }

    private void OnDisable()
    {
        MonstersManager.OnStop -= StopSelf;
        MonstersManager.OnDestroy -= DestroySelf;
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;

        MonstersManager.activeMonstersTypes[((int)monsterType)]--;
    }

    private void Pause()
    {
        // FixedUpdate stops walking on isPause, a Spine time scale of zero freezes the animation,
        // and all three tweens are held; sparks are paused only while shown.
        isPause = true;
        mainAnimation.state.TimeScale = 0;

        TweenController.TweenPause(sparksWaitTween);
        TweenController.TweenPause(repulsionTween);
        TweenController.TweenPause(stanTween);

        if (sparksIsActive)
        {
            sparks.Pause();
        }
    }

    private void Play()
    {
        isPause = false;
        mainAnimation.state.TimeScale = 1;

        TweenController.TweenPlay(sparksWaitTween);
        TweenController.TweenPlay(repulsionTween);
        TweenController.TweenPlay(stanTween);

        if (sparksIsActive)
        {
            sparks.Play();
        }
    }

    private void StopSelf()
    {
        // Stops walking and loops Idle, but unlike Pause it leaves the animation time scale and
        // the tweens running.
        isPause = true;
        mainAnimation.state.SetAnimation(0, "Idle", true);
    }
    private void DestroySelf()
    {
        // Runs for every enabled monster on MonstersManager.OnDestroy and skips monsters already
        // dying; isWin makes Death skip the death sound and makes the Death completion wait before
        // hiding.
        if (isDeath == false)
        {
            isWin = true;

            DOVirtual.DelayedCall(0.1f, () => {
                sparksIsActive = true;
                sparks.gameObject.SetActive(true);
            });

            isPause = true;
            Death();
        }
    }

    public int FindType()
    {
        return (int)monsterType;
    }

    public void Init(int line)
    {
        // Called after the spawner activates the object; resets the counters for reuse, subscribes
        // State_Complete (removed again when Death completes), and stores the line used later by
        // RemoveMonsterAtLine and FailGame.
        healthPoint = defaultHealthPoint;
        hitPoint = 0;

        mainAnimation.gameObject.SetActive(true);
        mainAnimation.state.Complete += State_Complete;
        mainAnimation.state.SetAnimation(0, "Move", true);

        spawnLine = line;

        colliderComponent.enabled = true;

        isStan = false;
        isDeath = false;
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.animation.name)
        {
            case "Death":
                mainAnimation.state.Complete -= State_Complete;

                if (isWin)
                {
                    // After a win death the sparks stay visible another 0.2 s before the sparks
                    // and the monster are hidden; the tween is stored so Pause can hold it.
                    sparksWaitTween = DOVirtual.DelayedCall(0.2f, () => {
                        sparksIsActive = false;
                        sparks.gameObject.SetActive(false);
                        gameObject.SetActive(false);
                    });
                }
                else
                {
                    gameObject.SetActive(false);
                }
                break;

            case "PushBack":
                // hitPoint counts hits taken, so after the first hit the loop is Idle2 and after
                // the second Idle3.
                mainAnimation.state.SetAnimation(0, "Idle" + (hitPoint + 1).ToString(), true); //Після відштовхування вмикається анімація Idle
                break;
        }
    }

    //=== ЕФЕКТ ЕНЕРГИ ===
    //Активує ефект енергії, коли анімація доходит до полетів - списується енергія
    private void EnergyEffect()
    {
        GameObject energyEffect = energyEffectsPool.GetPooledObject();

        energyEffect.transform.position = transform.position;
        energyEffect.SetActive(true);

        // The lambda calls EneregyValueOfSituation when the callback runs, so it reads healthPoint
        // at that moment rather than at this call; reacionToHit lowers healthPoint right after
        // EnergyEffect.
        rewartEnergyEffect.Move(energyEffect, () => EnergyVisualization(EneregyValueOfSituation()));
    }

    private void EnergyVisualization(float energyUp)
    {
        energyVisualize.PowerUp(energyUp);
    }

    //Обчислює кількість енергії для списання залежно від монстра
    private float EneregyValueOfSituation()
    {
        float energValueOfSituation = this.energyPowerUp;

        // With energyPowerUp 10, three health points give 7, one gives 10 times
        // energyDiferentionalOfType, and any other value gives 10.
        switch (healthPoint)
        {
            case 1:
                energValueOfSituation *= energyDiferentionalOfType;
                break;
            case 3:
                energValueOfSituation *= 0.7f;
                break;
        }

        return energValueOfSituation;
    }

    public void reacionToHit()
    {
        EnergyEffect();

        healthPoint--;
        hitPoint++;

        // Zero health kills; one or two stun and push back; any other remaining value gets only
        // the energy effect and the counter changes.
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
        }
    }

    private string RandomDeadSound()
    {
        // The int overload excludes the upper bound, so the suffix is 1 to 4.
        return "Monster Death " + Random.Range(1, 5).ToString();
    }

    private void Death()
    {
        if (isWin == false)
        {
            AudioController.PlaySound(RandomDeadSound());
        }

        isDeath = true;
        // Killing the stun timer keeps StanEnd from re-enabling the collider and replacing Death
        // with Move.
        TweenController.TweenKill(stanTween);
        mainAnimation.state.SetAnimation(0, "Death", false);

        // Frees this line in the manager's per-line count used for line selection.
        monstersManager.RemoveMonsterAtLine(spawnLine);

        colliderComponent.enabled = false;
    }

    private void Stan()
    {
        AudioController.PlaySound("Vistrel 3");

        mainAnimation.state.SetAnimation(0, "PushBack", false);

        isStan = true;
        // A hit during a stun kills the old timer, so the 2 s stun restarts instead of StanEnd
        // running twice.
        TweenController.TweenKill(stanTween);
        stanTween = DOVirtual.DelayedCall(2f, StanEnd);

        Repulsion();
    }

    //Запускає монетер відштовхування для монстра
    private void Repulsion()
    {
        // These are float arguments, so with min 1 and max 2 the draw lies in 10 to 30 and the
        // push is 1 to 3 units to the right.
        float repulsionPower = Random.Range(repulsionPowerMin * 10, (repulsionPowerMax + 1) * 10) / 10;

        if (healthPoint == 2)
        {
            //Якщо монстр вже на сильне життя монстра сторовна, то він не буде сильно відштовхуватись
            repulsionPower *= 0.7f;
        }

        float repulsionTargetX = transform.position.x + repulsionPower;

        // The target is capped at x 7, so a monster near the right edge moves at most to 7.
        if (repulsionTargetX > 7)
        {
            repulsionTargetX = 7;
        }

        repulsionTween = transform.DOMoveX(repulsionTargetX, repulsionTime).SetEase(Ease.OutSine);
    }

    private void StanEnd()
    {
        // Resumes walking with the numbered move, Move2 after one hit, and makes the monster
        // hittable again.
        mainAnimation.state.SetAnimation(0, "Move" + (hitPoint + 1).ToString(), true);
        colliderComponent.enabled = true;

        isStan = false;
    }

    private void FixedUpdate()
    {
        // Once leftDestroyPos has been crossed nothing more runs, so the crossing is handled a
        // single time.
        if (isKillHero == true)
        {
            return;
        }

        if (isPause == false && isStan == false && isDeath == false)
        {
            transform.Translate(Vector3.left * monstersManager.MoveSpeed * Time.fixedDeltaTime);

            // After the energy bar is won, a walking monster halts where it is.
            if (energyVisualize.IsWin)
            {
                StopSelf();
            }
        }

        // This check runs even while paused or stunned; crossing either stops the monster after a
        // win or fails the game on this monster's line.
        if (transform.position.x < leftDestroyPos)
        {
            isKillHero = true;

            if (energyVisualize.IsWin == true)
            {
                StopSelf();
            }
            else
            {
                finalBattleManager.FailGame(spawnLine);
            }
        }
    }
}
