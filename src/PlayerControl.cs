/*
 * Drives one hero in a chain of running heroes. The hero with persNmbr 0 leads and acts on button
 * and key input at once. Each follower repeats the same jump and down commands later, delayed by
 * persNmbr times the time the level needs to cover the gap between heroes. Jumps are DOTween moves
 * on the Y axis. A follower that joins mid-jump copies its predecessor's jump start and
 * double-jump height from that hero's fields, so the chain follows the same arc. The public
 * DownCheck and CheckGroundType switch the hero between falling, running and walking up slopes.
 * Spine events drive shooting and landing, and Fail, the Complete handler and FailEnd carry a
 * death through to deactivation.
 */
using UnityEngine;
using Spine.Unity;
using System;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using DG.Tweening;
using OBTAVEL;

public class PlayerControl : MonoBehaviour
{
    public delegate void CallBack();
    /// <summary>
    /// Raised once a coin's energy effect has finished its flight, not at the moment the coin is
    /// touched; see EnergyVisualization.
    /// </summary>
    public static event CallBack reactionMonet;

    public delegate void CallBackVal(int persNmbr, int persType);
    /// <summary>
    /// Raised from Fail with the hero's place in the chain and its PlayerType as an int.
    /// </summary>
    public static event CallBackVal failPers;

    /// <summary>
    /// Set in Awake, so with several heroes it points at whichever one woke last.
    /// </summary>
    public static PlayerControl Instance;

    /// <summary>
    /// Start uses the enum name to find the hero's pools; for example BlueRescuer looks up pools
    /// named BlueRescuerBulet and BlueRescuerFire. Its int value indexes the hero skins.
    /// </summary>
    public enum PlayerType
    {
        BlueRescuer,
        OrangeRescuer,
        PinkRescuer,
        YellowRescuer,
        GreenRescuer
    };

    [Header("================= CONTROL VALUES =================")]
    [SerializeField]
    private PlayerType playerType;
    [SerializeField]
    private float jumpPower;
    [SerializeField]
    private float jumpTime;
    /// <summary>
    /// Current fall step factor. InitVariable and every landing reset it to startDownPower, so any
    /// value set here in the Inspector is replaced.
    /// </summary>
    [SerializeField]
    private float downCounter = 0;
    /// <summary>
    /// Down stops growing downCounter once it reaches this value, though the last step can go past
    /// it.
    /// </summary>
    [SerializeField]
    private float maxDownCounter;
    [SerializeField]
    private float downerSpeed;
    [SerializeField]
    private float startDownPower;
    /// <summary>
    /// How far EpicFail lowers the skeleton, over epicFailMoveOn_Y_Time seconds.
    /// </summary>
    [SerializeField]
    private float epicFailPos_Y;
    [SerializeField]
    private float epicFailMoveOn_Y_Time;
    [SerializeField]
    private float startDownSpeedAdditional;

    /// <summary>
    /// Delay before FailEnd hides the hero, copied from the timeDestroy passed to Fail.
    /// </summary>
    private float vaitDestroy;
    private float saveJumpTime;
    /// <summary>
    /// For a copied jump this is an absolute target Y, not a height. A follower that joins during
    /// this hero's copied jump reuses it.
    /// </summary>
    private float saveJumpPower;
    private float fixedDeltaTime;
    private float x_PosOnJumpStart;
    /// <summary>
    /// Y at the start of the latest jump. Followers add jumpPower to it to reach the same height.
    /// </summary>
    private float y_PosOnJumpStart;
    private float x_DistanceStartJump;
    /// <summary>
    /// Height gained between the jump start and the double jump. Followers use it to match the
    /// double-jump height.
    /// </summary>
    private float y_DistanceStartJump;
    private float downSpeedAdditional = 0;
    /// <summary>
    /// Time.time of the first pending jump input. A follower that joins later reads it to shorten
    /// its own wait.
    /// </summary>
    private float startTimeWaitAction;
    private float defaultAnimationTimeScale;

    /// <summary>
    /// True from a jump start until a ground contact, whereas inJump covers only the time a jump
    /// tween runs (and stays true after a fail).
    /// </summary>
    private bool isJump = false;
    private bool inJump = false;
    private bool isDown = false;
    private bool isFail = false;
    private bool isPause = false;
    private bool isAttack = false;
    private bool isGround = false;
    private bool isEndGame = false;
    /// <summary>
    /// True from the first jump input until a double jump or a landing, so a second press keeps the
    /// time of the first.
    /// </summary>
    private bool isWaitJump = false;
    private bool isLastHero = false;
    private bool isSaveJump = false;
    private bool isJumpDouble = false;
    private bool isShieldActive = false;
    private bool endMoveSkeleton = false;
    private bool isUpPltfContact = false;
    private bool isSaveJumpDouble = false;
    /// <summary>
    /// True while a copied double jump is scheduled but not yet started. A hero joining behind
    /// reads it.
    /// </summary>
    private bool waitSaveJumpDouble = false;
    /// <summary>
    /// False from Initialize until the first accepted platform contact. Until then obstacles are
    /// ignored and a fatal pit makes the hero jump.
    /// </summary>
    private bool isFirstGroundContact = false;
    private bool isContactGroundCompositor = false;

    private int persNmbr;
    private int typeNmbr;

    private Vector3 defaultSkeletonPos;

    private RewartEnergyEffect rewartEnergyEffect;

    [Header("================= MAIN COMPONENTS =================")]
    [SerializeField]
    private SkeletonAnimation playerAnimation;
    [SerializeField]
    private GroundChecker groundChecker;
    [SerializeField]
    private PlayerShield shield;
    [SerializeField]
    private GameObject catchOnPitObj;
    [SerializeField]
    private Collider2D triggerColider;
    [SerializeField]
    private CircleCollider2D shieldCollider;
    [SerializeField]
    private LastLight lastLight;
    [SerializeField]
    private GunInHero gun;
    [SerializeField]
    private HeroCollisionController heroCollisionController;

    private PlayerControl previosePlayer;
    private PlayGroundControl playGroundControl;

    private Tween waitStartTween;
    private Tween waitFailTween;
    private Tween waitLineDrawTween;
    private Tween waitActionTween;
    private Tween jumpTween;
    private Tween saveJumpTween;
    private Tween doubleJumpTween;
    private Tween walkUpTween;

    private Obstacle contactObstacleScript;

    private GameObject shotObj;

    private Pool bulets;
    private Pool firePool;
    private Pool energyEffectsPool;

