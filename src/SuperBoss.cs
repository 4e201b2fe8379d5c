/*
 * Controls the final battle boss. Start picks one of superMonsters (the level's chosen monster, or
 * a random one without a LevelManager), applies a grade skin and starts its idle loop. The loop
 * alternates idleAnimations[0] and idleAnimations[1] through a random-length timer and the IdleEnd
 * animation event. EndGame plays Hit, the Hit event switches to Death, and once Death completes
 * the handlers are removed and FinalBattleManager.winKatScene runs after 0.1 s.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using OBTAVEL;

public class SuperBoss : MonoBehaviour
{
    public static SuperBoss Instance;
    private SkeletonAnimation monsterBossAnimation;

    [SerializeField]
    private SkeletonAnimation[] superMonsters;

    private Tween waitNewAnimTween;

    [SerializeField]
    private float minChangeAnimationTime;

    [SerializeField]
    private float maxChangeAnimationTime;

    [SerializeField]
    private string[] idleAnimations;

    private bool isPause;
    private bool isEndGame;
    private bool isChangeAnimationEnable;

    /// <summary>
    /// Index of the idle animation now playing; an IdleEnd event returns to idle 0 only while this
    /// is 1.
    /// </summary>
    private int curentAnimationNmbr = 1;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        CheckMonster();
    }

    private void OnEnable()
    {
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;
    }

    private void OnDisable()
    {
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;
    }

    private void Pause()
    {
        isPause = true;
    }

    private void Play()
    {
        isPause = false;
    }

    // проверяем есть ли выбраный монстр, если да то разрешаем ему начать работу
    void CheckMonster()
    {
        if (LevelManager.Instance != null)
        {
            SetMonster((int)LevelManager.Instance.SelectedLevelParams.monster);
        }
        else //если нет выбраного монстра, то выбираем свой и запускаем
        {
            SetMonster(Random.Range(0, superMonsters.Length));
        }
    }

    // Выбора монстра и разрешения ему работать (анимации запустить, скин наложить и т.д.)
    void SetMonster(int monsterType)
    {
        monsterBossAnimation = superMonsters[monsterType];
        monsterBossAnimation.gameObject.SetActive(true);

        if (LevelManager.Instance != null)
        {
            // Skin names are one-based, so a grade value of 0 gives Grade1.
            string skin = "Grade" + ((int)LevelManager.Instance.SelectJournalGrade+1).ToString();
            monsterBossAnimation.skeleton.SetSkin(skin);
        }

        // Both handlers are removed again in WinLevel after Death completes.
        monsterBossAnimation.state.Complete += State_Complete;
        monsterBossAnimation.state.Event += State_Event;

        IdleAnimation();
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "Hit":
                DeathState();
                break;
            case "IdleEnd":
                if (curentAnimationNmbr == 1)
                {
                    IdleAnimation();
                }
                else
                {
                    return;
                }
                break;
        }
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == "Death")
        {
            DOVirtual.DelayedCall(0.1f, WinLevel);
        }
    }

    void DeathState()
    {
        monsterBossAnimation.state.SetAnimation(0, "Death", false);
    }

    void WinLevel()
    {
        monsterBossAnimation.state.Complete -= State_Complete;
        monsterBossAnimation.state.Event -= State_Event;

        FinalBattleManager.Instance.winKatScene();
    }

    // состояние бездействия монстра: 1 - периодически делать разные ептоны, 2 - он стоит столбом
    void ChangeIdleAnimation()
    {
        int selectIdleAnimation = 1;

        curentAnimationNmbr = selectIdleAnimation;
        monsterBossAnimation.state.SetAnimation(0, idleAnimations[selectIdleAnimation], true);
    }

    void IdleAnimation()
    {
        curentAnimationNmbr = 0;

        monsterBossAnimation.state.SetAnimation(0, idleAnimations[0], true);

        // Float arguments, so the wait may be any time between the two limits.
        float randomTimeToNextState = Random.Range(minChangeAnimationTime, maxChangeAnimationTime);

        waitNewAnimTween = DOVirtual.DelayedCall(randomTimeToNextState, () => ChangeIdleAnimation());
    }

    public Vector3 bossPosition()
    {
        Vector3 position = monsterBossAnimation.transform.position;
        // Returns a point two units above the boss's transform.
        return new Vector3(position.x, position.y + 2, position.z);
    }

    public void EndGame()
    {
        isEndGame = true;

        // Killing the idle timer keeps a pending switch to the second idle from replacing Hit.
        TweenController.TweenKill(waitNewAnimTween);

        FinalBattleManager.Instance.StopMonsters();

        monsterBossAnimation.state.SetAnimation(0, "Hit", false);

        AudioController.PlaySound("boom");
    }

    public void PauseOnRuntime()
    {
        // Unlike the event-driven Pause, which only sets isPause, this freezes the Spine time
        // scale and holds the idle timer.
        monsterBossAnimation.state.TimeScale = 0;

        TweenController.TweenPause(waitNewAnimTween);
    }

    public void PlayOnRuntime()
    {
        monsterBossAnimation.state.TimeScale = 1;

        TweenController.TweenPlay(waitNewAnimTween);
    }
}
