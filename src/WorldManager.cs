/*
 * Builds an endless row of platforms for the selected world and recycles the ones that scroll past
 * the camera's left limit. It also dresses new platforms with coins, boosters, a chest and
 * obstacles taken from pools. Start must run its steps in order: world type and chances, pools,
 * the platform list filtered for this level, the upper manager, then the starting row.
 * StartChecking then begins two polling loops that reschedule themselves with Invoke. Each
 * recycled platform appends either one ordinary platform or an upper section to the right end of
 * the row. activePlatforms, activePlatfName and platformControls are added to and removed from
 * together, and so are the three non-active lists.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened manager is the one other code reaches.
    /// </summary>
    public static WorldManager Instance;

    #region Variable
    [Header("================= SCRIPTS =================")]

    [SerializeField]
    PlayGroundControl playGroundControl;

    [SerializeField] UpWorldManager upWorldManager;

    LevelManager levelManager;

    PoolManager poolManager;
    
    Pool poolStaticObstacle;
    /// <summary>
    /// Filled by DesignationObstacle from the first two prefabs of the world's dynamic list.
    /// SpawnDynamicObst picks one of them at random.
    /// </summary>
    Pool[] poolDynamicObstacle = new Pool[2];
    Pool poolHangingObstacle;
    
    Pool poolMonets;
    
    /// <summary>
    /// Indexed 0 to 3 in the same order as boostRandKoof: multiplier, add person, magnet, shield.
    /// </summary>
    Pool[] poolsBoosters = new Pool[4];

    [Header("================= CONTROL VALUES =================")]
    [SerializeField]
    LevelManager.WorldType worldType;
    /// <summary>
    /// Number of platforms StartGener creates for the starting row.
    /// </summary>
    [SerializeField] int countPool;
    /// <summary>
    /// Offset added to the camera's x. A platform whose x is smaller than that sum is recycled by
    /// ReloadCHeck.
    /// </summary>
    [SerializeField] float endLeftPos;
    [SerializeField] int easeValue;
    /// <summary>
    /// Set by the PlayGroundControl pause and play events. While true, CheckingPlatforms keeps
    /// polling but recycles nothing.
    /// </summary>
    bool onPause;


    [Header("================= PREFABS =================")]
    [SerializeField] GameObject[] startPlatf;
    [SerializeField] GameObject[] backGrounds;
    [SerializeField] GameObject[] jungle;
    [SerializeField] GameObject[] winter;
    [SerializeField] GameObject[] desert;
    [SerializeField] GameObject[] volcano;

    [SerializeField] GameObject[] uppers;

    [Header("================= PLATFORMS ================")]
    [SerializeField] int minDifferentPlatf;
    [SerializeField] Transform platfParent;

    /// <summary>
    /// Indexed by platformsTypeNmbr, the world's enum value, as filled by GenerListPlatf.
    /// </summary>
    GameObject[][] platforms = new GameObject[4][];// General array for each platform array

    /// <summary>
    /// platformsTypes and platformsHeightTypes run parallel to needListPlatf. They cache each
    /// entry's type and height so RandIterSawn can test a pick without querying its component.
    /// </summary>
    List<int> platformsTypes = new List<int>();
    List<int> platformsHeightTypes = new List<int>();
    List<GameObject> needListPlatf = new List<GameObject>();// Platforms for the current world
    List<GameObject> existPlatforms = new List<GameObject>();// Created platforms on this level
    List<GameObject> nonActivePlatf = new List<GameObject>();// Disabled platform for reuse
    List<GameObject> activePlatforms = new List<GameObject>();// Active platform on this moment

    List<PlatformsControl> platformControls = new List<PlatformsControl>();
    List<PlatformsControl> NonActivePlatformControls = new List<PlatformsControl>();
    List<DynamicObstacle> dynamicObstacles = new List<DynamicObstacle>();

    List<string> activePlatfName = new List<string>();
    List<string> nonActivePlatfName = new List<string>();

    [SerializeField] float upperReloadTime;

    /// <summary>
    /// Upper prefab for the current world, taken from uppers by world index in InitObst.
    /// </summary>
    GameObject upper;
    
    Tween waitUpperReload;

    int platformsTypeNmbr;
    
    /// <summary>
    /// Set the first time an upper platform passes the left limit, so that crossing requests only
    /// one new platform rather than one per tick. DeleteInformationOnPlatform clears it.
    /// </summary>
    bool upperOverTheLine;
    
    /// <summary>
    /// False while StartGener runs, which keeps hanging obstacles off the starting row.
    /// </summary>
    bool isEndStartGener;

    bool isUpperActive;//is some upper platforms active

    public LevelManager.WorldType WorldType
    {
        get { return worldType; }
    }

    public float EndLeftPos
    {
        get
        {
            return endLeftPos;
        }
        set
        {
            endLeftPos = value;
        }
    }

    public int PlatformsTypeNmbr
    {
        get { return platformsTypeNmbr; }
    }

    [Header("================= BOOSTERS =================")] //-- mutliply, add_pers, magnet, shield
    [SerializeField] int[] boostRandKoof;
    /// <summary>
    /// 1-in-N chance that a platform gets a single coin instead of a booster roll.
    /// </summary>
    [SerializeField] int randKoofMonet;
    [SerializeField] GameObject chestPrefab;
    /// <summary>
    /// Compared with a random float in 0..1. isChestSpawn limits chests to one per run of this
    /// manager.
    /// </summary>
    [SerializeField] float chestSpawnChance;
    [SerializeField] Texture2D[] monetTextures;
    [SerializeField] Material monetMaterial;
    bool isChestSpawn;

    [Header("================= OBSTACLE =================")]

    [SerializeField] int hangingObstacleChance;
    [SerializeField] int staticObstacleChance;
    [SerializeField] int dynamicObstacleChance;
    /// <summary>
    /// Parallel to monsterPosiotionOnLines. The first line value above the player's y selects the
    /// matching monster height.
    /// </summary>
    [SerializeField] float[] linesPosition;
    [SerializeField] float[] monsterPosiotionOnLines;

    [SerializeField] List<GameObject> jungleObstStatic;
    [SerializeField] List<GameObject> jungleObstDynamic;
    [SerializeField] List<GameObject> jungleObstHanging;

    [SerializeField] List<GameObject> winterObstStatic;
    [SerializeField] List<GameObject> winterObstDynamic;
    [SerializeField] List<GameObject> winterObstHanging;

    [SerializeField] List<GameObject> desertObstStatic;
    [SerializeField] List<GameObject> desertObstDynamic;
    [SerializeField] List<GameObject> desertObstHanging;

    [SerializeField] List<GameObject> volcanoObstStatic;
    [SerializeField] List<GameObject> volcanoObstDynamic;
    [SerializeField] List<GameObject> volcanoObstHanging;

    #endregion

    private void Awake()
    {
        // Set in Awake so the reference exists before any Start in the scene runs.
        Instance = this;
    }

    private void OnDisable()
    {
        // PlayGroundControl's events are static and would otherwise keep calling this manager
        // after it is disabled.
        UnSubscribe();
    }

    // Use this for initialization
    void Start()
    {

        // Must come first: InitObst reads worldType to set platformsTypeNmbr, and
        // InitializeNeedPlatformType and StartGener then index by that number.
        InitializeGameType();

        InitializePools();
        // GenerListPlatf has to fill platforms before InitializeNeedPlatformType reads the current
        // world's entry.
        GenerListPlatf();
        InitializeNeedPlatformType();

        upWorldManager.Init(worldType);

        StartGener();
        // Subscribes only after the starting row exists, so pause events arriving earlier are not
        // seen.
        Subscribe();
    }

    private void Subscribe()
    {
        PlayGroundControl.OnPause += Pause;
        PlayGroundControl.OnPlay += Play;
    }

    private void UnSubscribe()
    {
        PlayGroundControl.OnPause -= Pause;
        PlayGroundControl.OnPlay -= Play;
    }

    void Pause()
    {
        onPause = true;
    }

    void Play()
    {
        onPause = false;
    }

    public GameObject GetRandBooster()
    {
        // Picks one of the four booster pools uniformly and counts it in BoostersCount. The
        // returned object is neither positioned nor activated here.
        int randBoost = Random.Range(0, Instance.poolsBoosters.Length);
        playGroundControl.BoostersCount++;
        return poolsBoosters[randBoost].GetPooledObject();
    }

    void InitializeGameType()
    {

        if (LevelManager.Instance != null)
        {
            levelManager = LevelManager.Instance;
            // The level's world type is the default. A journal grade 1 to 4 overrides it with a
            // fixed world, and other grades keep it.
            worldType = levelManager.SelectedLevelParams.worldType;

            switch (levelManager.SelectJournalGrade)
            {
                case Journal.JournalGrade.grade_1:
                    {
                        worldType = LevelManager.WorldType.Jungle;
                        break;
                    }
                case Journal.JournalGrade.grade_2:
                    {
                        worldType = LevelManager.WorldType.Winter;
                        break;
                    }
                case Journal.JournalGrade.grade_3:
                    {
                        worldType = LevelManager.WorldType.Desert;
                        break;
                    }
                case Journal.JournalGrade.grade_4:
                    {
                        worldType = LevelManager.WorldType.Volcano;
                        break;
                    }
            }

            if (levelManager.FailQuantity > 0)
            {
                // Each recorded failure lowers all three chances by the level's easing value. For
                // example, 2 failures with easing 5 turn a hanging chance of 40 into 30. The
                // result can go below zero, which disables that obstacle.
                int difVal = levelManager.FailQuantity * levelManager.SelectedLevelParams.gameEasingValue;

                hangingObstacleChance = levelManager.SelectedLevelParams.hangingObstacleChance - difVal;
                dynamicObstacleChance = levelManager.SelectedLevelParams.dynamicObstacleChance - difVal;
                staticObstacleChance = levelManager.SelectedLevelParams.staticObstacleChance - difVal;
            }
            else
            {
                hangingObstacleChance = levelManager.SelectedLevelParams.hangingObstacleChance;
                dynamicObstacleChance = levelManager.SelectedLevelParams.dynamicObstacleChance;
                staticObstacleChance = levelManager.SelectedLevelParams.staticObstacleChance;
            }

            if (worldType >= LevelManager.WorldType.Desert)
            {
                // For Desert and later worlds, the hanging chance is folded into the static
                // chance. For example, static 30 and hanging 20 give (30+20)*0.7 = 35. Hanging
                // obstacles are not spawned in these worlds anyway.
                staticObstacleChance = (int)((staticObstacleChance + hangingObstacleChance) * 0.7f);
            }
        }

        SetMonetStyle();
    }

    void SetMonetStyle()
    {
        // Uses the journal grade's enum value as an index, so monetTextures needs one texture per
        // grade in enum order.
        monetMaterial.mainTexture = monetTextures[(int)LevelManager.Instance.SelectJournalGrade];
    }

    #region PoolInitialize
    void InitializePools()
    {
        poolManager = PoolManager.instance;

        BoostersPoolInitialize();
        InitObst();
    }

    void BoostersPoolInitialize()
    {
        // Every pool is looked up by name, so PoolManager must already hold pools with these exact
        // names.
        poolMonets = PoolManager.GetPoolByName("Monetka");

        poolsBoosters[0] = PoolManager.GetPoolByName("Multiplier");
        poolsBoosters[1] = PoolManager.GetPoolByName("AddPers");
        poolsBoosters[2] = PoolManager.GetPoolByName("Magnet");
        poolsBoosters[3] = PoolManager.GetPoolByName("Shield");
    }
    #endregion



    void InitObst()
    {
        // The world's enum value indexes uppers, platforms, startPlatf and backGrounds. All of
        // these arrays must follow the WorldType order.
        platformsTypeNmbr = (int)worldType;

        upper = uppers[platformsTypeNmbr];

        switch (worldType)
        {
            case LevelManager.WorldType.Jungle:
                {
                    DesignationObstacle(jungleObstStatic, jungleObstDynamic, jungleObstHanging);
                    break;
                }
            case LevelManager.WorldType.Winter:
                {
                    DesignationObstacle(winterObstStatic, winterObstDynamic, winterObstHanging);
                    break;
                }
            case LevelManager.WorldType.Desert:
                {
                    // Desert and Volcano use their own static list but the jungle dynamic and
                    // hanging lists.
                    DesignationObstacle(desertObstStatic, jungleObstDynamic, jungleObstHanging);
                    break;
                }
            case LevelManager.WorldType.Volcano:
                {
                    DesignationObstacle(volcanoObstStatic, jungleObstDynamic, jungleObstHanging);
                    break;
                }
        }
    }

    void DesignationObstacle(List<GameObject> statObst, List<GameObject> dynamObst, List<GameObject> hangObst)
    {
        // Registers four pools of three objects, each built from the first prefab of a list and
        // the first two of the dynamic list, then fetches them by name. The lists must hold at
        // least that many prefabs.
        PoolManager.AddNewPool("StaticObstacle", statObst[0], 3);
        PoolManager.AddNewPool("DynamicObstacleType1", dynamObst[0], 3);
        PoolManager.AddNewPool("DynamicObstacleType2", dynamObst[1], 3);
        PoolManager.AddNewPool("HangingObstacle", hangObst[0], 3);

        poolStaticObstacle = PoolManager.GetPoolByName("StaticObstacle");
        poolDynamicObstacle[0] = PoolManager.GetPoolByName("DynamicObstacleType1");
        poolDynamicObstacle[1] = PoolManager.GetPoolByName("DynamicObstacleType2");
        poolHangingObstacle = PoolManager.GetPoolByName("HangingObstacle");
    }

    #region Platform Create
    void GenerListPlatf() //Генерация массива донирного массива платформ для каждого уровня
    {
        platforms[0] = jungle;
        platforms[1] = winter;
        platforms[2] = desert;
        platforms[3] = volcano;

    }

    void InitializeNeedPlatformType()
    { // Формирование массива необходимых платформ

        for (int i = 0; i < platforms[platformsTypeNmbr].Length; i++)
        {
            PlatformsControl _platfCntrl = platforms[platformsTypeNmbr][i].GetComponent<PlatformsControl>();
            // Fatal pits are left out on Level_1. Type and height are cached in the same order as
            // needListPlatf so an index in one list matches the others.
            if (_platfCntrl.IsFatalPit && levelManager.SelectedLevel == LevelManager.Levels.Level_1) continue;
            needListPlatf.Add(platforms[platformsTypeNmbr][i]);

            platformsTypes.Add(_platfCntrl.FindType());
            platformsHeightTypes.Add(_platfCntrl.FindTypeHeight());
        }

        backGrounds[platformsTypeNmbr].SetActive(true);
    }

    /// <summary>
    /// Starts the start-platform and recycling loops. Each call starts another pair of Invoke
    /// loops.
    /// </summary>
    public void StartChecking()
    {
        CheckingStartPlatfrom();
        CheckingPlatforms();
    }

    void StartGener()
    { // Генерация стартовых платформ
        // The starting row is always freshly instantiated and laid end to end from local x 0. Its
        // platforms get boosters (pits excepted) and flying-platform items but no static or
        // dynamic obstacles.
        startPlatf[platformsTypeNmbr].SetActive(true);

        for (int i = 0; i < countPool; i++)
        {
            // The first pick must be a type below 4. Later picks go through the same fit rules as
            // runtime spawns.
            int randInt = CheckPlatfIter();

            GameObject _platform = Instantiate(needListPlatf[randInt]);
            existPlatforms.Add(_platform);

            _platform.name = needListPlatf[randInt].name; //-- create platform and add to list of platforms
            activePlatforms.Add(_platform);
            activePlatfName.Add(_platform.name);

            _platform.transform.parent = platfParent;

            platformControls.Add(_platform.GetComponent<PlatformsControl>());

            // Indexing by i matches the platform just added because platformControls starts empty
            // and gains one entry per iteration.
            if (!platformControls[i].IsFatalPit)
            {
                CheckBoostersSpawn(_platform.transform, platformControls[i]);
            }

            SpawnDependingOnTypeOfPlatform(_platform.transform, platformControls[i]);
            
            CheckPlatfInstPos(i);
        }

        isEndStartGener = true;
    }

    int CheckPlatfIter()
    {
        if (activePlatforms.Count == 0)
        {
            int randInt = Random.Range(0, needListPlatf.Count);

            if (needListPlatf[randInt].GetComponent<PlatformsControl>().FindType() < 4)
            {
                return randInt;
            }
            else
            {
                return CheckPlatfIter();
            }
        }
        else
        {
            return RandIterSawn();
        }
    }

    /// <summary>
    /// Each platform starts where the previous one ends: previous local x plus its
    /// SprRendCount("x"). z grows by 0.1 per index. For example, a previous x of 10 with extent 6
    /// at i = 3 gives (16, 0, 0.3).
    /// </summary>
    void CheckPlatfInstPos(int i)
    {
        if (i == 0)
        {
            existPlatforms[i].transform.localPosition = Vector3.zero;
        }
        else
        {
            float _xPos =
                existPlatforms[i - 1].transform.localPosition.x + platformControls[i - 1].SprRendCount("x");
            Vector3 _pos = new Vector3(_xPos, 0, i*0.1f);
            existPlatforms[i].transform.localPosition = _pos;
        }
    }

    /// <summary>
    /// Either way, a disabled copy with the chosen name is reused when one exists; otherwise a new
    /// copy is instantiated.
    /// </summary>
    void ChekSpawnPlatf()
    {
        int randInt = RandIterSawn();

        if (activePlatfName.Contains(needListPlatf[randInt].name))
        {// If platform active in this moment
            if (nonActivePlatfName.Contains(needListPlatf[randInt].name))
            { // If platform disabled
                CheckRespawnPlatf(needListPlatf[randInt].name, randInt);
            }
            else
            {// Create new plaform
                InstPlatf(randInt);
            }
        }
        else
        {
            CheckRespawnPlatf(needListPlatf[randInt].name, randInt);
        }
    }

    /// <summary>
    /// Draws a random entry from needListPlatf. Raised platforms must fit after the last active one
    /// via CheckConditions, and flat ones must pass CheckDiversity. Any rejected pick recurses into
    /// a fresh draw.
    /// </summary>
    int RandIterSawn()
    {
        int randInt = Random.Range(0, needListPlatf.Count);

        int platfType = platformsTypes[randInt];
        int heightPlatType = platformsHeightTypes[randInt];
        int endPlatNmbr = activePlatfName.Count - 1;

        if (heightPlatType > 0)
        {
            return CheckConditions(heightPlatType, platfType, randInt, endPlatNmbr);
        }
        else
        {
            return CheckDiversity(randInt, endPlatNmbr);
        }
    }

    /// <summary>
    /// The type above 3 is tested first. Such platforms follow only a last platform of height 0.
    /// Height 1 follows only a last platform of type above 3, and greater heights need a last
    /// platform of type above 3 and height above 1.
    /// </summary>
    int CheckConditions(int typeHeignt, int platfType, int needListIndex, int endNmbr)
    {
        if (platfType > 3)
        {
            if (platformControls[endNmbr].FindTypeHeight() == 0)
            {
                return needListIndex;
            }
        }
        else if (typeHeignt == 1)
        {
            if (platformControls[endNmbr].FindType() > 3)
            {
                return needListIndex;
            }
        }
        else
        {
            if (platformControls[endNmbr].FindType() > 3)
            {
                if (platformControls[endNmbr].FindTypeHeight() > 1)
                {
                    return needListIndex;
                }
            }
        }
        return RandIterSawn();
    }

    int CheckDiversity(int needListIndex, int endNmbr)
    {
        int countDiversity = 0;
        int lookBack;

        // lookBack is min(active count, minDifferentPlatf). For example, with 5 active and
        // minDifferentPlatf 3, names at indices 4, 3 and 2 are compared. With nothing active,
        // lookBack is 0 and the pick is accepted.
        if (endNmbr + 1 < minDifferentPlatf)
        {
            lookBack = endNmbr + 1;
        }else { lookBack = minDifferentPlatf; }

        for (int i = 0; i < lookBack; i++)
        {
            if (activePlatfName[endNmbr - i] != needListPlatf[needListIndex].name)
            {
                countDiversity++;
            }
        }


        if (countDiversity == lookBack)
            return needListIndex;

        return RandIterSawn();
    }

    void InstPlatf(int needListIndex)
    {   // Create new plaform
        GameObject _platform = Instantiate(needListPlatf[needListIndex]);
        existPlatforms.Add(_platform);

        // z is taken from the instance's position in existPlatforms, which only grows, so each new
        // instance gets its own depth.
        int platformIndex = existPlatforms.Count - 1;

        _platform.name = needListPlatf[needListIndex].name;
        activePlatfName.Add(_platform.name);

        activePlatforms.Add(_platform);
        _platform.transform.parent = platfParent;

        platformControls.Add(_platform.GetComponent<PlatformsControl>());

        int countPlatf = activePlatforms.Count;

        // countPlatf - 2 is the previous tail because the new platform has already been appended.
        float _xPos = activePlatforms[countPlatf - 2].transform.localPosition.x +
                      platformControls[countPlatf - 2].SprRendCount("x");
        Vector3 _pos = new Vector3(_xPos, 0, platformIndex * 0.1f);
        _platform.transform.localPosition = _pos;

        _platform.SetActive(true);

        CheckSpawnMoreItems(_platform.transform, platformControls[countPlatf - 1]);
    }

    /// <summary>
    /// Takes the first disabled platform whose name matches, or instantiates one when none matches.
    /// </summary>
    void CheckRespawnPlatf(string namePlatf, int nmbrPlatf)
    {
        bool hasResPlatf = false;

        for (int i = 0; i < nonActivePlatfName.Count; i++)
        {
            if (nonActivePlatfName[i] == namePlatf)
            {
                hasResPlatf = true;
                RespawnPlatf(i);
                break;
            }
        }

        if (!hasResPlatf)
        {
            InstPlatf(nmbrPlatf);
        }
    }

    /// <summary>
    /// The same index is used in all three non-active lists, which is why Reload appends to them
    /// together. The platform is moved to the tail of the active lists and placed after the
    /// previous tail.
    /// </summary>
    void RespawnPlatf(int platfNmbr)
    {
        nonActivePlatf[platfNmbr].SetActive(true);

        activePlatfName.Add(nonActivePlatf[platfNmbr].name);
        activePlatforms.Add(nonActivePlatf[platfNmbr]);
        platformControls.Add(NonActivePlatformControls[platfNmbr]);


        nonActivePlatf.RemoveAt(platfNmbr);
        nonActivePlatfName.RemoveAt(platfNmbr);
        NonActivePlatformControls.RemoveAt(platfNmbr);

        int countActPlatf = activePlatforms.Count;

        float _xPos = activePlatforms[countActPlatf - 2].transform.localPosition.x +
                      platformControls[countActPlatf - 2].SprRendCount("x");
        // Unlike InstPlatf, the depth here comes from the active count, not from existPlatforms.
        Vector3 _pos = new Vector3(_xPos, 0, (countActPlatf - 1)*0.1f);
        activePlatforms[countActPlatf - 1].transform.localPosition = _pos;

        CheckSpawnMoreItems(activePlatforms[countActPlatf - 1].transform, platformControls[countActPlatf - 1]);
    }

    void CheckUpperInsert() {
        // Random.Range with ints excludes 5, so there is a 1-in-5 chance of an upper section, and
        // only while no upper is active. Otherwise an ordinary platform is appended.
        int randUpperInst = Random.Range(0, 5);
        if (randUpperInst == 0 && isUpperActive == false)
        {
            upWorldManager.InstEnabled = true;
            PasteUpper();
            UpperReload();
        }
        else
        {
            ChekSpawnPlatf();
        }
    }

    void UpPlatformsActive()
    {
        upWorldManager.enabled = true;
    }

    void UpperReload()
    {
        // Runs in two halves. After half of upperReloadTime the upper manager stops instancing,
        // and after the second half another upper may be inserted. For example, 10 gives 5 and
        // then 10 seconds.
        waitUpperReload = DOVirtual.DelayedCall(upperReloadTime * 0.5f, () =>
        {
            upWorldManager.InstEnabled = false;

            waitUpperReload = DOVirtual.DelayedCall(upperReloadTime * 0.5f, () => {
                isUpperActive = false;
            });
        });
    }

    void PasteUpper() {
        isUpperActive = true;

        // Uppers are always instantiated: Reload never moves them to the non-active lists, so they
        // are never reused.
        GameObject _platform = Instantiate(upper);
        existPlatforms.Add(_platform);

        int platformIndex = existPlatforms.Count - 1;

        _platform.name = upper.name;
        activePlatfName.Add(_platform.name);

        activePlatforms.Add(_platform);
        _platform.transform.parent = platfParent;

        platformControls.Add(_platform.GetComponent<PlatformsControl>());

        int countPlatf = activePlatforms.Count;

        float _xPos = activePlatforms[countPlatf - 2].transform.localPosition.x +
                      platformControls[countPlatf - 2].SprRendCount("x");
        Vector3 _pos = new Vector3(_xPos, 0, platformIndex*0.1f);
        _platform.transform.localPosition = _pos;

        // The upper manager generates its platforms up to the right end reported by the new
        // upper's UpperControl.
        upWorldManager.StartGener(_platform.GetComponent<UpperControl>().EndRightPosX());
    }

    #endregion

    #region Dynamic Obstacles
    public void AddDynamicObstControl(DynamicObstacle dynamicObstacle)
    {
        dynamicObstacles.Add(dynamicObstacle);
    }

    public void RemoveDynamicObstControl(DynamicObstacle dynamicObstacle)
    {
        dynamicObstacles.Remove(dynamicObstacle);
    }

    #endregion

    #region Delete Platf information
    public void DeleteInformationOnPlatform(GameObject platform, PlatformsControl platformControl)
    {
        // Removes the platform from the active lists without adding it to the non-active ones, so
        // it is not reused. It also clears the upper flag so a later crossing upper can request a
        // new platform again.
        upperOverTheLine = false;
        platformControls.Remove(platformControl);
        activePlatforms.Remove(platform);
        activePlatfName.Remove(platform.name);
    }

    #endregion


    #region Manage Platforms
    private void CheckingStartPlatfrom()
    {
        if (!playGroundControl.IsEndGame)
        {
            // Polls every fixed timestep until the start platform is more than 50 units left of
            // the camera, then disables it. Polling stops once the game has ended.
            if (startPlatf[platformsTypeNmbr].transform.position.x >
                CameraControl.Instance.transform.position.x - 50)
            {
                Invoke("CheckingStartPlatfrom", Time.fixedDeltaTime);
            }
            else
            {
                startPlatf[platformsTypeNmbr].SetActive(false);
            }
        }
    }

    void CheckingPlatforms()
    {
        if (!playGroundControl.IsEndGame && !onPause)
        {
            // Count is re-read each pass. When Reload removes index i, the platform that shifts
            // into i is skipped until the next tick, and platforms appended during the loop are
            // checked in the same pass.
            for (int i = 0; i < activePlatforms.Count; i++)
            {
                ReloadCHeck(i);
            }
        }
        
        // Reschedules itself even while paused or after the game ends, so the loop never stops on
        // its own.
        Invoke("CheckingPlatforms", Time.fixedDeltaTime);
    }

    void ReloadCHeck(int i)
    {
        if (activePlatforms[i].transform.position.x <
            CameraControl.Instance.gameObject.transform.position.x + endLeftPos)
        {
            Reload(i);
        }
    }

    void Reload(int i)
    { // Disable platform
        // An ordinary platform releases its items and is disabled. It moves to the non-active
        // lists and then triggers one replacement.
        if (!platformControls[i].IsUpper)
        {
            platformControls[i].Relese();

            activePlatforms[i].SetActive(false);
            nonActivePlatf.Add(activePlatforms[i]);
            nonActivePlatfName.Add(activePlatfName[i]);
            NonActivePlatformControls.Add(platformControls[i]);
            platformControls.RemoveAt(i);
            activePlatforms.RemoveAt(i);
            activePlatfName.RemoveAt(i);
            CheckUpperInsert();
        }
        else
        {
            // An upper stays in the active lists. Only its first crossing asks for a replacement,
            // because the flag blocks repeats on later ticks.
            if (upperOverTheLine == false)
            {
                upperOverTheLine = true;
                CheckUpperInsert();
            }
        }
    }
    #endregion

    #region InstManager

    void CheckSpawnMoreItems(Transform platfParent, PlatformsControl platfCntrl)
    {
        // Fatal pits get no coins, boosters or obstacles. Boosters are placed first, so
        // CheckSpawnObsctacle can see HaveBoosters and any hanging obstacle.
        if (!platfCntrl.IsFatalPit)
        {
            CheckBoostersSpawn(platfParent, platfCntrl);
            SpawnDependingOnTypeOfPlatform(platfParent, platfCntrl);
            CheckSpawnObsctacle(platfParent, platfCntrl);
        }
    }


    void SpawnDependingOnTypeOfPlatform(Transform platfParent, PlatformsControl platfCntrl)
    {
        float startXPos=0;
        int amountMonets = 0;
        int hangingObstType = 0;
        bool isFlyingPlatform = false;

        PlatformParametrsInit(platfCntrl, ref startXPos, ref amountMonets, ref hangingObstType, ref isFlyingPlatform);

        if (isFlyingPlatform)
        {
            if (CheckChestSpawn())
            {
                ChestSpawn(startXPos, platfCntrl, platfParent);
            }
            else
            {
                InstManyMonet(platfParent, platfCntrl, startXPos, amountMonets);
            }

            int hangingRoll = Random.Range(0, 101);
            int platfIndex = platformControls.IndexOf(platfCntrl);

            // A hanging obstacle needs a passing roll, a platform outside the starting row, a
            // previous platform that is not a pit, a world before Desert, and a level after
            // Level_1.
            if ( hangingRoll <= hangingObstacleChance && isEndStartGener && !platformControls[platfIndex-1].IsFatalPit && worldType < LevelManager.WorldType.Desert && levelManager.SelectedLevel > LevelManager.Levels.Level_1)
            {
                SpawnHangingObst(platfParent, platfCntrl, hangingObstType);
            }
        }
    }

    void PlatformParametrsInit(PlatformsControl platfCntrl, ref float startXPos,ref int amountMonets,ref int hangingObstType, ref bool isFlyingPlatform)
    {
        // Only these three types set values. Any other type keeps the defaults, so
        // isFlyingPlatform stays false and nothing is spawned.
        switch (platfCntrl.FindType())
        {
            case (int)PlatformsControl.TypePlatform.PlatformAndSmalPlatf:
                {
                    startXPos = 2.3f; 
                    amountMonets = 5; 
                    hangingObstType = 0; 
                    isFlyingPlatform = true;
                    break;
                }
            case (int)PlatformsControl.TypePlatform.PlatformAndBigPlatf:
                {
                    startXPos = 2.5f;
                    amountMonets = 7;
                    hangingObstType = 1;
                    isFlyingPlatform = true;
                    break;
                }
            case (int)PlatformsControl.TypePlatform.CuttingAndSmalPlatf:
                {
                    startXPos = 2.3f;
                    amountMonets = 5;
                    hangingObstType = 0;
                    isFlyingPlatform = true;
                    break;
                }
        }
    }

    void CheckBoostersSpawn(Transform platfParent, PlatformsControl platfCntrl)
    {
        // A roll of 0 out of randKoofMonet places a single coin. Otherwise a booster is picked,
        // and it may still fail its own roll.
        int randBoost = Random.Range(0, randKoofMonet);
        if (randBoost == 0)
        {
            InstMonet(platfParent, platfCntrl);
        }
        else
        {
            CheckBoostType(platfParent, platfCntrl);
        }
    }
    void CheckBoostType(Transform platfParent, PlatformsControl platfCntrl)
    {
        // The booster is chosen uniformly, then kept only on a 1-in-boostRandKoof[index] roll. So
        // a platform can end up with neither a coin nor a booster.
        int randBoost = Random.Range(0, poolsBoosters.Length);

        int randInstBoost = Random.Range(0, boostRandKoof[randBoost]);

        if (randInstBoost == 0)
        {
            InstBoost(platfParent, platfCntrl, poolsBoosters[randBoost].GetPooledObject());
        }
    }
    void InstBoost(Transform platfParent, PlatformsControl platfCntrl,GameObject bostObj)
    {
        // Counted only when a booster is actually placed, unlike coins, which AddMonetsInf counts.
        playGroundControl.BoostersCount++;

        Boosters boost = bostObj.GetComponent<Boosters>();
        boost.PlatformScript = platfCntrl;

        InitializeBooster(bostObj, platfParent, platfCntrl);
    }

    void InstMonet(Transform platfParent, PlatformsControl platfCntrl)
    {
        GameObject monet = poolMonets.GetPooledObject();
        AddMonetsInf(monet, platfCntrl);
        InitializeBooster(monet, platfParent, platfCntrl);
    }


    void InitializeBooster(GameObject bostObj, Transform platfParent, PlatformsControl platfCntrl)
    {
        platfCntrl.HaveBoosters = true;
        bostObj.transform.parent = platfParent;
        platfCntrl.AddBoost(bostObj);


        float xPos;
        // Placed 1.35 above the platform's SprRendCount("y"). It sits at x 1 on the three flying
        // types and at half the x extent otherwise, at z -1.
        float yPos = platfCntrl.SprRendCount("y") + 1.35f;

        if (platfCntrl.FindType() == (int)PlatformsControl.TypePlatform.PlatformAndSmalPlatf || platfCntrl.FindType() == (int)PlatformsControl.TypePlatform.PlatformAndBigPlatf || platfCntrl.FindType() == (int)PlatformsControl.TypePlatform.CuttingAndSmalPlatf)
        {
            xPos = 1;
        }
        else
        {
            xPos = platfCntrl.SprRendCount("x") * 0.5f;
        }

        bostObj.transform.localPosition = new Vector3(xPos, yPos, -1f);
        bostObj.SetActive(true);
    }

    void InstManyMonet(Transform platfParent, PlatformsControl platfCntrl, float startXPos, int amountMonets)
    {
        // Coins are laid one unit apart at local y 13, starting from startXPos. For example,
        // PlatformAndBigPlatf places 7 coins from x 2.5 to 8.5.
        for (int i = 0; i < amountMonets; i++)
        {
            GameObject monet = poolMonets.GetPooledObject();
            monet.transform.parent = platfParent;
            // These coins never pass through InitializeBooster, so they do not set HaveBoosters.
            platfCntrl.AddBoost(monet);
            monet.transform.localPosition = new Vector3(startXPos + i, 13, -1f);
            monet.SetActive(true);
            AddMonetsInf(monet, platfCntrl);
        }
    }

    void AddMonetsInf(GameObject monet, PlatformsControl platfCntrl)
    {
        // Registers the coin with PlayGroundControl's coin list, controller list and count.
        playGroundControl.ActiveMonet.Add(monet);
        MonetControl monetScript = monet.GetComponent<MonetControl>();
        monetScript.platformScript = platfCntrl;
        playGroundControl.MonetCntrl.Add(monetScript);
        playGroundControl.MonetsCount++;
    }


    bool CheckChestSpawn()
    {
        if (!isChestSpawn)
        {
            float randChest = Random.Range(0, 1f);

            if (randChest < chestSpawnChance)
            {
                return true;
            }
        }
        return false;
    }

    void ChestSpawn(float startXPos, PlatformsControl platfCntrl, Transform platfParent)
    {
        // The chest is instantiated rather than pooled. It sits 2 units past the coin row's start
        // at y 12.25.
        GameObject chest = Instantiate(chestPrefab);
        platfCntrl.AddBoost(chest);
        chest.transform.parent = platfParent;
        chest.transform.localPosition = new Vector3(startXPos + 2, 12.25f, -1f);
        chest.SetActive(true);
        isChestSpawn = true;
    }

    void CheckSpawnObsctacle(Transform platfParent, PlatformsControl platfCntrl)
    {
        int randInt = Random.Range(0, 101);
        int heightType = platfCntrl.FindTypeHeight();
        int nmbrPlatfInList = platformControls.IndexOf(platfCntrl);

        // A static obstacle also needs no hanging obstacle, a height below 2, no boosters, and a
        // previous platform that is flat and not a pit. The dynamic roll that follows is
        // independent of this one.
        if (randInt <= staticObstacleChance &&
              platfCntrl.isHaveHangingObstacle == false && heightType < 2 && platfCntrl.HaveBoosters == false
              && platformControls[nmbrPlatfInList - 1].FindTypeHeight() == 0 && platformControls[nmbrPlatfInList - 1].IsFatalPit == false)
        {
            SpawnStaticObst(platfParent, platfCntrl);
        }

        
        randInt = Random.Range(0, 101);
        if (randInt <= dynamicObstacleChance)
        {
            SpawnDynamicObst(platfParent, platfCntrl);
        }
    }

    void SpawnHangingObst(Transform platfParent, PlatformsControl platfCntrl, int typeObst)
    {
        playGroundControl.ObstacleCount++;
        platfCntrl.isHaveHangingObstacle = true;
        GameObject obstacle = poolHangingObstacle.GetPooledObject();
        obstacle.transform.parent = platfCntrl.GetUpPlatform().transform;
        obstacle.transform.localPosition = new Vector3(0, 0, -1);
        obstacle.transform.DOScale(1, 0);
        obstacle.GetComponent<HangingTypeChecker>().SetType(typeObst);
        obstacle.SetActive(true);
    }

    void SpawnDynamicObst(Transform platfParent, PlatformsControl platfCntrl)
    {
        playGroundControl.ObstacleCount++;
        GameObject obstacle = poolDynamicObstacle[Random.Range(0, 2)].GetPooledObject();
        DynamicObstacle dynamicObstacle = obstacle.GetComponent<DynamicObstacle>();
        dynamicObstacles.Add(dynamicObstacle);

        // Placed in world space 21 units ahead of the camera, at the height for the first active
        // person's line plus the obstacle's own offset. Parenting afterwards keeps that world
        // position.
        float yPos = CheckHeightLine(playGroundControl.ActivePersons[0].transform.position.y) + dynamicObstacle.yFactorOnLocation;
        float xPos = CameraControl.Instance.transform.position.x + 21;
        Vector3 _pos = new Vector3(xPos, yPos, obstacle.transform.position.z);
            obstacle.transform.position = _pos;
        obstacle.transform.parent = platfParent;
        obstacle.SetActive(true);
    }

    void SpawnStaticObst(Transform platfParent, PlatformsControl platfCntrl)
    {
        playGroundControl.ObstacleCount++;
        GameObject obstacle = poolStaticObstacle.GetPooledObject();
        obstacle.transform.parent = platfParent;
        float yPos = platfCntrl.SprRendCount("y");
        // Local x is 0.2 to 1.0 in steps of 0.1, because the int range 0..8 is scaled by 0.1. y is
        // 0.8 below the platform's SprRendCount("y").
        obstacle.transform.localPosition = new Vector3(0.2f + Random.Range(0, 9) * 0.1f, yPos - 0.8f, -1);
        obstacle.SetActive(true);
    }

    private float CheckHeightLine(float persPos_Y)
    {
        float monsterPosY = 0;
        // Returns the monster height for the first line above the given y, or 0 when y is above
        // every line. For example, lines [2, 6] with heights [1, 5] and y 3 give 5.
        for (int i = 0; i < linesPosition.Length; i++)
        {
            if (persPos_Y < linesPosition[i])
            {
                monsterPosY = monsterPosiotionOnLines[i];
                break;
            }
        }
        return monsterPosY;
    }
    #endregion
}