    private float counter;
    /// <summary>
    /// Applied as the timeScale of delayed-action and walk-up tweens.
    /// </summary>
    private float TimeRate = 1f;
    private bool isFly = true;
    private string shotSound = string.Empty;

    /// <summary>
    /// Tag of the last ground contact. The follower behind reads it to decide whether to take an
    /// upper compositor.
    /// </summary>
    private string lastGroundType = string.Empty;

    /// <summary>
    /// Set only by Fail and InitVariable.
    /// </summary>
    public bool IsFail
    {
        get
        {
            return isFail;
        }
    }

    public bool InJump
    {
        get
        {
            return inJump;
        }
        set
        {
            inJump = value;
        }
    }

    public bool IsGround
    {
        get
        {
            return isGround;
        }
        set
        {
            isGround = value;
        }
    }

    public bool IsEndGame
    {
        get
        {
            return isEndGame;
        }
        set
        {
            isEndGame = value;
        }
    }

    public bool IsLastHero
    {
        get
        {
            return isLastHero;
        }
        set
        {
            isLastHero = value;
        }
    }

    public bool IsContactGroundCompositor
    {
        get
        {
            return isContactGroundCompositor;
        }
        set
        {
            isContactGroundCompositor = value;
        }
    }

    /// <summary>
    /// Place in the chain, with 0 as the leader. Changing it changes the input delay and whether
    /// Attack is allowed. Followers index PlayerControls and ActivePersons with persNmbr - 1.
    /// </summary>
    public int PersNmbr
    {
        get
        {
            return persNmbr;
        }
        set
        {
            persNmbr = value;
        }
    }

    public int TypeNmbr
    {
        get
        {
            return typeNmbr;
        }
        set
        {
            typeNmbr = value;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The pools and the shot sound depend on playerType, so it must be set before Start. If
        // gunSkinNmbr gives 2, the sound name is Shot2.
        energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");
        rewartEnergyEffect = RewartEnergyEffect.Instance;
        // Cached for Down, which moves by this amount times downCounter on each call.
        fixedDeltaTime = Time.fixedDeltaTime;

        playGroundControl = PlayGroundControl.Instance;

        bulets = PoolManager.GetPoolByName(playerType.ToString() + "Bulet");
        firePool = PoolManager.GetPoolByName(playerType.ToString() + "Fire");

        shotSound = "Shot" + SkinsManager.Instance.HeroSkins[(int)playerType].gunSkinNmbr();
    }

    void OnDisable()
    {
        // Input handlers are removed here only when the hero has not failed, because Fail has
        // already removed them. Killing waitFailTween keeps a pending FailEnd from running after
        // the hero was disabled some other way.
        PlayGroundControl.OnPause -= Pause;
        PlayGroundControl.OnPlay -= Play;
        groundChecker.gameObject.SetActive(false);
        if (!isFail)
        {
            UnSubscribe();
        }
        TweenController.TweenKill(waitFailTween);
    }

    void OnEnable()
    {
        // Re-enables the trigger collider that Fail or ShieldActive turned off, so a reused hero
        // can collide again. PlayerActive re-applies the shield state later.
        if (!triggerColider.enabled)
        {
            triggerColider.enabled = true;
        }
    }

    void Subscribe()
    {
        // Removal is split three ways: input handlers in UnSubscribe, pause handlers in OnDisable,
        // and Spine handlers in UnSubscribeAnimation.
        ControlButton.OnButtonPress += OnButtonPress;
        KeyListener.OnKeyPressed += ProcessKey;
        PlayGroundControl.OnPause += Pause;
        PlayGroundControl.OnPlay += Play;
        playerAnimation.state.Complete += State_Complete;
        playerAnimation.state.Event += State_Event;
    }

    void UnSubscribe()
    {
        // Removes only input, so a failed or winning hero still follows pause and play.
        ControlButton.OnButtonPress -= OnButtonPress;
        KeyListener.OnKeyPressed -= ProcessKey;
    }

    //=========================================
    // Players control section
    //=========================================

    private void OnButtonPress(ControlButton.ButtonType type)
    {
        // Attack acts at once and only for the leader. Down and Jump go through WaitAction with a
        // delay that is zero for the leader and grows with persNmbr, so the chain repeats each
        // command in turn.
        if (!isFail)
        {
            switch (type)
            {
                case ControlButton.ButtonType.Attack:
                    if (persNmbr == 0)
                    {
                        Attack();
                    }
                    break;
                case ControlButton.ButtonType.Down:
                    WaitAction(new CallBack(Down), DelayAction());
                    break;
                case ControlButton.ButtonType.Jump:
                    WaitAction(new CallBack(JumpCHeck), DelayAction(true));
                    break;
            }
        }
    }

    /// <summary>
    /// Keyboard version of OnButtonPress: W jumps, S moves down and A attacks. There is no isFail
    /// test here, but WaitAction and Attack make it themselves.
    /// </summary>
    private void ProcessKey(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.W:
                WaitAction(new CallBack(JumpCHeck), DelayAction(true));
                break;
            case KeyCode.S:
                WaitAction(new CallBack(Down), DelayAction());
                break;
            case KeyCode.A:
                if (persNmbr == 0)
                {
                    Attack();
                }
                break;
        }
    }

    private void Pause()
    {
        isPause = true;
        // The current time scale is saved so Play can restore it. Play relies on Pause having run
        // first.
        defaultAnimationTimeScale = playerAnimation.state.TimeScale;
        playerAnimation.state.TimeScale = 0f;
    }

    private void Play()
    {
        isPause = false;
        playerAnimation.state.TimeScale = defaultAnimationTimeScale;
    }

    public void AttackEnd()
    {
        // Hides the muzzle fire without restoring the upper track as EndAttack does. It expects
        // Shot to have set shotObj.
        isAttack = false;
        shotObj.SetActive(false);
    }

    private void State_Complete(Spine.TrackEntry trackEntry)
    {
        // Routes by animation name, so an animation renamed in the skeleton data no longer reaches
        // its branch.
        switch (trackEntry.Animation.Name)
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
        // End of a normal death: the Spine handlers are detached, the light that ObstacleFail
        // turned on is switched off, and deactivation is scheduled.
        UnSubscribeAnimation();
        lastLight.Disable();
        FailEnd();
    }

    private void JumpIdleAnimation()
    {
        // After the one-shot jump animation, the hero switches to looping air poses. The upper
        // track is left alone during an attack so the firing pose can finish.
        if (isFail) return;
        playerAnimation.state.SetAnimation(0, "JumpIdleBottom", true);
        if (!isAttack)
        {
            playerAnimation.state.SetAnimation(1, "JumpIdleTop", true);
        }

    }

