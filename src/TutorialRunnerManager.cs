/*
 * Runs the runner tutorial scene as a fixed list of steps. Start sets up music, finger hints, the
 * step list and the UIManager pause and play handlers, and after WalkingStart FixedUpdate moves
 * the player right on every fixed step. When the player passes
 * tutorialPositions[completeTutorialsCount], walking and the player animation stop and that step
 * plays its voice line and hint. The step's completion method, called from outside or by a timer,
 * counts the step and resumes walking. The fifth MonetCheck spawns the new character and ends the
 * tutorial, and Skip leaves for the main scene at any time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using FenveFen;
using OBTAVEL_Tutorials;
using OBTAVEL;
using OBTAVEL.Audio;

public class TutorialRunnerManager : MonoBehaviour
{
    /// <summary>
    /// These events are static, so handlers stay registered across instances until they are
    /// removed.
    /// </summary>
    public delegate void CallBack();
    public static event CallBack OnEndTutorial;
    public static event CallBack OnPause;
    public static event CallBack OnPlay;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance wins.
    /// </summary>
    public static TutorialRunnerManager Instance;



    [SerializeField] GameObject playerObject;
    [SerializeField] GameObject newPlayer;
    [SerializeField] PlayerControlTutorial player;
    [SerializeField] float moveSpeed;
    [SerializeField] GameObject jumpButton;
    [SerializeField] GameObject attackButton;
    [SerializeField] Transform[] tutorialPositions;
    [SerializeField] Transform[] fingerTranforms;
    [SerializeField] GameObject shieldIconObj;
    [SerializeField] Image shieldIcon;
    [SerializeField] float shieldTime;
    [SerializeField] Camera viewGameCamera;
    [SerializeField] Camera ui_Camera;
    [SerializeField] AudioSource audSrc;
    [SerializeField] ObstacleOnTutorial[] obtacles;

    /// <summary>
    /// Steps are listed in trigger order, and FixedUpdate indexes them with completeTutorialsCount.
    /// </summary>
    List<TutorialsMethods> tutorials = new List<TutorialsMethods>();
    delegate void TutorialsMethods();
    bool isShieldActive;
    /// <summary>
    /// Index of the next step and of its trigger in tutorialPositions. Position checks run only
    /// while it is below 5.
    /// </summary>
    int completeTutorialsCount;
    bool isEndTutorial;
    bool isFingerActive;
    bool isPause;
    /// <summary>
    /// Set while a step or the obstacle line holds the player in place. It is separate from
    /// isPause, which follows the UI pause.
    /// </summary>
    bool walkingPause;
    bool isFirstContact;
    UIManager UIManagerScript;
    int barsCounter;
    /// <summary>
    /// One fixed step's share of a unit of movement; PersWalking scales it by moveSpeed.
    /// </summary>
    Vector2 right;

    int nextPersType;

    FingerTutorial fingerTutorial;

    Pool energyEffectsPool;
    
    RewartEnergyEffect rewartEnergyEffect;


    public bool IsFirstContact { get => isFirstContact; }
    public bool IsEndTutorial { get => isEndTutorial; }
    public bool IsPause { get => isPause; }


    void Awake()
    {
        Instance = this;
    }

    

    void Start()
    {
        FonMusik();

        rewartEnergyEffect = RewartEnergyEffect.Instance;

        energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");

        FingerTutorialInitialize();

        UIManagerScript = UIManager.Instance;

        // Computed once, so movement assumes Time.fixedDeltaTime stays as it was at Start.
        right = Vector2.right * Time.fixedDeltaTime;

        FirstContactCheckerOnTutorial.Instance.StartCheck(playerObject.transform);

        InitializeTutorialMethods();

        InitNewPers();

        Subscribe();

        UIManagerScript.SkipButtonActivate();
    }

    void FonMusik()
    {
        // Random.Range with ints excludes the upper bound, so one of tracks 1 to 6 is picked.
        AudioController.PlayMusic("Fon Gameplay Musik " + Random.Range(1, 7).ToString());
    }

    void OnDisable()
    {
        UnSubscribe();

        // Clears isPause and raises OnPlay, so disabling during a pause does not leave listeners
        // paused.
        Play();
    }

    void FingerTutorialInitialize()
    {
        // The steps call Play once and then NextStep six times in all, twice from the boosters
        // step, which matches these seven hints in order.
        fingerTutorial = new FingerTutorial(
            new Tap(fingerTranforms[0], false).SetLoops(-1),
            new Tap(fingerTranforms[1], false).SetLoops(-1),
            new Tap(fingerTranforms[2], false).SetLoops(-1),
            new Point(fingerTranforms[3], Directions.Up).SetLoops(-1),
            new Point(fingerTranforms[4], Directions.Up).SetLoops(-1),
            new Point(fingerTranforms[5], Directions.Up).SetLoops(-1),
            new Point(fingerTranforms[6], Directions.Up).SetLoops(-1)
        );
    }

    Vector3 DiferentialPosition(Vector3 pos)
    {
        // Converts a world point seen by the game camera into the UI camera's world space by way
        // of screen coordinates.
        Vector3 posOnScreen = viewGameCamera.WorldToScreenPoint(pos);

        return ui_Camera.ScreenToWorldPoint(posOnScreen);
    }

    void FixedUpdate()
    {
        // The walkingPause check stops the same step from firing again on each fixed step until
        // its completion clears the flag. The bound of 5 leaves the last list entry to be run
        // directly by AddPersTutorialState1.
        if(completeTutorialsCount < 5 && !walkingPause)
        {
            if(playerObject.transform.position.x >
            tutorialPositions[completeTutorialsCount].position.x)
            {
                walkingPause = true;

                PlayerControlTutorial.Instance.SetAnimationTimeScale(0);

                // Steps and positions share one index, so tutorialPositions needs at least five
                // entries.
                tutorials[completeTutorialsCount].Invoke();
            }
        }

        // Walking and the shield drain run every fixed step, so they keep their speed at any frame
        // rate (a delayed call runs at most once a frame).
        if(isFirstContact)
            Walking();

        if(isShieldActive)
            VisualizationShieldIcon();
    }

    void InitializeTutorialMethods()
    {
        tutorials.Add(JumpTutorial);

        tutorials.Add(DoubleJumpTutorial);

        tutorials.Add(AttackTutorial);

        tutorials.Add(BoostersTutorial);

        tutorials.Add(AddPersTutorialState1);

        tutorials.Add(AddPersTutorialState2);
    }

    /// <summary>
    /// Takes the first step; FixedUpdate walks on from here.
    /// </summary>
    public void WalkingStart()
    {
        isFirstContact = true;

        Walking();

        CameraOnTutorial.Instance.MainPlayer = playerObject;

        CameraOnTutorial.Instance.BindingToPlayer();

        CameraOnTutorial.Instance.StartMoveOnX();
    }

    /// <summary>
    /// Runs every fixed step once walking has started and moves nothing once isEndTutorial is set.
    /// Pauses skip movement.
    /// </summary>
    void Walking()
    {
        if(isEndTutorial)
            return;

        if(!isPause && !walkingPause)
        {
            PersWalking();
        }
    }

    void PersWalking()
    {
        // With a fixed step of 0.02 s and moveSpeed 5, each step moves 0.1 units, which is 5 units
        // per second.
        playerObject.transform.Translate(right * moveSpeed);
    }

    /// <summary>
    /// The fixedDeltaTime factors cancel, so this returns moveSpeed as distance per second, up to
    /// float rounding. For example, a moveSpeed of 5 returns 5.
    /// </summary>
    public float GetPlatfDistOnSecond()
    {
        var secondCof = 1/Time.fixedDeltaTime;
        
        var speedOnOneFrame = moveSpeed * Time.fixedDeltaTime;

        return speedOnOneFrame * secondCof;
    }

    void JumpTutorial()
    {
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("n-9"));
        
        isFingerActive = true;

        fingerTutorial.Play();

        jumpButton.SetActive(true);
    }
    void DoubleJumpTutorial()
    {
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("n-10"));
        
        isFingerActive = true;

        fingerTutorial.NextStep();

        // DoubleJumpComplete resets both flags to false.
        player.IsJump = true;
        player.InJump = true;
    }
    void AttackTutorial()
    {
        // Obstacles freeze during the lesson, and the matching completion method restarts them.
        PauseObstacles();

        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("n-11"));
        
        isFingerActive = true;

        fingerTutorial.NextStep();

        attackButton.SetActive(true);
    }
    void BoostersTutorial()
    {
        PauseObstacles();

        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("n-13"));
        
        isFingerActive = true;

        fingerTutorial.NextStep();

        // Two half-length timers split the n-13 line. For a 6 s clip, the second booster hint
        // shows at 3 s and the step completes at 6 s.
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-13").length * 0.5f, () => 
        {  
            fingerTutorial.NextStep();

            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-13").length * 0.5f, () => BoostersTutorialComplete());
        });
    }
    void AddPersTutorialState1()
    {
        isFingerActive = true;

        fingerTutorial.NextStep();

        // Raises the count to 5 itself, which ends the position checks in FixedUpdate, and then
        // runs the second state at once.
        completeTutorialsCount++;

        AddPersTutorialState2();
    }
    void AddPersTutorialState2()
    {
        // The final hint appears after 2 s while n-14 plays. AddPersComplete runs when the clip
        // ends and leaves the count unchanged.
        DOVirtual.DelayedCall(2, () => 
        {
            isFingerActive = true;

            fingerTutorial.NextStep();
        });
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("n-14"));

        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-14").length, () => AddPersComplete());
    }

    /// <summary>
    /// Every completion method follows one pattern: stop the voice line, hide the hint, restore the
    /// animation speed, count the step where it applies, and let walking resume.
    /// </summary>
    public void JumpComplete()
    {
        audSrc.Stop();

        isFingerActive = false;

        fingerTutorial.Hide();

        PlayerControlTutorial.Instance.SetAnimationTimeScale(1);

        completeTutorialsCount ++;

        walkingPause = false;
    }
    public void DoubleJumpComplete()
    {
        audSrc.Stop();

        isFingerActive = false;

        fingerTutorial.Hide();

        PlayerControlTutorial.Instance.SetAnimationTimeScale(1);

        completeTutorialsCount ++;

        walkingPause = false;

        jumpButton.SetActive(false);

        player.IsJump = false;
        player.InJump = false;
    }
    public void AttackComplete()
    {
        PlayObstacles();

        audSrc.Stop();

        isFingerActive = false;

        fingerTutorial.Hide();

        PlayerControlTutorial.Instance.SetAnimationTimeScale(1);

        completeTutorialsCount ++;

        walkingPause = false;

        attackButton.SetActive(false);
    }
    void BoostersTutorialComplete()
    {
        PlayObstacles();

        audSrc.Stop();

        isFingerActive = false;

        fingerTutorial.Hide();

        PlayerControlTutorial.Instance.SetAnimationTimeScale(1);

        completeTutorialsCount ++;

        walkingPause = false;
    }
    void AddPersComplete()
    {
        isFingerActive = false;

        fingerTutorial.Hide();

        PlayerControlTutorial.Instance.SetAnimationTimeScale(1);

        walkingPause = false;
    }
    /// <summary>
    /// Walking, the player animation and the obstacles hold for the length of the n-12 line, and
    /// then all resume.
    /// </summary>
    public void ObstacleTutorial()
    {
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("n-12"));
        
        walkingPause = true;
        
        PlayerControlTutorial.Instance.SetAnimationTimeScale(0);
        
        PauseObstacles();

        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-12").length, () => 
        {
            PlayObstacles();

            walkingPause = false;

            PlayerControlTutorial.Instance.SetAnimationTimeScale(1);
        });
    }
    /// <summary>
    /// Opens bar barsCounter before counting it, so bars 0 to 4 open. The fifth call shows icon 0,
    /// spawns the new character and stops walking.
    /// </summary>
    public void MonetCheck()
    {
        UIManagerScript.BarsOpen(barsCounter);
        
        barsCounter ++;

        if(barsCounter >= 5)
        {
            UIManagerScript.ActivatePersonIcon(0);
            
            InstNewPers();
            
            walkingPause = true;
        }
    }
    void InstNewPers()
    {
        if(OnEndTutorial != null)
            OnEndTutorial();

        // The new character appears 2.5 units behind the player and 3.5 units above.
        Vector3 newPersPos = new Vector3(playerObject.transform.position.x - 2.5f, playerObject.transform.position.y + 3.5f, playerObject.transform.position.z);

        newPlayer.transform.position = newPersPos;

        newPlayer.SetActive(true);

        // From here on Walking returns early, so the player stops moving for good.
        isEndTutorial = true;

        LevelManager.RunnerTutorialComplete();
    }

    void InitNewPers()
    {
        UIManagerScript.ActivatePersonIcon(1);
        UIManagerScript.NextPersonIconCheck(0);
    }

    public void GoToRunner()
    {
        SceneLoader.Instance.SwitchToScene(Scenes.MainScene);
    }

    public void ShieldActive()
    {
        shieldIconObj.SetActive(true);

        // Each pickup starts a full shield.
        shieldIcon.fillAmount = 1;

        isShieldActive = true;

        // Drains once right away, so the first drop happens at pickup.
        VisualizationShieldIcon();
    }

    /// <summary>
    /// Runs every fixed step while the shield is on. While paused, the fill does not drain.
    /// </summary>
    void VisualizationShieldIcon()
    {
        if(isShieldActive)
        {
            if(!isPause)
                FillAmountReduce(shieldIcon, shieldTime);
        }
    }

    void ShieldDisactive()
    {
        isShieldActive = false;

        PlayerControlTutorial.Instance.ShieldDisable();
    }

    void FillAmountReduce(Image icon, float boosterTime)
    {
        // Each fixed step removes fixedDeltaTime / shieldTime. With 0.02 s and 5 s that is 0.004,
        // so a full fill lasts about 250 unpaused steps, or 5 s. The shield turns off on the first
        // step that finds the fill at or below 0.
        if(icon.fillAmount > 0)
        {
            icon.fillAmount -= IncFillAmount(boosterTime);
        }
        else
        {
            ShieldDisactive();
        }
    }

    float IncFillAmount(float time)
    {
        return Time.fixedDeltaTime / time;
    }





    void Subscribe()
    {
        // Both handlers are removed in OnDisable.
        UIManager.OnPlay += Play;
        UIManager.OnPause += Pause;
    }

    void UnSubscribe()
    {
        UIManager.OnPlay -= Play;
        UIManager.OnPause -= Pause;
    }

    public void OnApplicationFocus(bool focus)
    {
    }



    void Pause()
    {
        isPause = true;

        if(OnPause != null)
            OnPause();

        // Only a showing hint is hidden, so Play can bring it back.
        if(isFingerActive)
            fingerTutorial.Hide();
    }

    void Play()
    {
        isPause = false;

        if(OnPlay != null)
            OnPlay();

        if(isFingerActive)
            fingerTutorial.Show();
    }

    void PauseObstacles()
    {
        foreach(var obstacle in obtacles)
        {
            obstacle.Pause();
        }
    }

    void PlayObstacles()
    {
        foreach(var obstacle in obtacles)
        {
            obstacle.Play();
        }
    }

    public void Skip()
    {
        // Marks the tutorial done before loading the main scene, as InstNewPers does at the
        // natural end.
        LevelManager.RunnerTutorialComplete();

        SceneLoader.Instance.SwitchToScene(Scenes.MainScene);
    }
}
