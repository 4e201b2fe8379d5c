/*
 * Drives the player character during the tutorial: Spine animations on two tracks (0 for the legs,
 * 1 for the upper body), DOTween moves for jumps, landing and climbing slopes, and a manual fall
 * step. Button presses come in through ControlButton and run attack or jump, while the ground
 * checker reports contacts through CheckGroundType and DownCheck. Spine events drive the firing
 * and landing steps. Progress is reported back to TutorialRunnerManager.Instance, which also sends
 * pause, play and end-of-tutorial events. The flags isGround, isFly, isAttack, isJump and
 * isJumpDouble are shared by these paths and decide which animation and move each input gets.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;
using OBTAVEL;

public class PlayerControlTutorial : MonoBehaviour {

    public static event CallBack reactionMonet;
    public static event CallBackVal failPers;
    /// <summary>
    /// Set in Awake, so other scripts can reach the most recently awakened instance.
    /// </summary>
    public static PlayerControlTutorial Instance = null;

    /// <summary>
    /// jumpTween holds whichever vertical move is currently running: the jump, the double jump or
    /// the landing drop.
    /// </summary>
    private Tween waitStartTween = null,
                  waitFailTween = null,
                  waitLineDrawTween = null,
                  waitActionTween = null,
                  jumpTween = null,
                  doubleJumpTween = null,
                  walkUpTween = null;
    private Obstacle contactObstacleScript;

    [HeaderAttribute("================= CONTROL VALUES =================")]
    [SerializeField] private float jumpPower;
    [SerializeField] private float jumpTime;
    /// <summary>
    /// downCounter is copied from this value in InitVariable and again on each ground contact, so
    /// its serialized value is replaced at start.
    /// </summary>
    [SerializeField] private float startDownPower;
    [SerializeField] private float downCounter;
    /// <summary>
    /// Cached in Start so that Down moves by a fixed step per call, whatever the frame time is.
    /// </summary>
    private float vaitDestroy;
    private float fixedDeltaTime;
    private float defaultAnimationTimeScale;
    private bool isJump;
    private bool inJump;
    private bool isDown;
    private bool isFail;
    private bool isPause;
    private bool isAttack;
    private bool isGround;
    private bool isEndGame;
    private bool isJumpDouble;
    private bool isShieldActive;
    private bool isUpPltfContact;
    private bool isContactGroundCompositor;

    /// <summary>
    /// Applied to each climbing tween; at 1.0 the tween runs at normal speed.
    /// </summary>
    private float TimeRate = 1.0f;

    [HeaderAttribute("================= MAIN COMPONENTS =================")] 
    [SerializeField] private SkeletonAnimation playerAnimation;
    [SerializeField] private GrounCheckerOnTutorial groundChecker;
    [SerializeField] private PlayerShield shield;
    [SerializeField] private GameObject bulet;
    [SerializeField] private GameObject fireOnShot;
    private Collider2D triggerColider;

    private Pool energyEffectsPool;
    private RewartEnergyEffect rewartEnergyEffect;

    [HeaderAttribute("================= ATTACK RAY =================")]
    [SerializeField] private float attackDistance;
    [SerializeField] private float attackSpeed;
    [SerializeField] private float attackHeight;
    private float counter;

    [SerializeField] private PausePanel pausePanel;
    private bool isFly = true;




    private void Awake()
    {

        Instance = this;

    }

    /// <summary>
    /// Initialize needs playerAnimation.state, the manager instance and the pool, so it runs after
    /// they are cached here.
    /// </summary>
    void Start()
    {
        rewartEnergyEffect = RewartEnergyEffect.Instance;

        energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");
        fixedDeltaTime = Time.fixedDeltaTime;
        defaultAnimationTimeScale = playerAnimation.state.TimeScale;

        Initialize();
    }


    /// <summary>
    /// Only the button and end-of-tutorial handlers are removed through UnSubscribe; the Spine
    /// handlers stay attached unless UnSubscribeAnimation ran during a failure.
    /// </summary>
    private void OnDisable()
    {
        TutorialRunnerManager.OnPause -= Pause;
        TutorialRunnerManager.OnPlay -= Play;

        groundChecker.gameObject.SetActive(false);

        UnSubscribe();
        TweenController.TweenKill(waitFailTween);
    }

    /// <summary>
    /// The collider is only fetched on the first enable; on later enables it is switched back on,
    /// because the trigger handling may have turned it off.
    /// </summary>
    private void OnEnable()
    {
        AudioController.PlaySound("lazer");

        if (triggerColider != null)
        {
            if (!triggerColider.enabled)
            {
                triggerColider.enabled = true;
            }
        }
        else
        {
            triggerColider = GetComponent<Collider2D>();
        }
    }

    private void Subscribe()
    {

        TutorialRunnerManager.OnPause += Pause;
        TutorialRunnerManager.OnPlay += Play;
        ControlButton.OnButtonPress += OnButtonPress;
        playerAnimation.state.Complete += State_Complete;
        playerAnimation.state.Event += State_Event;
        TutorialRunnerManager.OnEndTutorial += EndGame;

    }
    private void UnSubscribe()
    {
        ControlButton.OnButtonPress -= OnButtonPress;
        TutorialRunnerManager.OnEndTutorial -= EndGame;
    }
    /// <summary>
    /// Presses are dropped while isFail is set. Pause does not block them.
    /// </summary>
    private void OnButtonPress(ControlButton.ButtonType type)
    {
        if (!isFail)
        {
            switch (type)
            {
                case ControlButton.ButtonType.Attack:
                    Attack();
                    break;
                case ControlButton.ButtonType.Jump:
                    JumpCHeck();
                    break;
            }
        }
    }
    /// <summary>
    /// Only the animation is frozen here; isPause separately stops the manual fall in Down.
    /// </summary>
    private void Pause()
    {


        isPause = true;

        playerAnimation.state.TimeScale = 0f;

    }
    private void Play()
    {

        isPause = false;


        playerAnimation.state.TimeScale = defaultAnimationTimeScale;

    }




    #region ANIMATIONS


    public void AttackEnd()
    {
        isAttack = false;
    }

    /// <summary>
    /// When a non-looping Spine animation finishes, this picks what comes next: death clips end the
    /// animation events, and the take-off clip gives way to a looping mid-air pose.
    /// </summary>
    private void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.animation.name)
        {
            case "Death":
                FailAnimEnd();
                break;
            case "EpicDeathStart":
                EpicFailAnimEnd();
                break;
            case "JumpBottom":
                JumpIdleAnimation();
                break;

        }
    }

    private void FailAnimEnd()
    {
        UnSubscribeAnimation();
    }

    private void EpicFailAnimEnd()
    {
        UnSubscribeAnimation();

        playerAnimation.state.SetAnimation(0, "EpicFailCycle", true);
    }

    /// <summary>
    /// The upper track is left alone while an attack is playing, so the firing clip is not cut off.
    /// </summary>
    private void JumpIdleAnimation()
    {
        playerAnimation.state.SetAnimation(0, "JumpIdleBottom", true);
        if (!isAttack)
        {
            playerAnimation.state.SetAnimation(1, "JumpIdleTop", true);
        }
    }

    /// <summary>
    /// Runs on the FireEnd event and puts back the upper-body loop that fits the current state,
    /// checking ground first, then flight, then a plain jump.
    /// </summary>
    void EndAttack()
    {
        isAttack = false;
        if (!isFail)
        {
            if (isGround)
            {
                playerAnimation.state.SetAnimation(1, "RunTop", true);
            }
            else if (isFly)
            {
                playerAnimation.state.SetAnimation(1, "flyTop", true);
            }
            else
            {
                playerAnimation.state.SetAnimation(1, "JumpIdleTop", true);
            }
        }
    }

    /// <summary>
    /// This has an effect only after isFail is set, so normal clip endings never remove these
    /// handlers.
    /// </summary>
    private void UnSubscribeAnimation()
    {
        if (isFail)
        {
            playerAnimation.state.Complete -= State_Complete;
            playerAnimation.state.Event -= State_Event;
        }
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "Fire":
                Shot();
                break;
            case "FireEnd":
                EndAttack();
                break;
            case "LandingEnd":
                LandingEnd();
                break;
        }
    }

    /// <summary>
    /// Runs at the end of the SuperHeroLanding clip. It clears the attack lock that the landing
    /// set, starts the run loop, and only then turns on ground detection.
    /// </summary>
    private void LandingEnd()
    {
        isAttack = false;
        WalkAnimCHeck();
        TutorialRunnerManager.Instance.WalkingStart();
        groundChecker.gameObject.SetActive(true);
    }

    /// <summary>
    /// While attacking, only the legs switch to the jump clip, so the FireTop clip on track 1 keeps
    /// playing.
    /// </summary>
    private void JumpAnimCHeck()
    {
        if (isAttack)
        {
            playerAnimation.state.SetAnimation(0, "JumpBottom", false);
        }
        else
        {
            playerAnimation.state.SetAnimation(1, "JumpTop", false);
            playerAnimation.state.SetAnimation(0, "JumpBottom", false);
        }
    }

    /// <summary>
    /// A clip already running on the track is not restarted, so calling this on each ground contact
    /// does not reset the run cycle. An empty track gets the clip queued instead.
    /// </summary>
    private void AnimOnTrackIndex(int trackIndex, string animation)
    {
        if (playerAnimation.state.GetCurrent(trackIndex) != null)
        {
            if (playerAnimation.state.GetCurrent(trackIndex).animation.name != animation)
            {
                playerAnimation.state.SetAnimation(trackIndex, animation, true);
            }
        }
        else
        {
            playerAnimation.state.AddAnimation(trackIndex, animation, true, 0);
        }
    }

    #endregion


    private void SuicidePrevention()
    {
        Vector3 startPos = transform.position;
        bool isContactFatalOnLine = false;
        Vector3 endPos = new Vector3(transform.position.x + 5.0f, transform.position.y - 40, transform.position.x);

        RaycastHit2D[] contacts = Physics2D.LinecastAll(startPos, endPos);
        foreach (RaycastHit2D contact in contacts)
        {
            if (contact.collider.gameObject.tag == "Obstacle" ||
                contact.collider.gameObject.tag == "FatalPit")
            {
                isContactFatalOnLine = true;
            }
        }

        if (isContactFatalOnLine)
        {
            waitStartTween = DOVirtual.DelayedCall(1, PlayerActive);
        }
        else
        {
            PlayerActive();
        }
    }

    /// <summary>
    /// PlayerActive runs first and InitVariable afterwards, so the flags are reset after the fly
    /// animation and subscriptions are set up.
    /// </summary>
    public void Initialize()
    {
        PlayerActive();
        InitVariable();
    }

    /// <summary>
    /// isEndGame and isDown are not reset here.
    /// </summary>
    private void InitVariable()
    {
        isFly = true;
        isJump = false;
        inJump = false;
        isFail = false;
        isPause = false;
        isGround = false;
        isAttack = false;
        isJumpDouble = false;
        isShieldActive = false;
        isUpPltfContact = false;
        isContactGroundCompositor = false;

        downCounter = startDownPower;
    }

    /// <summary>
    /// Ground detection turns on here only when the manager reports IsFirstContact; otherwise
    /// LandingEnd turns it on later.
    /// </summary>
    private void PlayerActive()
    {
        if (TutorialRunnerManager.Instance.IsEndTutorial)
        {
            isEndGame = true;
        }

        playerAnimation.state.SetAnimation(0, "fly", true);
        Subscribe();

        if (TutorialRunnerManager.Instance.IsFirstContact)
        {
            groundChecker.gameObject.SetActive(true);
        }

    }


    /// <summary>
    /// Drops the player 5.2 units in 0.3 s at constant speed. Setting isAttack blocks firing until
    /// the LandingEnd event clears it.
    /// </summary>
    public void SuperHeroLanding()
    {
        isAttack = true;
        playerAnimation.state.SetAnimation(0, "LandingBottom", false);
        playerAnimation.state.SetAnimation(1, "LandingTop", false);

        jumpTween = transform.DOMoveY(transform.position.y - 5.2f, 0.3f).SetEase(Ease.Linear);
    }


    /// <summary>
    /// A first jump needs ground contact. A second jump needs isJump, which is not set in this
    /// class and comes only through the IsJump setter, and it is allowed once until GroundCHeck
    /// clears isJumpDouble.
    /// </summary>
    public void JumpCHeck()
    {
        if (isGround)
        {
            JumpStart();
        }
        else if (isJump && !isJumpDouble)
        {
            JumpDouble();
        }

    }

    private void JumpStart()
    {

        // Stops any slope climb still running, so its absolute Y target does not fight the jump
        // tween.
        if(isContactGroundCompositor)
        {
            TweenController.TweenKill(walkUpTween);
        }

        Jump(jumpTween);

        TutorialRunnerManager.Instance.JumpComplete();

    }

    /// <summary>
    /// Killing jumpTween first stops the rise of the first jump; Jump then stores the new rise in
    /// jumpTween.
    /// </summary>
    private void JumpDouble()
    {
        TweenController.TweenKill(jumpTween);
        Jump(doubleJumpTween);
        isJumpDouble = true;

        TutorialRunnerManager.Instance.DoubleJumpComplete();

    }


    /// <summary>
    /// Moves up by jumpPower over jumpTime with ease-out, measured from the current Y, so a double
    /// jump starts from wherever the first jump had reached.
    /// </summary>
    private void Jump(Tween _jumpTween)
    {
        AudioController.PlaySound("prichok");

        inJump = true;
        isFly = false;

        if (isGround)
        {
            isGround = false;
        }

        JumpAnimCHeck();

        jumpTween = transform.DOMoveY(transform.position.y + jumpPower, jumpTime).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            inJump = false;
        });
    }

    /// <summary>
    /// height is an absolute world Y, not an offset. The tween is kept in walkUpTween so a jump can
    /// cancel it.
    /// </summary>
    private void walkUp(float height, float time, Ease easing, float delay)
    {

        walkUpTween = transform.DOMoveY(height, time).SetEase(easing).SetDelay(delay);
        walkUpTween.timeScale = TimeRate;

    }

    /// <summary>
    /// Each call moves the player down by fixedDeltaTime times downCounter; for example, 0.02 times
    /// 10 gives 0.2 units. Nothing moves while paused or after the game ends, because EndGame sets
    /// isPause.
    /// </summary>
    private void Down()
    {
        if (isPause) return;
        transform.Translate(Vector3.down * fixedDeltaTime * downCounter);

        if (!isDown)
        {
            isDown = true;
        }

    }

    private void Attack()
    {
        // isAttack is also the landing lock: a press during the landing or a shot is ignored.
        if (!isFail && !isAttack) 
        {
            isAttack = true;
            // This sets the whole animation state to scale 1, not to the cached default scale.
            playerAnimation.state.TimeScale = 1;
            playerAnimation.state.SetAnimation(1, "FireTop", false);
        }
    }
    /// <summary>
    /// Runs on the Fire event of the FireTop clip. It places the muzzle flash and the bullet 3.3
    /// units ahead and 2.8 units above the player, then shows them.
    /// </summary>
    private void Shot()
    {
        AudioController.PlaySound("Vistrel 2D");

        Vector3 shotPoint = new Vector3(transform.position.x + 3.3f, transform.position.y + 2.8f, transform.position.z);
        fireOnShot.transform.position = shotPoint;
        bulet.transform.position = shotPoint;

        fireOnShot.SetActive(true);
        bulet.SetActive(true);

        TutorialRunnerManager.Instance.AttackComplete();

    }

    /// <summary>
    /// The idle pose is set only if the player is grounded. In the air, the switch happens later in
    /// CheckGroundType, which checks isEndGame on the next ground contact.
    /// </summary>
    private void EndGame()
    {
        if (isGround)
        {
            playerAnimation.state.ClearTrack(1);
            playerAnimation.state.SetAnimation(0, "Idle", true);
        }

        isEndGame = true;
        isPause = true;

    }




    /// <summary>
    /// Each tag maps to one reaction. A hit obstacle has its collider turned off, so it cannot
    /// trigger again.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        switch (col.tag)
        {
            case "Monet":
                ReactionToMonet(col);
                break;
            case "Boosters":
                ReactionToBooster(col);
                break;
            case "Obstacle":
                col.GetComponent<ObstacleOnTutorial>().DestroyObstacle(transform.position);
                col.enabled = false;
                break;

        }

    }

    /// <summary>
    /// A pooled effect starts at the coin's position and is handed to RewartEnergyEffect with the
    /// manager's MonetCheck as its callback; then the coin is hidden.
    /// </summary>
    private void ReactionToMonet(Collider2D col)
    {
        AudioController.PlaySound("moneta");

        var go = energyEffectsPool.GetPooledObject();
        go.transform.position = col.gameObject.transform.position;
        go.SetActive(true);

        rewartEnergyEffect.Move(go, TutorialRunnerManager.Instance.MonetCheck);
        col.gameObject.SetActive(false);
    }

    private void ReactionToBooster(Collider2D col)
    {

        col.gameObject.SetActive(false);
        ShieldActive();

    }

    private void ShieldActive()
    {
        AudioController.PlaySound("Shit");

        shield.Enable();

        TutorialRunnerManager.Instance.ShieldActive();
    }

    public void ShieldDisable()
    {
        AudioController.PlaySound("Shit");
        shield.Disable();
    }


    /// <summary>
    /// On ground, the fall speed goes back to startDownPower. In the air, one fall step runs, and
    /// the fly pose is entered unless the player has failed.
    /// </summary>
    public void DownCheck(bool ground)
    {
        if (ground)
        {
            isFly = false;
            downCounter = startDownPower;

            if (!isGround)
            {
                isGround = true;
            }

        }
        else
        {
            isGround = false;
            isContactGroundCompositor = false;
            Down();
            if (!isFail)
            {
                FlyCHeck();
            }

        }
    }

    public delegate void CallBack();
    public delegate void CallBackVal(int persNmbr, int persType);

    public bool IsContactGroundCompositor
    {
        get { return isContactGroundCompositor; }
        set { isContactGroundCompositor = value; }
    }
    public bool IsFail
    {
        get { return isFail; }
    }

    public bool IsJump
    {
        get { return isJump; }
        set { isJump = value; }
    }

    public bool InJump
    {
        get { return inJump; }
        set { inJump = value; }
    }
    public bool IsGround
    {
        get { return isGround; }
        set { isGround = value; }
    }


    /// <summary>
    /// After the game ends, any ground contact stops detection, shows the idle pose and hands
    /// control to the runner, skipping the tag handling.
    /// </summary>
    public void CheckGroundType(string tag, int IDcontactObj, float yPos, float xPos )
    {
        if (isEndGame)
        {
            groundChecker.gameObject.SetActive(false);
            playerAnimation.state.SetAnimation(0, "Idle", true);
            TutorialRunnerManager.Instance.GoToRunner();
            return;
        }

        switch (tag)
        {
            case "Ground":
                GroundCollision(IDcontactObj);
                break;
            case "UpPlatform":
                UpPlatformCollision(IDcontactObj);
                break;
            case "GroundCompositorNormal":
                // Slope pieces climb to 8 units above the contact Y. The Height variant climbs to
                // 8.8, with a narrower window and a small delay.
                GroundCompositorCollision(IDcontactObj, 
                                          yPos + 8f, 
                                          xPos, 
                                          maxX_pos: 1.4f, 
                                          distInc: 3.5f, 
                                          time: WalkUpTime(3.5f), 
                                          easing: Ease.OutSine,
                                          delay: 0);
                break;
            case "GroundCompositorHeight":
                GroundCompositorCollision(IDcontactObj,
                                          yPos + 8.8f,
                                          xPos,
                                          maxX_pos: 1.1f,
                                          distInc: 3.2f,
                                          time: WalkUpTime(3.5f),
                                          easing: Ease.OutQuad,
                                          delay: 0.01f);
                break;

        }

    }

    /// <summary>
    /// Gives 3.5 divided by the platform distance per second; at 7 units per second, that is 0.5 s.
    /// If the speed is 0, float division gives positive infinity.
    /// </summary>
    private float WalkUpTime(float koofDistance)
    {
        float time = 1 / (TutorialRunnerManager.Instance.GetPlatfDistOnSecond() / koofDistance);
        return time;
    }

    private void GroundCollision(int IDcontactObj)
    {
        GroundCHeck(false, false, IDcontactObj);
    }

    /// <summary>
    /// isDown becomes true on the first Down call and nothing here clears it, so upper platforms
    /// only count once the player has fallen at least once.
    /// </summary>
    private void UpPlatformCollision(int IDcontactObj)
    {

        if (isDown)
        {
            GroundCHeck(false, true, IDcontactObj);
        }

    }

    private void GroundCompositorCollision(int IDcontactObj, float height, float xPos, float maxX_pos, float distInc, float time, Ease easing, float delay)
    {
        //чтоб не лез наверх если ты не на правильном участке
        float curTime = WalkUpTimeCalculate(time, xPos, distInc, maxX_pos);

        if (curTime > 0)
        {
            walkUp(height, curTime, easing, delay);
        }
        
        GroundCHeck(false, false, IDcontactObj);
        isContactGroundCompositor = true;
    }

    /// <summary>
    /// The climb window ends at maxX_pos past the player's X and starts distInc before that.
    /// Contacts at or before the start give 0, so no climb happens. For the Normal slope with the
    /// player at x 0, the window runs from -2.1 to 1.4. A contact at x 0 gives a factor of (3.5
    /// minus 1.4) over 3.5, which is 0.6, so a 0.5 s base time becomes 0.3 s. A contact at x 2.1 is
    /// 0.7 past the end, which gives 4.2 over 3.5, or 1.2, and a time of 0.6 s.
    /// </summary>
    private float WalkUpTimeCalculate(float time, float xPos, float distInc, float maxX_pos)
    {
        maxX_pos = transform.position.x + maxX_pos;
        float minX_pos = maxX_pos - distInc;

        if (xPos > minX_pos)
        {
            float koofTime;

            if (xPos > maxX_pos)
            {
                float distFormEndPos = (maxX_pos - xPos) * (-1);
                koofTime = (distInc + distFormEndPos) / distInc;
            }
            else
            {
                koofTime = (distInc - (maxX_pos - xPos)) / distInc;
            }

            if(koofTime < 0)
            {
                koofTime *= (-1);
            }

            return time * koofTime;
        }
        return 0;
    }

    /// <summary>
    /// Any ground contact clears both jump flags, so the next press can jump again. The platform ID
    /// is registered with the ground checker, which Fly clears when the player leaves the ground.
    /// </summary>
    private void GroundCHeck(bool dJumpCHeck, bool upPlatfCHeck, int IDcontactObj)
    {

        if (isJump)
        {
            isJump = false;
        }
        if (isJumpDouble)
        {
            isJumpDouble = false;
        }


        groundChecker.AddPlatformID(IDcontactObj);
        isUpPltfContact = upPlatfCHeck;

        WalkAnimCHeck();

    }

    /// <summary>
    /// While attacking, only the legs switch to running, leaving the firing clip on the upper
    /// track.
    /// </summary>
    private void WalkAnimCHeck()
    {
        if (!isAttack)
        {
            AnimOnTrackIndex(0, "RunBottom");
            AnimOnTrackIndex(1, "RunTop");
        }
        else
        {
            AnimOnTrackIndex(0, "RunBottom");
        }
    }

    public void SetAnimationTimeScale(float timeScale)
    {
        playerAnimation.state.TimeScale = timeScale;
    }

    /// <summary>
    /// The check against isFly keeps the fly clips from restarting on each airborne DownCheck call.
    /// </summary>
    private void FlyCHeck()
    {
        if (!isFly)
        {
            Fly();
        }
    }

    /// <summary>
    /// Forgetting the platform IDs here means the platforms touched next are registered from an
    /// empty list.
    /// </summary>
    private void Fly()
    {
        isFly = true;
        groundChecker.ClearPlatformsID();
        playerAnimation.state.SetAnimation(0, "flyBottom", true);
        if (!isAttack)
        {
            playerAnimation.state.SetAnimation(1, "flyTop", true);
        }
    }


    private void ClearInJump()
    {
        inJump = false;
    }

}