    private void EpicFailAnimEnd()
    {
        // The epic death keeps the hero visible, looping EpicDeath. FailEnd(true) hides it later
        // unless the game has ended by then.
        FailEnd(true);
        UnSubscribeAnimation();
        playerAnimation.state.SetAnimation(0, "EpicDeath", true);
    }

    private void EndAttack()
    {
        // Restores the upper track to match the state: running on the ground, flying while
        // falling, otherwise idle in the air.
        isAttack = false;
        shotObj.SetActive(false);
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

    private void LandingEnd()
    {
        // Runs on the LandingEnd event of the landing started by SuperHeroLanding. It clears the
        // attack lock that held the upper track, starts the level's walking, enables ground checks
        // and starts timing.
        isAttack = false;
        playGroundControl.WalkingStart();
        WalkAnimCHeck();

        groundChecker.gameObject.SetActive(true);
        TimeManager.Instance.StartTiming();
    }

    void UnSubscribeAnimation()
    {
        // Spine handlers are detached only after a fail.
        if (isFail)
        {
            playerAnimation.state.Complete -= State_Complete;
            playerAnimation.state.Event -= State_Event;
        }
    }

    private void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Fire spawns the shot at the frame chosen in the animation, FireEnd ends the attack, and
        // LandingEnd ends the landing.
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

    private void JumpAnimCHeck()
    {
        // During an attack only the lower track plays the jump, so the firing upper pose
        // continues. When JumpBottom completes, JumpIdleAnimation follows.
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

    private void AnimOnTrackIndex(int trackIndex, string animation)
    {
        // Starts a looping animation only when needed. A track already playing the same animation
        // keeps running instead of restarting, a different one is replaced, and an empty track
        // gets it queued with no delay.
        if (playerAnimation.state.GetCurrent(trackIndex) != null)
        {
            if (playerAnimation.state.GetCurrent(trackIndex).Animation.Name != animation)
            {
                playerAnimation.state.SetAnimation(trackIndex, animation, true);
            }

        }
        else
        {
            playerAnimation.state.AddAnimation(trackIndex, animation, true, 0);
        }

    }

    //=========================================
    // Active checking section
    //=========================================

    public void Initialize(int nmbr)
    {
        // Entry point when a hero joins the chain, with nmbr as its order. The skeleton is put
        // back to local Y -0.39, which undoes the drop from EpicFail. Flags are reset before
        // ActivationChecking because the activation path reads them.
        persNmbr = nmbr;
        playerAnimation.transform.localPosition = new Vector3(playerAnimation.transform.localPosition.x, -0.39f, playerAnimation.transform.localPosition.z);
        playerAnimation.gameObject.transform.DOLocalMoveY(-0.39f, 0);
        lastLight.Disable();
        gun.Fade(1f);
        InitVariable();
        ActivationChecking();
    }

    void InitVariable()
    {
        // Returns every state flag and the fall acceleration to their start values. The shield
        // state is copied from the playground, so a hero joining while a shield is active gets one
        // too.
        isFly = true;
        isJump = false;
        inJump = false;
        isFail = false;
        isPause = false;
        isGround = false;
        isAttack = false;
        isEndGame = false;
        isLastHero = false;
        isSaveJump = false;
        isWaitJump = false;
        isJumpDouble = false;
        isUpPltfContact = false;
        endMoveSkeleton = false;
        isSaveJumpDouble = false;
        waitSaveJumpDouble = false;
        isFirstGroundContact = false;
        isContactGroundCompositor = false;
        lastGroundType = string.Empty;
        downCounter = startDownPower;
        downSpeedAdditional = startDownSpeedAdditional;
        isShieldActive = PlayGroundControl.Instance.IsShieldActive;
    }
    
    void ActivationChecking()
    {
        // The leader activates at once. A follower activates at once unless the leader is above Y
        // 14; in that case SuicidePrevention decides.
        if (persNmbr > 0)
        {
            if (PlayGroundControl.Instance.ActivePersons[0].transform.position.y > 14f)
            {
                SuicidePrevention(); 
            }
            else
            {
                PlayerActive();
            }
        }
        else
        {
            PlayerActive();
        }
    }

    void SuicidePrevention()
    {
        // Casts a line from just ahead of the hero up to height 13.5, at the X from
        // Pos_X_For_Y_OnStartCheck. If it crosses an UpPlatform or GroundCompositorUpper collider,
        // the follower activates now. Otherwise activation waits GetWaitActiveTime seconds in
        // waitStartTween.
        Vector3 startPos = new Vector3(transform.position.x+0.5f, transform.position.y, transform.position.z);
        bool distanceFree = false;
        float heightForCheck = 13.5f;
        float platfWidth = Pos_X_For_Y_OnStartCheck();
        Vector3 finishPos = new Vector3(platfWidth, heightForCheck, transform.position.z);

        RaycastHit2D[] hits = Physics2D.LinecastAll(startPos, finishPos);
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider.gameObject.tag == "UpPlatform" || hit.collider.gameObject.tag == "GroundCompositorUpper")
            {
                distanceFree = true;
            }
        }
        
        if (!distanceFree)
        {
            waitStartTween = DOVirtual.DelayedCall(GetWaitActiveTime(), PlayerActive, false);
        }
        else
        {
            PlayerActive();
        }
    }

    float Pos_X_For_Y_OnStartCheck()
    {
        // Scales the height above 14.2 by 0.07, or by 0.06 from 26 up, and then by the platform
        // speed. Example: at Y 24.2 the height is 10, giving 0.7; at 10 units per second the
        // target X is 7 ahead.
        float distHeight = (transform.position.y - 14.2f);
        float distHeightKoof;
        if (distHeight < 26)
        {
            distHeightKoof = (distHeight * 0.07f);
        }
        else
        {
            distHeightKoof = (distHeight * 0.06f);
        }

        float distanceBetweenPlatf = distHeightKoof * PlayGroundControl.Instance.GetPlatfDistOnSecond();
        return transform.position.x + distanceBetweenPlatf;
    }

    void DebugRay(Vector3 startPos, Vector3 target)
    {
        // Redraws the line every fixed step through chained delayed calls, until the first ground
        // contact ends the chain.
        if (isFirstGroundContact) return;

        Debug.DrawLine(startPos, target, Color.red);
        DOVirtual.DelayedCall(Time.fixedDeltaTime, () => DebugRay(startPos, target));
    }

