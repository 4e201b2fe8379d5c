/*
 * Runs one runner level as a scene-wide singleton. Start takes level parameters when a
 * LevelManager exists and fetches the five person pools. It then plays the intro line and calls
 * StartGame when that ends or when Skip is pressed. Person types 0 to 4 are drawn from
 * personsPefabsIter and go back into it on fail, while activePersons, playerControls and
 * persTypeNmbrs grow and shrink together with personsValue as their count. Monets and monster hits
 * fill bars that spawn the next person, and boosters run on delayed-call tweens that Pause and
 * Play suspend. Five persons with CheckEndGame set wins the run; losing the last person pauses the
 * game and waits for ContinueGame.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FenveFen;
using UnityEngine.SceneManagement;
using OBTAVEL;
using OBTAVEL.Audio;


public class PlayGroundControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; other scripts such as SnowBall reach the controller
    /// through it.
    /// </summary>
    public static PlayGroundControl Instance;

    #region SCRIPTS

    [Header("========== SCRIPTS ==========")]

    UIManager UIManagerScript;
    UpWorldManager upWorlsManager;

    VisualizerBoosters VisualizerBoostersScript;

    LevelManager levelManager;

    List<PlayerControl> playerControls = new List<PlayerControl>();

    /// <summary>
    /// Parallel to activeMonet: index i in both lists refers to the same monet, which
    /// StartMoveMonet relies on when it removes that index from each.
    /// </summary>
    List<MonetControl> monetCntrl = new List<MonetControl>();
    public List<MonetControl> MonetCntrl
    {
        get { return monetCntrl; }
        set { monetCntrl = value; }
    }

    /// <summary>
    /// Monets already flying toward the lead person; ChangeMonetMoveTarget retargets them when the
    /// lead fails while the magnet is on.
    /// </summary>
    List<MonetControl> isMoveMonetsControls = new List<MonetControl>();
    public List<MonetControl> IsMoveMonetsControls
    {
        get { return isMoveMonetsControls; }
        set { isMoveMonetsControls = value; }
    }

    public List<PlayerControl> PlayerControls
    {
        get { return playerControls; }
        set { playerControls = value; }
    }

    #endregion


    #region PLAYGROUND CONDITIONS

    [Header("========== PLAYGROUND CONDITIONS ==========")]

    [SerializeField] bool CheckEndGame;

    /// <summary>
    /// Stops Walking and InstNewPers while set; set on win and on losing the last person, cleared
    /// by ContinueGame.
    /// </summary>
    bool isEndGame;
    public bool IsEndGame
    {
        get { return isEndGame; }
        set { isEndGame = value; }
    }

    [SerializeField] Scenes nextScene;
    [SerializeField] Scenes nextSceneTutorial;

    public delegate void CallBack();
    /// <summary>
    /// Static, so every subscriber across the scene hears them; each raise checks for null because
    /// no handler may be attached. EndGame is raised by RewardedSave.
    /// </summary>
    public static event CallBack OnPause, OnPlay, EndGame;
    public delegate void CallBackBool(bool check);

    /// <summary>
    /// Set when the last person is lost and cleared by ContinueGame; OnDisable counts a failure
    /// only while this and isEndGame are both set.
    /// </summary>
    bool isFail;

    [SerializeField] GameObject applicationPauser;

    [SerializeField] PausePanel pausePanel;

    bool isPause;
    bool isSlowMotion;

    [SerializeField] float winFlyingTime;

    [SerializeField] AudioSource audSrc;

    /// <summary>
    /// Counted up by WeelDoneCheck, which calls WeelDone on exactly the fifth call.
    /// </summary>
    int winFlyingCompleteCount;

    //********** LEVEL ANALYTICS VAR
    int score;
    /// <summary>
    /// These totals are reported to analytics on win and on fail; the three with properties are set
    /// from outside, the collected, destroyed and death counters are counted here.
    /// </summary>
    int monetsCount;
    public int MonetsCount
    {
        get { return monetsCount; }
        set { monetsCount = value; }
    }
    int boostersCount;
    public int BoostersCount
    {
        get { return boostersCount; }
        set { boostersCount = value; }
    }
    int obstacleCount;
    public int ObstacleCount
    {
        get { return obstacleCount; }
        set { obstacleCount = value; }
    }
    int collectedMonetsCount;
    int collectedBoostersCount;
    int destroyObstacleCount;
    int deathPersonCount;

    string lastRewartEnergyType;

    #endregion


    #region PERSONS

    [Header("========== PERSONS ==========")]

    [SerializeField] float moveSpeed;
    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }

    /// <summary>
    /// Pool indices of person types not on screen: RandomPersonType removes a type when it spawns
    /// and ReactionToFailPers adds it back. When empty, InstNewPers does nothing.
    /// </summary>
    [SerializeField] List<int> personsPefabsIter = new List<int>() { 0, 1, 2, 3, 4 };

    [SerializeField] List<GameObject> activePersons = new List<GameObject>();
    public List<GameObject> ActivePersons
    {
        get { return activePersons; }
        set { activePersons = value; }
    }

    [SerializeField] Transform persParent;

    [SerializeField] List<GameObject> activeMonet = new List<GameObject>();
    public List<GameObject> ActiveMonet
    {
        get { return activeMonet; }
        set { activeMonet = value; }
    }

    /// <summary>
    /// Indexed by person type 0 to 4 and filled by PersonsPoolsInitialize; the numbers in
    /// personsPefabsIter index this array.
    /// </summary>
    Pool[] playersPools = new Pool[5];

    /// <summary>
    /// Score needed to open one bar; five bars spawn a person. Replaced by the level's value in
    /// SetLevelParams when a LevelManager exists.
    /// </summary>
    [SerializeField] int incNeedSpawnScore;
    int needSpawnScore;

    /// <summary>
    /// Bars opened toward the next person; reaching 5 spawns one, and InstNewPers resets it to 0.
    /// </summary>
    int barsCounter;

    /// <summary>
    /// Gap kept between consecutive persons; follower i is held no more than i gaps behind the
    /// lead.
    /// </summary>
    [SerializeField] float xDistanceOnPersons;
    public float DistanceOnPersons
    {
        get { return xDistanceOnPersons; }
        set { xDistanceOnPersons = value; }
    }

    [SerializeField] float persMoveBackSpeed;

    #endregion

    /// <summary>
    /// Number of active persons; after each spawn or fail it matches the count of activePersons and
    /// is the index of the next slot.
    /// </summary>
    int personsValue;
    public int PersonsValue
    {
        get { return personsValue; }
        set { personsValue = value; }
    }

    /// <summary>
    /// Preview type picked by CheckNextPers and shown in the UI; RandomPersonType uses it for every
    /// spawn except the first of a run.
    /// </summary>
    int nextPersType;
    /// <summary>
    /// Types of active persons in spawn order; a fail removes by type value, not by index.
    /// </summary>
    List<int> persTypeNmbrs = new List<int>();


    #region BOOSTERS

    [Header("========== BOOSTERS VALUES ==========")]

    [SerializeField] float magnetRadius;

    [SerializeField] float magnetPower;
    public float MagnetPower
    {
        get { return magnetPower; }
        set { magnetPower = value; }
    }

    [SerializeField] float magnetTime;
    public float MagnetTime
    {
        get { return magnetTime; }
        set { magnetTime = value; }
    }


    [SerializeField] float multiplierTime;
    public float MultiplierTime
    {
        get { return multiplierTime; }
        set { multiplierTime = value; }
    }

    [SerializeField] float shieldTime;
    public float ShieldTime
    {
        get { return shieldTime; }
        set { shieldTime = value; }
    }
    [SerializeField] int rewartOnMonsterHit;

    bool isMagnetActive;
    bool isMultiplierActive;
    bool isShieldActive;
    public bool IsShieldActive
    {
        get { return isShieldActive; }
        set { isShieldActive = value; }
    }

    #endregion

    /// <summary>
    /// One fixed step to the right, set in InitializeStartGame; Walking multiplies it by moveSpeed
    /// each tick, so moveSpeed is distance per second of fixed steps.
    /// </summary>
    Vector2 right;

    bool isFirstContact;
    public bool IsFirstContact
    {
        get { return isFirstContact; }
    }

    /// <summary>
    /// Expiry timers for the three boosters, kept so a repeat pickup can restart them and
    /// Pause/Play can suspend them; delayTween is the intro delay that SkipKatScene kills.
    /// </summary>
    Tween magnetTween,
          shieldTween,
          multiplierTween,
          delayTween;

    List<Tween> delayTweens = new List<Tween>();

    /// <summary>
    /// Defaults to 100 and is replaced by the level's value in SetLevelParams.
    /// </summary>
    public int percentBoosterOnObstacle = 100;

    #region AWAKE & START & ENABLE & DISABLE

    /// <summary>
    /// Setting Instance in Awake makes it available to other scene objects in their Start, which
    /// runs after all Awakes.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Order matters: SetLevelParams must run before InitializeStartGame copies incNeedSpawnScore,
    /// and the pools must exist before the intro delay reaches StartGame and spawns the first
    /// person.
    /// </summary>
    void Start()
    {
        FonMusik();

        RateMePlugin.RateMeOffer.ShowRateUsEnable(false);

        SetLevelParams();

        PersonsPoolsInitialize();

        InitializeStartGame();

        Subscribe();

        KatScene();
    }

    /// <summary>
    /// Without a LevelManager the inspector values for speed, spawn score and booster percentage
    /// stay in effect and levelManager stays null.
    /// </summary>
    void SetLevelParams()
    {
        if (LevelManager.Instance != null)
        {
            levelManager = LevelManager.Instance;
            // The level number passed is one more than RunnerFailQuantity, which GameEnd raises
            // after each failed run.
            GameAnalyticsMessageCreator.StartLevel(GameEventsManager.LevelType.Runner, levelManager.RunnerFailQuantity + 1);

            moveSpeed = levelManager.SelectedLevelParams.runnerSpeed;

            incNeedSpawnScore = levelManager.SelectedLevelParams.incNeedSpawnScore;
            percentBoosterOnObstacle = levelManager.SelectedLevelParams.percentBoosterOnObstacle;
        }
    }

    void InitializeStartGame()
    {
        upWorlsManager = UpWorldManager.Instance;

        UIManagerScript = UIManager.Instance;

        VisualizerBoostersScript = VisualizerBoosters.Instance;

        right = Vector2.right * Time.fixedDeltaTime;
        needSpawnScore = incNeedSpawnScore;
    }

    void FonMusik()
    {
        // Integer Range excludes its upper bound, so one of tracks 1 to 6 is picked.
        AudioController.PlayMusic("Fon Gameplay Musik " + UnityEngine.Random.Range(1, 7).ToString());
    }

    /// <summary>
    /// Static events keep references to their handlers, so unsubscribing here stops them calling
    /// into this controller after the scene unloads. A loss that was never continued is counted
    /// through GameEnd.
    /// </summary>
    void OnDisable()
    {
        UnSubscribe();
        if (isEndGame && isFail)
        {
            GameEnd();
        }
    }

    void PersonsPoolsInitialize()
    {
        playersPools[0] = PoolManager.GetPoolByName("BlueRescuer");
        playersPools[1] = PoolManager.GetPoolByName("OrangeRescuer");
        playersPools[2] = PoolManager.GetPoolByName("PinkRescuer");
        playersPools[3] = PoolManager.GetPoolByName("YellowRescuer");
        playersPools[4] = PoolManager.GetPoolByName("GreenRescuer");
    }

    /// <summary>
    /// The tween is kept in delayTween so SkipKatScene can cancel it; otherwise StartGame would run
    /// a second time when the voice line ends.
    /// </summary>
    void KatScene()
    {
        UIManager.Instance.SkipButtonActivate();

        float delay = 0;
        AudioController.PlaySound("n-14");
        delay = LanguageAudio.GetSoundByName("n-14", true).length;

        delayTween = DOVirtual.DelayedCall(delay, () =>
        {
            StartGame();
        });
    }

    /// <summary>
    /// Stops audio streams and kills the pending delay before starting, so StartGame runs only
    /// once.
    /// </summary>
    void SkipKatScene()
    {
        AudioController.ReleaseStreams();

        TweenController.TweenKill(delayTween);
        StartGame();
    }

    /// <summary>
    /// activePersons[0] is the lead that the camera, the first-contact check and the magnet all
    /// follow.
    /// </summary>
    void StartGame()
    {
        delayTweens.Clear();
        InstNewPers();

        CameraControl.Instance.MainPlayer = activePersons[0];

        CheckFirstContact.Instance.StartCheck(activePersons[0].transform);

        UIManager.Instance.SkipButtonDeactivate();
    }

    void Subscribe()
    {
        UIManager.OnPlay += Play;
        UIManager.OnPause += Pause;

        PlayerControl.failPers += FailCHeck;
        PlayerControl.reactionMonet += MonetCHeck;

        ControlButton.OnButtonPress += OnButtonPress;
        FailMenuManager.OnContinueGame += ContinueGame;

    }

    /// <summary>
    /// RewardedSave lowers timeScale to 0.8 for half a second; resetting it here keeps a lowered
    /// value from carrying into the next scene.
    /// </summary>
    void UnSubscribe()
    {
        UIManager.OnPlay -= Play;
        UIManager.OnPause -= Pause;

        PlayerControl.failPers -= FailCHeck;
        PlayerControl.reactionMonet -= MonetCHeck;

        ControlButton.OnButtonPress -= OnButtonPress;
        FailMenuManager.OnContinueGame -= ContinueGame;

        Time.timeScale = 1;
    }


    #region CONTROL

    /// <summary>
    /// Only the Skip button is handled; other button types are ignored.
    /// </summary>
    void OnButtonPress(ControlButton.ButtonType type)
    {
        switch (type)
        {
            case ControlButton.ButtonType.Skip:
                SkipKatScene();
                break;
        }
    }

    /// <summary>
    /// Raising OnPause lets listeners such as ShotControl freeze their animations; pausing the
    /// booster tweens keeps their remaining time until Play.
    /// </summary>
    void Pause()
    {
        isPause = true;
        if (OnPause != null) OnPause();
        TimeManager.Instance.Pause();
        TweenController.TweenPause(magnetTween);
        TweenController.TweenPause(multiplierTween);
        TweenController.TweenPause(shieldTween);
    }

    void Play()
    {
        isPause = false;
        if (OnPlay != null) OnPlay();
        TimeManager.Instance.Play();
        TweenController.TweenPlay(magnetTween);
        TweenController.TweenPlay(multiplierTween);
        TweenController.TweenPlay(shieldTween);
    }

    public bool IsPause()
    {
        return isPause;
    }

    /// <summary>
    /// Toggles whether reaching five persons ends the run; with it off, WinCheck never fires.
    /// </summary>
    public void CheckEndChange()
    {
        CheckEndGame = !CheckEndGame;
    }

    #endregion

    #endregion

    /// <summary>
    /// Every booster is counted before dispatch; a type not listed in the switch is counted but has
    /// no effect.
    /// </summary>
    public void ReactionToBoosters(Boosters.BoosterType boosterType)
    {
        collectedBoostersCount++;

        switch (boosterType)
        {
            case Boosters.BoosterType.Magnet:
                MagnetCHeck();
                break;

            case Boosters.BoosterType.Shield:
                ShieldCHeck();
                break;

            case Boosters.BoosterType.Multiplier:
                MultiplierCHeck();
                break;

            case Boosters.BoosterType.AddPers:
                AddPersCHeck();
                break;

        }
    }

    /// <summary>
    /// Continues the run the same way the fail menu's continue event does.
    /// </summary>
    void RewardedVideoComplete()
    {
        ContinueGame();

    }

    /// <summary>
    /// Set by ContinueGame and cleared by PersPosForCamera; while set, the next spawn keeps the
    /// previewed type and appears at the camera instead of behind the last person.
    /// </summary>
    bool isReardedContinue;

    #region Person

    /// <summary>
    /// Score and bars reset even when nothing spawns, so progress toward the next person restarts
    /// from zero.
    /// </summary>
    public void InstNewPers()
    {
        barsCounter = 0;
        score = 0;

        if (personsPefabsIter.Count == 0 || isEndGame) return;

        int persType = RandomPersonType();
        PersonInstantiate(persType);
        WinCheck();
    }

    /// <summary>
    /// The first person of a run gets a random type; later spawns, including the one after a
    /// continue, take nextPersType so the UI preview matches. The chosen type leaves the list so it
    /// cannot be picked again while active.
    /// </summary>
    int RandomPersonType()
    {
        int personType;

        if (personsValue == 0 && !isReardedContinue)
            personType = personsPefabsIter[UnityEngine.Random.Range(0, personsPefabsIter.Count)];
        else
            personType = nextPersType;

        personsPefabsIter.Remove(personType);
        return personType;
    }

    /// <summary>
    /// The pool for this type must supply an object here; every later step works on it.
    /// </summary>
    void PersonInstantiate(int personType)
    {
        GameObject newPers = playersPools[personType].GetPooledObject();
        PlayerControl playerControl = newPers.GetComponent<PlayerControl>();
        PersonInitialization(personType, newPers, playerControl);
        PersonsListsUpdate(personType, newPers, playerControl);
    }

    /// <summary>
    /// CheckNextPers runs after this type was removed from personsPefabsIter, so the preview comes
    /// from types not on screen. personsValue is then raised and the person gets its zero-based
    /// slot, e.g. the third person gets 2.
    /// </summary>
    void PersonInitialization(int personType, GameObject persObj, PlayerControl playerControl)
    {
        if (!isReardedContinue)
        {
            CheckPersonPosition(persObj);
        }
        else PersPosForCamera(persObj);

        playerControl.SetFlyAnimation();
        persObj.SetActive(true);
        UIManagerScript.ActivatePersonIcon(personType);

        CheckNextPers();
        personsValue++;
        playerControl.Initialize(personsValue - 1);
    }

    /// <summary>
    /// When no types remain, nextPersType keeps its previous value and the UI is refreshed with it.
    /// </summary>
    void CheckNextPers()
    {
        if (personsPefabsIter.Count > 0)
        {
            nextPersType = personsPefabsIter[UnityEngine.Random.Range(0, personsPefabsIter.Count)];
        }
        UIManagerScript.NextPersonIconCheck(nextPersType);
    }

    /// <summary>
    /// The first person starts at x 0, y 20, z -5; later ones are placed behind those already
    /// present.
    /// </summary>
    void CheckPersonPosition(GameObject persObj)
    {
        if (personsValue > 0)
        {
            InitPersPos(persObj);
        }
        else
        {
            persObj.transform.position = new Vector3(0, 20, -5);
        }
    }

    /// <summary>
    /// One gap behind the current last person, 20 above the lead, at z -5 plus its index. Example:
    /// two persons, last at x 10, gap 2: the third goes to x 8, z -3.
    /// </summary>
    void InitPersPos(GameObject persObj)
    {
        float xPos = activePersons[personsValue - 1].transform.position.x - xDistanceOnPersons;
        float yPos = activePersons[0].transform.position.y + 20;
        float zPos = -5 + personsValue;
        Vector3 personPos = new Vector3(xPos, yPos, zPos);
        persObj.transform.position = personPos;
    }

    /// <summary>
    /// Clearing the flag here limits camera placement to the first spawn after a continue; that
    /// person appears 8 above the camera at z 0.
    /// </summary>
    void PersPosForCamera(GameObject persObj)
    {
        isReardedContinue = false;

        Vector3 cameraPos = CameraControl.Instance.gameObject.transform.position;
        float xPos = cameraPos.x;
        float yPos = cameraPos.y + 8;
        float zPos = 0;

        Vector3 pos = new Vector3(xPos, yPos, zPos);

        persObj.transform.position = pos;
    }

    /// <summary>
    /// Appending to all three lists together keeps index i matching across them and the slot passed
    /// to Initialize.
    /// </summary>
    void PersonsListsUpdate(int personType, GameObject persObj, PlayerControl playerControl)
    {
        playerControls.Add(playerControl);
        persTypeNmbrs.Add(personType);
        activePersons.Add(persObj);
    }

    /// <summary>
    /// Needs exactly five persons, the number of pool types, plus CheckEndGame. The win resets
    /// FailQuantity, starts the win poses and flight, completes the game timer and reports
    /// analytics.
    /// </summary>
    void WinCheck()
    {
        if (personsValue == 5 && CheckEndGame)
        {
            isEndGame = true;
            levelManager.FailQuantity = 0;
            PersonsWinStation();
            PersonsWinFlying();
            TimeManager.Instance.CompleteGame(true);
            GameAnalyticsMessageCreator.RunnerComplete(monetsCount, boostersCount, obstacleCount, collectedMonetsCount, collectedBoostersCount, destroyObstacleCount, deathPersonCount);
        }
    }

    void PersonsWinStation()
    {
        for (int person = 0; person < playerControls.Count - 1; person++)
        {
            playerControls[person].WinState();
        }
    }

    /// <summary>
    /// The jetpack stream starts only after the jump sound's length; the flight itself starts at
    /// once.
    /// </summary>
    void PersonsWinFlying()
    {
        AudioController.PlaySound("prichok");
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("prichok", true).length, () =>
        {
            AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("JetPack", true), true);
        });

        PersonWinFlyingState();
    }

    /// <summary>
    /// Each person tweens to 9 right of its x and 13 above the camera's current height over
    /// winFlyingTime; WeelDone fires at half that time, before the flight ends.
    /// </summary>
    void PersonWinFlyingState()
    {
        for (int person = 0; person < activePersons.Count; person++)
        {
            Vector3 newPos;

            float y = CameraControl.Instance.gameObject.transform.position.y + 13;
            float x = activePersons[person].transform.position.x + 9;
            newPos = new Vector3(x,
                                    y,
                                activePersons[person].transform.position.z);

            activePersons[person].transform.DOMove(newPos, winFlyingTime, false).SetEase(Ease.InSine);
        }

        DOVirtual.DelayedCall(winFlyingTime * .5f, () =>
        {
            WeelDone();
        }); ;
    }

    void WeelDoneCheck()
    {
        winFlyingCompleteCount += 1;
        if (winFlyingCompleteCount == 5)
        {
            WeelDone();
        }
    }

    #region Walking

    /// <summary>
    /// Starts camera, parallax and world checks and the movement loop; isFirstContact stays true
    /// from here on.
    /// </summary>
    public void WalkingStart()
    {
        CameraControl.Instance.BindingToPlayer();
        CameraControl.Instance.StartMoveOnX();
        ActiveParalaxControl.Instance.StartParalaxMove();

        WorldManager.Instance.StartChecking();

        isFirstContact = true;
        Walking();
    }

    /// <summary>
    /// Self-rescheduling loop: Invoke repeats it every fixedDeltaTime of scaled time until
    /// isEndGame is set. While paused it keeps rescheduling without moving anyone. Only the first
    /// personsValue entries move.
    /// </summary>
    void Walking()
    {
        if (isEndGame) return;

        if (!isPause)
        {
            for (int person = 0; person < personsValue; person++)
            {
                PersWalking(person);
            }
        }
        Invoke("Walking", Time.fixedDeltaTime);
    }

    /// <summary>
    /// The lead only takes the step; each follower takes the same step and is then pulled toward
    /// its slot if it lags.
    /// </summary>
    void PersWalking(int i)
    {
        activePersons[i].transform.Translate(right * moveSpeed);

        if (i != 0)
        {
            OvertakeFirstPlayer(i);
        }
    }

    /// <summary>
    /// Pulls by the lag times fixedDeltaTime, so the gap closes gradually. Example: fixedDeltaTime
    /// 0.02, lead x 20, gap 2, follower 3 at x 13 (slot 14) moves 0.02 this tick. A follower ahead
    /// of its slot is left alone.
    /// </summary>
    void OvertakeFirstPlayer(int i)
    {
        float trueXPos = activePersons[0].transform.position.x - (i * xDistanceOnPersons);

        if (activePersons[i].transform.position.x < trueXPos)
        {
            float distanceForTruePos = trueXPos - activePersons[i].transform.position.x;
            activePersons[i].transform.Translate(right * distanceForTruePos);
        }
    }

    #endregion

    #region Boosters and Collision ADding Tasks

    /// <summary>
    /// Monets count toward new persons only while fewer than five are active; the multiplier makes
    /// each worth 2 instead of 1.
    /// </summary>
    void MonetCHeck()
    {
        if (personsValue < 5)
        {
            collectedMonetsCount++;

            if (isMultiplierActive)
            {
                score += 2;
            }
            else
            {
                score += 1;
            }
            BarsHide("Collect Monet");
        }
    }

    /// <summary>
    /// Opens at most one bar per call and carries the excess. Example: need 10, score 13 opens a
    /// bar and leaves 3; score 25 still opens one bar and leaves 15. The fifth bar spawns a person.
    /// </summary>
    void BarsHide(string addCharacterReason)
    {
        if (score >= incNeedSpawnScore)
        {
            UIManagerScript.BarsOpen(barsCounter);
            score -= incNeedSpawnScore;
            barsCounter += 1;

            if (barsCounter >= 5)
            {
                InstNewPers();
            }
        }
    }

    /// <summary>
    /// A pickup while the magnet runs restarts its timer instead of starting a second one;
    /// multiplier and shield follow the same pattern.
    /// </summary>
    void MagnetCHeck()
    {
        AudioController.PlaySound("magnit");
        if (isMagnetActive)
        {
            MagnetRestart();
        }
        else
        {
            MagnetActive();
        }

    }

    /// <summary>
    /// Restart(true) replays the delayed call from its start, so the effect lasts a full magnetTime
    /// from this pickup.
    /// </summary>
    void MagnetRestart()
    {
        magnetTween.Restart(true);
        VisualizerBoostersScript.MagnetRestart();
    }

    /// <summary>
    /// The flag is set before MagnetControl so its polling loop keeps rescheduling; the delayed
    /// call that clears it ends the loop.
    /// </summary>
    void MagnetActive()
    {
        isMagnetActive = true;
        VisualizerBoostersScript.MagnetActive();
        MagnetControl();

        magnetTween = DOVirtual.DelayedCall(magnetTime, () =>
        {
            VisualizerBoostersScript.MagnetActive(false);
            isMagnetActive = false;
        });
    }

    /// <summary>
    /// The add-person booster spawns only while fewer than five persons are active.
    /// </summary>
    void AddPersCHeck()
    {
        if (personsValue < 5)
        {
            InstNewPers();
        }
    }

    void MultiplierCHeck()
    {
        AudioController.PlaySound("2x");
        if (isMultiplierActive)
        {
            MultiplierRestart();
        }
        else
        {
            MultiplierActive();
        }

    }

    void MultiplierRestart()
    {
        multiplierTween.Restart(true);
        VisualizerBoostersScript.MultiplierRestart();
    }

    /// <summary>
    /// While isMultiplierActive is set, MonetCHeck doubles each monet's score.
    /// </summary>
    void MultiplierActive()
    {
        isMultiplierActive = true;
        VisualizerBoostersScript.MultiplierActive();

        multiplierTween = DOVirtual.DelayedCall(multiplierTime, () =>
        {
            VisualizerBoostersScript.MultiplierActive(false);
            isMultiplierActive = false;
        });
    }

    void ShieldCHeck()
    {
        AudioController.PlaySound("Shit");
        if (isShieldActive)
        {
            ShieldRestart();
        }
        else
        {
            ShieldActive();
        }

    }

    void ShieldRestart()
    {
        shieldTween.Restart(true);
        VisualizerBoostersScript.ShieldRestart();
    }

    /// <summary>
    /// Only persons active now get the shield; persons spawned later during it are not given it
    /// here.
    /// </summary>
    void ShieldActive()
    {
        ShieldActiveInPers();
        isShieldActive = true; ;
        VisualizerBoostersScript.ShieldActive();

        shieldTween = DOVirtual.DelayedCall(shieldTime, () =>
        {
            ShieldDisactive();
            VisualizerBoostersScript.ShieldActive(false);
        });
    }

    /// <summary>
    /// Removes the shield from the persons active at expiry.
    /// </summary>
    void ShieldDisactive()
    {
        AudioController.PlaySound("Shit");
        ShieldDiasactiveInPers();

        isShieldActive = false;
    }

    void ShieldActiveInPers()
    {
        for (int person = 0; person < personsValue; person++)
        {
            playerControls[person].ShieldActive();
        }
    }

    void ShieldDiasactiveInPers()
    {
        for (int person = 0; person < personsValue; person++)
        {
            playerControls[person].ShieldDisactive();
        }
    }

    /// <summary>
    /// Repoints flying monets at the new lead after the previous one failed.
    /// </summary>
    void ChangeMonetMoveTarget()
    {
        for (int i = 0; i < isMoveMonetsControls.Count; i++)
        {
            isMoveMonetsControls[i].ChangeMoveTarget(activePersons[0].transform);
        }
    }

    #endregion

    #region MOVEMENT MONETS TO PLAYER

    /// <summary>
    /// Polls every fixedDeltaTime while the magnet is on; with no persons active it stops
    /// rescheduling even if the flag is still set.
    /// </summary>
    void MagnetControl()
    {
        if (personsValue > 0)
        {
            CheckMoveMonets();

            if (isMagnetActive)
            {
                Invoke("MagnetControl", Time.fixedDeltaTime);
            }
        }
    }

    /// <summary>
    /// A monet is pulled when its x lies strictly within magnetRadius of the lead's x; height is
    /// ignored.
    /// </summary>
    void CheckMoveMonets()
    {
        float minPosMonet = activePersons[0].transform.position.x - magnetRadius;
        float maxPosMonet = activePersons[0].transform.position.x + magnetRadius;

        for (int i = 0; i < activeMonet.Count; i++)
        {
            float xPosMonet = activeMonet[i].transform.position.x;

            if (activePersons[0] != null)
            {
                if (xPosMonet > minPosMonet && xPosMonet < maxPosMonet)
                {
                    StartMoveMonet(i);
                }
            }
        }
    }

    /// <summary>
    /// Reparents the monet under persParent, starts its flight and moves its control to
    /// isMoveMonetsControls; the same index is removed from both lists to keep them parallel.
    /// </summary>
    void StartMoveMonet(int iter)
    {
        activeMonet[iter].transform.parent = persParent;

        monetCntrl[iter].StartMoveToPers(activePersons[0].transform);
        isMoveMonetsControls.Add(monetCntrl[iter]);
        monetCntrl.RemoveAt(iter);
        activeMonet.RemoveAt(iter);
    }

    #endregion

    /// <summary>
    /// Counts only below five persons; rewartOnMonsterHit is added as is, without the multiplier's
    /// doubling.
    /// </summary>
    public void HitOnMonsterReaction()
    {
        if (personsValue < 5)
        {
            destroyObstacleCount++;
            score += rewartOnMonsterHit;
            BarsHide("DestroyObstacle");
        }
    }

    /// <summary>
    /// Handler for PlayerControl.failPers: counts the death, then does the shared removal.
    /// </summary>
    void FailCHeck(int persNmbr, int typeNmbr)
    {
        deathPersonCount++;
        ReactionToFailPers(persNmbr, typeNmbr);
    }

    /// <summary>
    /// persNmbr is the list index kept current by RedefinePersons; the type goes back into
    /// personsPefabsIter. With five persons the list was empty, so CheckNextPers runs first to
    /// preview the freed type.
    /// </summary>
    public void ReactionToFailPers(int persNmbr, int typeNmbr)
    {
        UIManagerScript.DeactivatePersonIcon(typeNmbr);
        persTypeNmbrs.Remove(typeNmbr);
        playerControls.RemoveAt(persNmbr);
        activePersons.RemoveAt(persNmbr);
        personsPefabsIter.Add(typeNmbr);

        if (personsValue == 5) CheckNextPers();

        personsValue--;
        RedefinePersons();
        CheckEndFail();
    }

    /// <summary>
    /// Losing the last person starts the fail flow; otherwise the camera follows the new lead at
    /// index 0.
    /// </summary>
    void CheckEndFail()
    {
        if (personsValue == 0)
        {
            RewardedSave();
        }
        else
        {
            CameraControl.Instance.MainPlayer = activePersons[0];

            if (isMagnetActive)
            {
                ChangeMonetMoveTarget();
            }
        }
    }

    /// <summary>
    /// Slows time to 0.8 for half a second, then restores it, opens the menu and 0.3 s later plays
    /// the fail lines. isEndGame stops Walking and spawning until ContinueGame.
    /// </summary>
    void RewardedSave()
    {
        Time.timeScale = 0.8f;

        isFail = true;
        pausePanel.IgnoreApplicationPause(true);
        GameAnalyticsMessageCreator.RunnerFailed(monetsCount, boostersCount, obstacleCount, collectedMonetsCount, collectedBoostersCount, destroyObstacleCount, deathPersonCount);
        isEndGame = true;

        DOVirtual.DelayedCall(0.5f, () =>
        {
            Time.timeScale = 1;
            UIManager.Instance.MenuCHeck();
            DOVirtual.DelayedCall(0.3f, FailSound);
        });

        TimeManager.Instance.Pause();

        if (PlayGroundControl.EndGame != null) PlayGroundControl.EndGame();
    }

    /// <summary>
    /// Undoes the fail state and sets isReardedContinue so the next spawn keeps the previewed type
    /// and appears at the camera; CreateHero is passed to HideMenu as its callback.
    /// </summary>
    public void ContinueGame()
    {
        pausePanel.IgnoreApplicationPause(false);
        GameAnalyticsMessageCreator.RunnerContinue(LevelManager.Instance.FailQuantity + 1);
        isReardedContinue = true;
        isEndGame = false;
        isFail = false;
        VisualizerBoosters.Instance.ContinueGame();

        UIManager.Instance.HideMenu(CreateHero);

        TimeManager.Instance.Play();
    }

    /// <summary>
    /// Restarts the Walking loop, which stopped rescheduling itself once isEndGame was set.
    /// </summary>
    void CreateHero()
    {
        InstNewPers();

        CameraControl.Instance.MainPlayer = activePersons[0];
        CameraControl.Instance.BindingToPlayer();
        CameraControl.Instance.StartMoveOnX();

        Walking();
    }

    /// <summary>
    /// RunnerFailQuantity always rises; FailQuantity rises only while below MaxFailQuantity.
    /// </summary>
    public void GameEnd()
    {
        RateMePlugin.RateMeOffer.ShowRateUsEnable(false);
        levelManager.RunnerFailQuantity++;
        if (levelManager.FailQuantity < levelManager.MaxFailQuantity)
        {
            levelManager.FailQuantity++;
        }
    }

    /// <summary>
    /// After the first line's length, one follow-up numbered 26 to 30 plays, since integer Range
    /// excludes 31.
    /// </summary>
    void FailSound()
    {
        float delay = 0;
        AudioController.PlaySound("n-25");
        delay = LanguageAudio.GetSoundByName("n-25", true).length;

        DOVirtual.DelayedCall(delay, () =>
        {
            AudioController.PlaySound("n-" + UnityEngine.Random.Range(26, 31).ToString());
        });
    }

    /// <summary>
    /// Reassigns PersNmbr to match each new list index and resets z to -5 plus index. Example:
    /// removing index 1 of three moves the old index 2 to index 1 and z -4.
    /// </summary>
    void RedefinePersons()
    {
        for (int person = 0; person < personsValue; person++)
        {
            playerControls[person].PersNmbr = person;

            Vector3 persPos = new Vector3(activePersons[person].transform.position.x,
                                            activePersons[person].transform.position.y,
                                         -5 + person);

            activePersons[person].transform.position = persPos;
        }
    }

    /// <summary>
    /// Stops the jetpack stream started by PersonsWinFlying and tells the pause panel to ignore
    /// application pause during the win screen.
    /// </summary>
    public void WeelDone()
    {
        AudioController.StopStream(audSrc);
        pausePanel.IgnoreApplicationPause(true);
        AudioController.PlaySound("Pobeda");
        UIManagerScript.WeelDone();
    }

    /// <summary>
    /// Goes to nextScene once the final battle tutorial is complete, otherwise to
    /// nextSceneTutorial.
    /// </summary>
    public void NextSceneCheck()
    {
        if (LevelManager.IsFinalBattleTutorialComplete)
        {
            SceneLoader.Instance.SwitchToScene(nextScene, SceneLoader.TransitionMethod.Default, -1f, LoadSceneMode.Single);
        }
        else
        {
            SceneLoader.Instance.SwitchToScene(nextSceneTutorial, SceneLoader.TransitionMethod.Default, -1f, LoadSceneMode.Single);
        }
    }
    #endregion

    public float GetPlatfDistOnSecond()
    {
        return moveSpeed;
    }

    public float GetDistOnUpPLatform()
    {
        return upWorlsManager.InterimDistance;
    }

    /// <summary>
    /// Keyboard shortcuts: Q spawns a person, G picks up a shield, H continues the run.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            InstNewPers();
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            ShieldCHeck();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            ContinueGame();
        }
    }
}