    float GetWaitActiveTime()
    {
        // Equals (GetDistOnUpPLatform + 1) / GetPlatfDistOnSecond. For example, a distance of 9 at
        // 10 per second gives 1 second.
        float waitTime = 1 / (PlayGroundControl.Instance.GetPlatfDistOnSecond() / (PlayGroundControl.Instance.GetDistOnUpPLatform() + 1));
        return waitTime;
    }

    void PlayerActive()
    {
        // The shield state is applied first so the right collider is live. A follower then takes
        // its start position and possibly a copied jump.
        if(isShieldActive)
        {
            ShieldActive();
        }
        else
        {
            ShieldDisactive();
        }

        if (persNmbr > 0)
        {
            SpawnInitState();
        }
        // Ground checks start here only if the playground's first contact has happened and the
        // game is still running. The hero with persNmbr 4 never gets them here.
        if(PlayGroundControl.Instance.IsFirstContact && !PlayGroundControl.Instance.IsEndGame && persNmbr < 4){
            groundChecker.gameObject.SetActive(true);
        }

        // The hero at persNmbr 4 gets no input or Spine handlers. It holds the air idle pose and
        // is marked as end game, so triggers and ground types are ignored for it.
        if(persNmbr == 4)
        {
            playerAnimation.state.SetAnimation(0, "JumpIdleBottom", true);
            playerAnimation.state.SetAnimation(1, "JumpIdleTop", true);
            KillMoveTweens();
            isEndGame = true;
        }
        else
        {
            Subscribe();
            playerAnimation.state.SetAnimation(0, "fly", true);
        }
    }

    public void SetFlyAnimation()
    {
        if (playerAnimation.state != null)
        {
            // ClearState drops every track, so only the fly loop remains.
            playerAnimation.ClearState();
            playerAnimation.state.SetAnimation(0, "fly", true);
        }
    }

    void SpawnInitState()
    {
        // Places a follower 1 unit above its predecessor and stores the skeleton's local position.
        // SaveJumpCheck may then lift it or start a copied jump.
        playGroundControl = PlayGroundControl.Instance;
        defaultSkeletonPos = playerAnimation.gameObject.transform.localPosition;
        Vector3 prevPos = PlayGroundControl.Instance.ActivePersons[persNmbr - 1].transform.position;
        transform.position = new Vector3(transform.position.x, prevPos.y + 1f, transform.position.z);
        endMoveSkeleton = true;

        if (persNmbr < 4)
        {
            SaveJumpCheck();
        }
    }

    void SaveJumpCheck()
    {
        // Checks the predecessor in a fixed order, and the first match wins. The copied-jump tests
        // come before inJump because copied jumps also set inJump. With no match, the follower is
        // lifted to 3.5 above the predecessor.
        previosePlayer = playGroundControl.PlayerControls[persNmbr - 1];

        if (previosePlayer.isSaveJump)
        {
            SaveJumpDuble();
            return;
        }

        if (previosePlayer.waitSaveJumpDouble)
        {
            // The predecessor is itself still waiting, so its jump data is not set yet and the
            // hero two places ahead supplies it. This index needs persNmbr of at least 2.
            previosePlayer = playGroundControl.PlayerControls[persNmbr - 2];
            SaveDoubleJump();
            return;
        }

        if (previosePlayer.inJump)
        {
            SaveJump();
            return;
        }
        
        if (previosePlayer.waitActionTween != null)
        {
            if (previosePlayer.waitActionTween.IsPlaying())
            {
                SaveDoubleJump();
                return;
            }
        }

        Vector3 prevPos = PlayGroundControl.Instance.ActivePersons[persNmbr - 1].transform.position;
        transform.position = new Vector3(transform.position.x, prevPos.y + 3.5f, transform.position.z);
        
    }

    void SaveJumpDuble()
    {
        // Waits one hero gap, then heads for the same absolute Y as the predecessor's copied jump,
        // over a time scaled to the distance left.
        DOVirtual.DelayedCall(DelayAction(1), () =>
        {
            float preJumpPower = previosePlayer.saveJumpPower;
            JumpStart(preJumpPower, SaveJumpTime(preJumpPower));
        });
    }

    void SaveJump()
    {
        // The target is the predecessor's jump start plus jumpPower. The time is scaled to the
        // distance and lengthened by one hero gap.
        float needPosY = JumpPowerToMainHero();
        JumpStart(needPosY, SaveJumpTime(needPosY) + DelayAction(1));
    }

    void SaveDoubleJump()
    {
        // The wait is shortened by the time since the predecessor's first jump input, so the
        // follower jumps when it would have if it had received the input itself. Example: a 0.2 s
        // gap and persNmbr 2 give 0.4 s; if the input came 0.1 s ago, the wait is 0.3 s.
        waitSaveJumpDouble = true;
        float timeOffset = Time.time - previosePlayer.startTimeWaitAction;
        float needWait = DelayAction(persNmbr) - timeOffset;
        DOVirtual.DelayedCall(needWait, () =>
        {
            // If this hero became the leader while waiting, the copied jump is dropped because the
            // leader acts on input directly; either way it no longer waits.
            waitSaveJumpDouble = false;
            if(persNmbr == 0)
            {
                return;
            }
            float needPosY = JumpPowerToMainHero(); 
            JumpStart(needPosY, SaveJumpTime(needPosY));
        });
    }

    float JumpPowerToMainHero()
    {
        // Absolute Y the follower must reach: the predecessor's jump start plus jumpPower for a
        // single jump, or the height from SaveDoubleJumpPower for a double jump.
        float persY = transform.position.y;
        float needPosY;
        if (!CheckSaveJumpDouble())
        {
            needPosY = previosePlayer.y_PosOnJumpStart + jumpPower;
        }
        else
        {
            needPosY = SaveDoubleJumpPower();
        }
        return needPosY;
    }

    float SaveDoubleJumpPower()
    {
        // Adds the predecessor's jump start, the height it had gained at its double jump (or a
        // full jumpPower if it has not double-jumped yet), and jumpPower. Example: start 5, a rise
        // of 2.4 and jumpPower 4 give 11.4. It also marks this hero as in a copied double jump.
        float needPosY, distUniversal;
        if (previosePlayer.isJumpDouble)
        {
            distUniversal = previosePlayer.y_DistanceStartJump;
        }
        else
        {
            distUniversal = jumpPower;
        }
        needPosY = previosePlayer.y_PosOnJumpStart + distUniversal + jumpPower;
        isJumpDouble = true;
        isSaveJumpDouble = true;
        return needPosY;
    }

    bool CheckSaveJumpDouble()
    {
        // A double jump is expected if the predecessor has already double-jumped, or if it is
        // jumping and its delayed action is still alive, for example a second jump press not yet
        // carried out.
        if (previosePlayer.isJumpDouble || (previosePlayer.isJump && previosePlayer.waitActionTween != null && previosePlayer.waitActionTween.IsActive()))
        {
            return true;
        }
        return false;
    }

    float SaveJumpTime(float needPosY)
    {
        // Keeps a copied jump at normal speed by scaling jumpTime by distance over jumpPower.
        // Example: 6 units to go with jumpPower 4 and jumpTime 0.5 gives 0.75 s.
        float distance = needPosY - transform.position.y;
        float power = distance / jumpPower;
        float saveTime = jumpTime * power;
        return saveTime;
    }

    public void SuperHeroLanding()
    {
        // isAttack blocks other upper-track changes until the LandingEnd event clears it. The hero
        // drops 5.2 units in 0.3 s.
        isAttack = true;
        playerAnimation.state.SetAnimation(0, "LandingBottom", false);
        playerAnimation.state.SetAnimation(1, "LandingTop", false);
        jumpTween = transform.DOMoveY(transform.position.y - 5.2f, 0.3f).SetEase(Ease.InBack);
    }

    //=========================================
    // Jump section
    //=========================================
   
    public void JumpCHeck()
    {
        // The leader jumps based on its own state. A follower acts only if the hero ahead has
        // started a jump, so a press the leader ignored is also ignored behind it.
        if (persNmbr == 0)
        {
            MainHeroJumpChecking();
        }
        else
        {
            if (playGroundControl.PlayerControls[persNmbr - 1].isJump)
            {
                CecondaryHeroJumpChecking();
            }
        }
    }

    void MainHeroJumpChecking()
    {
        // On the ground a press starts a jump; in the air a second press gives at most one double
        // jump per jump.
        if (isGround)
        {
            JumpStart();
        } else
        {
            if (isJump && !isJumpDouble)
            {
                JumpDouble();
            }
        }
    }

    void CecondaryHeroJumpChecking()
    {
        // A follower that is not yet jumping starts a jump. One that is already jumping
        // double-jumps only if the hero ahead did.
        if (!isJump)
        {
            float persY = transform.position.y;
            float needPosY = playGroundControl.PlayerControls[0].y_PosOnJumpStart;

            JumpStart();
        }
        else
        {
            if (!isJumpDouble)
            {
                if(playGroundControl.PlayerControls[persNmbr - 1].isJumpDouble)
                {
                    JumpDouble();
                }
            } 
        }
    }

    float NoDefaultJumpPowerCalculate()
    {
        // Returns how many jumpPowers the hero is below the leader's jump peak. Example: leader
        // start 5, jumpPower 4 and hero at 3 give (5 + 4 - 3) / 4 = 1.5.
        float persY = transform.position.y;
        float needPosY = playGroundControl.PlayerControls[0].y_PosOnJumpStart;
        float power = (needPosY + jumpPower - persY) / jumpPower;
        return power;
    }

    void JumpStart()
    {
        // Stops any walk-up or copied jump that would compete with the new Y tween, then records
        // the start point for followers and for the double jump.
        if (isContactGroundCompositor)
        {
            TweenController.TweenKill(walkUpTween);
        }

        if(isSaveJump || isSaveJumpDouble)
        {
            TweenController.TweenKill(saveJumpTween);
        }

        y_PosOnJumpStart = transform.position.y;
        x_PosOnJumpStart = transform.position.x;
        isJump = true;
        Jump();
    }

    void JumpStart(float power, float time)
    {
        // Copied jump towards an absolute Y. isSaveJump is set before the check below, so an older
        // copied tween is always stopped. Only Y is recorded here, not X.
        isSaveJump = true;
        saveJumpPower = power;
        saveJumpTime = time;

        if (isContactGroundCompositor)
        {
            TweenController.TweenKill(walkUpTween);
        }

        if (isSaveJump || isSaveJumpDouble)
        {
            TweenController.TweenKill(saveJumpTween);
        }

        y_PosOnJumpStart = transform.position.y;
        isJump = true;
        
        Jump(saveJumpPower, time);
    }

    void JumpDouble()
    {
        // Clearing isWaitJump lets the next jump press record a new time. The height gained so far
        // is stored so followers can match it.
        isWaitJump = false;
        x_DistanceStartJump = transform.position.x - x_PosOnJumpStart;
        y_DistanceStartJump = transform.position.y - y_PosOnJumpStart;

        if (isContactGroundCompositor)
        {
            TweenController.TweenKill(walkUpTween);
        }

        TweenController.TweenKill(jumpTween);

        if (isSaveJump || isSaveJumpDouble)
        {
            TweenController.TweenKill(saveJumpTween);
        }

        // A normal jump adds another jumpPower from the current height. A copied single jump
        // restarts towards the recomputed double-jump target.
        if (!isSaveJumpDouble && !isSaveJump)
        {
            Jump();
        }
        else
        {
            if(!isSaveJumpDouble)
            {
                float needPosY = JumpPowerToMainHero();
                JumpStart(needPosY, SaveJumpTime(needPosY));
            }
        }
        
        isJumpDouble = true;
    }

    void Jump()
    {
        // Rises jumpPower above the current Y in jumpTime, slowing near the top. Falling
        // afterwards comes from DownCheck, not from this tween, and inJump covers only the rise.
        AudioController.PlaySound("prichok");

        inJump = true;
        isFly = false;
        if (isGround)
        {
            isGround = false;
        }

        JumpAnimCHeck();

        jumpTween = transform.DOMoveY(transform.position.y + jumpPower, jumpTime).SetEase(Ease.OutSine);
        jumpTween.OnComplete(() =>
        {
            inJump = false;
        }); 
    }

    void Jump(float power, float time)
    {
        // Unlike Jump, power here is an absolute target Y. When the tween ends, both copied-jump
        // flags are cleared.
        AudioController.PlaySound("prichok");

        inJump = true;
        isFly = false;
        JumpAnimCHeck();

        saveJumpTween = transform.DOMoveY(power, time).SetEase(Ease.OutSine);
        saveJumpTween.OnComplete(() =>
        {
            if (!isSaveJumpDouble)
            {
                isSaveJump = false;
            }
            else
            {
                isSaveJump = false;
                isSaveJumpDouble = false;
            }
            
            inJump = false;
        });
    }

    //=========================================
    // Shield section
    //=========================================

    public void ShieldActive()
    {
        // With the shield on, contacts come through the shield's circle collider instead of the
        // trigger collider. ShieldDisactive swaps them back.
        isShieldActive = true;
        triggerColider.enabled = false;
        shieldCollider.enabled = true;
        shield.Enable();
    }

    public void ShieldDisactive()
    {
        isShieldActive = false;
        triggerColider.enabled = true;
        shieldCollider.enabled = false;
        shield.Disable();
    }

    //=========================================
    // Action tween
    //=========================================

    private void WaitAction(CallBack method, float timeWait)
    {
        // Only the last delayed action is kept to be killed, so an earlier one still due after a
        // fail or a win does nothing.
        waitActionTween = DOVirtual.DelayedCall(timeWait, () =>
        {
            if (!isFail && !isEndGame) method();
        });

        // TimeRate scales the delay; at 1 the delay equals timeWait.
        waitActionTween.timeScale = TimeRate;
    }

    private float DelayAction(bool jump = false)
    {
        // One hero gap is DistanceOnPersons / GetPlatfDistOnSecond, multiplied by persNmbr.
        // Example: a gap of 2 at 10 per second is 0.2 s, so persNmbr 3 waits 0.6 s and the leader
        // none. For jumps, the time of the first press is kept until isWaitJump clears.
        if(!isWaitJump && jump)
        {
            startTimeWaitAction = Time.time;
            isWaitJump = true;
        }
        var time = 1f / playGroundControl.GetPlatfDistOnSecond() * playGroundControl.DistanceOnPersons;
        return time * persNmbr;
    }

    private float DelayAction(int nmbr)
    {
        // Same gap times an explicit count, used by copied jumps.
        if (!isWaitJump)
        {
            startTimeWaitAction = Time.time;
        }
        var time = 1f / playGroundControl.GetPlatfDistOnSecond() * playGroundControl.DistanceOnPersons;
        return time * nmbr;
    }

    //=========================================
    // WalkUp tween
    //=========================================

    private void WalkUp(float height, float time, Ease easing, float delay)
    {
        // height is an absolute Y. The tween is stored so a jump or KillMoveTweens can stop it.
        walkUpTween = transform.DOMoveY(height, time).SetEase(easing).SetDelay(delay);
        walkUpTween.timeScale = TimeRate;
    }

    //=========================================
    // Controll function
    //=========================================

    void Down()
    {
        // Moves down one step per call and speeds up the fall: downCounter grows by a rising
        // increment until maxDownCounter. Example: start 10, increment 1 and downerSpeed 0.5 give
        // steps of 10, 11, 12.5, 14.5 times fixedDeltaTime. A paused hero does not move.
        if (isPause) return;
        transform.Translate(Vector3.down * fixedDeltaTime * downCounter);
        if (downCounter < maxDownCounter)
        {
            downCounter += downSpeedAdditional;
            downSpeedAdditional += downerSpeed;
        }
        if (!isDown)
        {
            isDown = true;
        }
    }

    public void WinState()
    {
        // Stops input and movement and holds the air idle pose. isEndGame makes triggers and
        // ground types ignored from now on.
        UnSubscribe();
        KillMoveTweens();
        isEndGame = true;
        playerAnimation.state.SetAnimation(0, "JumpIdleBottom", true);
        playerAnimation.state.SetAnimation(1, "JumpIdleTop", true);
        groundChecker.gameObject.SetActive(false);
    }

    void Attack()
    {
        // The shot itself waits for the Fire event of FireTop.
        if (!isAttack && !isFail && !isPause)
        {
            isAttack = true;
            playerAnimation.state.SetAnimation(1, "FireTop", false);
        }
    }

    void Shot()
    {
        // The muzzle fire and the bullet appear at the same point, 3.3 ahead and 2.8 up from the
        // hero. shotObj is kept so the attack end can hide it.
        AudioController.PlaySound(shotSound);

        shotObj = firePool.GetPooledObject();
        Vector3 start_V = new Vector3(transform.position.x + 3.3f, transform.position.y + 2.8f, transform.position.z);
        shotObj.transform.position = start_V;
        GameObject bulet = bulets.GetPooledObject();
        bulet.transform.position = start_V;

        shotObj.SetActive(true);
        bulet.SetActive(true);
    }

    //=========================================
    // Items section
    //=========================================

    void OnTriggerEnter2D(Collider2D col)
    {
        // Nothing is picked up or hit after the end of the game. Before the first ground contact
        // obstacles are ignored, and a fatal pit makes the hero jump.
        if (isEndGame) return;

        switch (col.tag)
        {
            case "Monet":
                ReactionToMonet(col);
                break;
            case "Boosters":
                ReactionToBooster(col);
                break;
            case "Chest":
                ReactionToChest(col);
                break;
            case "Obstacle":
                if(isFirstGroundContact)
                ReactionToObstacle(col);
                break;
            case "FatalPit":
                if (isFirstGroundContact)
                    ReactionToFatalPit(col);
                else
                    JumpStart();
                break;
        }
    }

    private void ReactionToMonet(Collider2D col)
    {
        // The coin handles its own removal in ReactionToCollision; this side only plays sound and
        // launches the effect.
        AudioController.PlaySound("moneta");
        EnergyEffect(col.transform.position);

        MonetControl monet = col.gameObject.GetComponent<MonetControl>();
        monet.ReactionToCollision();
    }

    private void ReactionToBooster(Collider2D col)
    {
        Boosters booster = col.gameObject.GetComponent<Boosters>();
        booster.ReactionToCollision();
    }

    private void ReactionToChest(Collider2D col)
    {
        // The chest is counted and hidden here, not in a script on the chest.
        SkinsManager.Instance.AddChest();
        col.gameObject.SetActive(false);
        AudioController.PlaySound("PickUpChest");
    }

    void EnergyEffect(Vector3 pos)
    {
        // The effect comes from the pool and is handed to rewartEnergyEffect, which calls back
        // when it arrives.
        GameObject energyObj = energyEffectsPool.GetPooledObject();
        energyObj.transform.position = pos;
        energyObj.SetActive(true);

        rewartEnergyEffect.Move(energyObj, () => EnergyVisualization());
    }

    void EnergyVisualization()
    {
        if (reactionMonet != null)
        {
            reactionMonet();
        }
    }

    private void ReactionToObstacle(Collider2D col)
    {
        // Smoke is placed in both cases. Without a shield, the obstacle's collider is turned off
        // so it cannot trigger again, and the hero fails. With a shield, the obstacle is destroyed
        // and the hero carries on.
        contactObstacleScript = col.GetComponent<Obstacle>();
        heroCollisionController.AttachSmokeToObstacle(col.transform.position);

        if (!isShieldActive)
        {
            col.enabled = false;
            ObstacleFail();
        }
        else
        {
            contactObstacleScript.DestroyObstacle();
        }
    }

    private void ReactionToFatalPit(Collider2D col)
    {
        // The catch object stays visible until FailEnd hides it, 3 s after the epic death
        // animation completes.
        ShootFatalPit();
        EpicFail(col.transform, 3f);
    }

    void ShootFatalPit()
    {
        catchOnPitObj.SetActive(true);
    }


    //=========================================
    // Failed behavior
    //=========================================

    void ObstacleFail()
    {
        // The light and the gun fade start with the death. The obstacle's own reaction runs after
        // Fail has set the hero's state.
        lastLight.Enable();
        gun.Fade(0f, 0.4f, 0.7f);
        Fail(contactObstacleScript.transform, 1f, "Death", false, true);
        contactObstacleScript.ReactionToCollision(gameObject);
    }

    void EpicFail(Transform parentPlatf, float timeDestroy)
    {
        // Only the skeleton is lowered, not the hero's transform; Initialize resets it later.
        float posY = playerAnimation.gameObject.transform.position.y - epicFailPos_Y;
        playerAnimation.gameObject.transform.DOMoveY(posY, epicFailMoveOn_Y_Time).SetEase(Ease.Linear);
        Fail(parentPlatf, timeDestroy, "EpicDeathStart", false, false);
    }

    void Fail(Transform parentPlatf, float timeDestroy, string animationName, bool cycle, bool downCheck)
    {
        // Runs once per life. Input is removed first so no new command starts. Tweens are killed
        // so the hero stops where it is. The fail animation plays on track 1 with track 0 cleared,
        // and failPers listeners are told last.
        if (isFail) return;

        UnSubscribe();
        isFail = true;
        inJump = true;
        FailSound();

        triggerColider.enabled = false;
        vaitDestroy = timeDestroy;
        KillMoveTweens();

        if (isShieldActive)
        {
            shield.Disable();
            shieldCollider.enabled = false;
        }

        SetFailAnimation(animationName, cycle);
        if (failPers != null)
        {
            failPers(persNmbr, (int)playerType);
        }
    }

    void FailSound()
    {
        // Random.Range with ints excludes the upper bound, so one of five sounds numbered 1 to 5
        // plays.
        AudioController.PlaySound("sobaka " + Random.Range(1, 6));
    }

    void FailEnd(bool epicFail = false)
    {
        // The false argument makes the delay follow Unity's time scale. Afterwards the pit catch
        // object is hidden and the hero is deactivated, which runs OnDisable. An epic death that
        // finishes after the game ended leaves the hero visible.
        waitFailTween = DOVirtual.DelayedCall(vaitDestroy, () =>
        {
            if (playGroundControl.IsEndGame && epicFail)
            {
                return;
            }
            catchOnPitObj.SetActive(false);
            gameObject.SetActive(false);

        }, false);
    }

    void KillMoveTweens()
    {
        // Stops the four tweens that can move or command the hero. waitStartTween and
        // waitFailTween are not touched.
        TweenController.TweenKill(jumpTween);
        TweenController.TweenKill(walkUpTween);
        TweenController.TweenKill(waitActionTween);
        TweenController.TweenKill(saveJumpTween);
    }

    void SetFailAnimation(string animationName, bool cycle)
    {
        // Clearing track 0 leaves only the fail pose on track 1.
        playerAnimation.state.ClearTrack(0);
        playerAnimation.state.SetAnimation(1, animationName, cycle);
    }


    //=========================================
    // Grounding section
    //=========================================


    public void DownCheck(bool ground)
    {
        // Takes whether ground is under the hero. Before the first ground contact the hero always
        // falls, except a follower between Y 13 and 14.5 whose predecessor is above 14, which
        // jumps up to it. After that, ground resets the fall acceleration and no ground makes the
        // hero fall and enter the fly pose once.
        if (!isFirstGroundContact)
        {
            if(persNmbr > 0)
            {
                if(transform.position.y < 14.5 && transform.position.y > 13 && previosePlayer.transform.position.y > 14)
                {
                    JumpStart();
                    return;
                }
            }
            isGround = false;
            isContactGroundCompositor = false;
            Down();
            if (!isFail)
            {
                FlyCHeck();
            }
        }
        else
        {
            if (ground)
            {
                isFly = false;
                downCounter = startDownPower;
                downSpeedAdditional = startDownSpeedAdditional;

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
    }

    private void CheckFirstContact(string tag, int IDcontactObj, float yPos, float xPos)
    {
        // Decides which surface ends the initial fall. Ground and both lower compositors always
        // do. UpPlatform and GroundCompositorUpper are accepted for a follower only if the hero
        // ahead is up there too, and until then the first contact stays pending.
        lastGroundType = tag;
        switch (tag)
        {
            case "Ground":
                isFirstGroundContact = true;
                GroundCollision(IDcontactObj, false);
                break;
            case "UpPlatform":
                UpPlatformCollision(IDcontactObj);
                break;
            case "GroundCompositorNormal":
                isFirstGroundContact = true;
                GroundCompositorCollision(IDcontactObj, yPos + 8f, xPos, 1.4f, 3.5f, WalkTime(3.5f), Ease.OutSine, 0);
                break;
            case "GroundCompositorHeight":
                isFirstGroundContact = true;
                GroundCompositorCollision(IDcontactObj, yPos + 8.8f, xPos, 1.1f, 3.2f, WalkTime(3.5f), Ease.OutQuad, 0.01f);
                break;
            case "GroundCompositorUpper":
                UpperCompositorCollision(IDcontactObj, yPos, xPos);
                break;
        }
    }

    public void CheckGroundType(string tag, int IDcontactObj, float yPos, float xPos)
    {
        // Once the first contact has happened, every listed surface is accepted. Compositors start
        // a walk-up to yPos + 8, + 8.8 or + 24.4.
        if (isEndGame) return;
        if (!isFirstGroundContact)
        {
            CheckFirstContact(tag, IDcontactObj, yPos, xPos);
            return;
        }

        lastGroundType = tag;
        switch (tag)
        {
            case "Ground":
                GroundCollision(IDcontactObj, false);
                break;
            case "UpPlatform":
                GroundCollision(IDcontactObj, true);
                break;
            case "GroundCompositorNormal":
                GroundCompositorCollision(IDcontactObj, yPos + 8f, xPos, 1.4f, 3.5f, WalkTime(3.5f), Ease.OutSine, 0);
                break;
            case "GroundCompositorHeight":
                GroundCompositorCollision(IDcontactObj, yPos + 8.8f, xPos, 1.1f, 3.2f, WalkTime(3.5f), Ease.OutQuad, 0.01f);
                break;
            case "GroundCompositorUpper":
                GroundCompositorCollision(IDcontactObj, yPos + 24.4f, xPos, -8f, 18f, WalkTime(18f), Ease.Linear, 0.06f);
                break;
        }
    }

    void EndGameState()
    {
        // Stops ground checks and plays idle. Only the last hero reports that the wheel is done.
        groundChecker.gameObject.SetActive(false);
        playerAnimation.state.ClearTrack(1);
        playerAnimation.state.SetAnimation(0, "Idle", true);
        if (isLastHero)
        {
            playGroundControl.WeelDone();
        }
    }

    void UpperCompositorCollision(int IDcontactObj, float yPos, float xPos)
    {
        // The leader always takes an upper compositor; a follower needs UpperCollisionCheck to
        // agree.
        if (persNmbr > 0)
        {
            UpperCollisionCheck(IDcontactObj, yPos, xPos);
        }
        else
        {
            isFirstGroundContact = true;
            GroundCompositorCollision(IDcontactObj, yPos + 24.4f, xPos, -8f, 18f, WalkTime(18f), Ease.Linear, 0.06f);
        }
    }

    void UpperCollisionCheck(int IDcontactObj, float yPos, float xPos)
    {
        var prevPers = playGroundControl.ActivePersons[persNmbr - 1];
        float prevPosY = prevPers.transform.position.y;
        // Reads the Y from ActivePersons but the flags from previosePlayer. A follower joins only
        // if the hero ahead is above Y 2 and is either on a compositor or last stood on an upper
        // one.
        if (prevPosY > 2)
        {
            if (previosePlayer.isContactGroundCompositor)
            {
                isFirstGroundContact = true;
                GroundCompositorCollision(IDcontactObj, yPos + 24.4f, xPos, -8f, 18f, WalkTime(18f), Ease.Linear, 0.06f);
            }
            else
            {
                if(previosePlayer.lastGroundType == "GroundCompositorUpper")
                {
                    isFirstGroundContact = true;
                    GroundCompositorCollision(IDcontactObj, yPos + 24.4f, xPos, -8f, 18f, WalkTime(18f), Ease.Linear, 0.06f);
                }
            }
        }
    }

    float WalkTime(float koofDistance)
    {
        // Equals koofDistance / speed; 3.5 at 10 per second gives 0.35 s.
        float walkTimeCalculate = 1 / (playGroundControl.GetPlatfDistOnSecond() / koofDistance);
        return walkTimeCalculate;
    }

    void GroundCollision(int IDcontactObj, bool upPlatfCheck)
    {
        GroundCHeck(false, upPlatfCheck, IDcontactObj);
    }

    void UpPlatformCollision(int IDcontactObj)
    {
        // A follower above Y 13 lands only if the hero ahead is above 13.5. Below 13, the hero
        // ahead must be above 2. The leader always lands.
        if(persNmbr > 0)
        {
            float prevPos = playGroundControl.ActivePersons[persNmbr - 1].transform.position.y;
            if (transform.position.y > 13)
            {
                if (prevPos > 13.5f)
                {
                    GroundCHeck(false, true, IDcontactObj);
                    isFirstGroundContact = true;
                }
            }
            else
            {
                if (prevPos > 2)
                {
                    isFirstGroundContact = true;
                    GroundCHeck(false, true, IDcontactObj);
                }
            }
        }
        else
        {
            isFirstGroundContact = true;
            GroundCHeck(false, true, IDcontactObj);
        }
    }

    void GroundCompositorCollision(int IDcontactObj, float height, float xPos, float maxX_pos, float distInc, float time, Ease easing, float delay)
    {
        // Jump tweens are stopped before the walk-up so two Y tweens do not compete. With no
        // walk-up time the hero simply lands. isContactGroundCompositor is set after GroundCHeck,
        // and a later jump uses it to stop the walk-up.
        float walkTimeCorrect = WalkUpTimeCalculate(time, xPos, distInc, maxX_pos);

        KillJumpTweens();

        if (walkTimeCorrect > 0)
        {
            WalkUp(height, walkTimeCorrect, easing, delay);
        }

        GroundCHeck(false, false, IDcontactObj);
        isContactGroundCompositor = true;
    }

    void KillJumpTweens()
    {
        TweenController.TweenKill(jumpTween);
        TweenController.TweenKill(saveJumpTween);
    }

    float WalkUpTimeCalculate(float time, float xPos, float distInc, float maxX_pos)
    {
        // maxX_pos becomes an absolute X ahead of the hero. Only a contact X past maxX_pos -
        // distInc gives a walk-up, and both branches reduce to a share of (xPos - (maxX_pos -
        // distInc)) / distInc of the time. Example: hero X 0, a normal compositor and contact X 0
        // give a check point of -2.1, a share of 0.6, and 0.21 s of 0.35 s.
        maxX_pos = transform.position.x + maxX_pos;
        float checkDistPos = maxX_pos - distInc;
        if (xPos > checkDistPos)
        {
            float partDistance;
            if (xPos > maxX_pos)
            {
                partDistance = distInc + ((maxX_pos - xPos) * -1);
            }
            else
            {
                partDistance = distInc - (maxX_pos - xPos);
            }
            float upPower = partDistance / distInc;
            if (upPower < 0)
            {
                upPower *= -1;
            }
            return time * upPower;
        }
        return 0f;
    }

    void GroundCHeck(bool dJumpCHeck, bool upPlatfCHeck, int IDcontactObj)
    {
        // Landing ends the jump and double jump and the input wait. The platform id goes to the
        // ground checker before the run animation starts.
        if (isJump)
        {
            isJump = false;
        }

        if (isJumpDouble)
        {
            isJumpDouble = false;
        }
        
        isWaitJump = false;
        
        groundChecker.AddPlatformID(IDcontactObj);
        
        isUpPltfContact = upPlatfCHeck;
        WalkAnimCHeck();
    }

    void WalkAnimCHeck()
    {
        // During an attack only the lower track runs, so the firing pose is kept.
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

    void FlyCHeck()
    {
        // isFly keeps Fly from repeating on every falling step; landing clears it.
        if (!isFly)
        {
            Fly();
        }
    }

    void Fly()
    {
        // The ground checker forgets the registered platforms because the hero has left them.
        isFly = true;
        groundChecker.ClearPlatformsID();
        playerAnimation.state.SetAnimation(0, "flyBottom", true);
        if (!isAttack)
        {
            playerAnimation.state.SetAnimation(1, "flyTop", true);
        }
    }
}
