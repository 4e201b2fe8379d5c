/*
 * Persistent singleton that holds level progress for each journal grade and saves it in
 * PlayerPrefs. Awake keeps one instance across scene loads and loads the saved counters, flags and
 * grade. SetLevel records the choice and resets per-run counters. It then zooms the level-select
 * camera and, when the zoom ends, loads either the runner tutorial or the game scene.
 * LevelComplete raises the completed count for the current grade and can mark the game finished,
 * while NewGame wipes all saves and reloads level select. Per-grade values live in four-slot
 * arrays indexed by the selected grade.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FenveFen;

public class LevelManager : MonoBehaviour {

    public enum Levels {
        /* 0 */ Level_1,
        /* 1 */ Level_2,
        /* 2 */ Level_3,
        /* 3 */ Level_4,
        /* 4 */ Level_5,
        /* 5 */ Level_6,
        /* 6 */ Level_7,
        /* 7 */ Level_8,
        /* 8 */ Level_9,
        /* 9 */ Level_10
    }
    public enum Monsters {
        /* 0 */ Cloud,
        /* 1 */ Slug,
        /* 2 */ Spider,
        /* 3 */ Plant,
        /* 4 */ Brain,
        /* 5 */ Yeti,
        /* 6 */ Ulitka,
        /* 7 */ AlienWorm,
        /* 8 */ Tarakan,
        /* 9 */ Raptor
    }
    public enum WorldType {
        /* 0 */ Jungle,
        /* 1 */ Winter,
        /* 2 */ Desert,
        /* 3 */ Volcano
    }

    /// <summary>
    /// Set by the first instance to wake; later copies destroy their own GameObject.
    /// </summary>
    public static LevelManager Instance = null;

    /// <summary>
    /// Number of configured levels; LevelComplete uses it to find the last level.
    /// </summary>
    public int LevelsCount {
        get {
            return levelParams.Count;
        }
    }
    public Levels SelectedLevel {
        get {
            return selectedLevel;
        }
    }
    public bool IsCompleteSelectedLevel {
        get {
            return isCompleteSelectedLevel;
        }
    }

    /// <summary>
    /// lastSelectedLevel and completeLevelsCount are loaded from grade-independent keys, while the
    /// grade-specific values live in the arrays below.
    /// </summary>
    private int lastSelectedLevel;
    private int completeLevelsCount;
    private int failQuantity;
    private int runnerFailQuantity;
    private int pickUpChestOnRunner;
    [SerializeField] private Scenes gameScene;
    [SerializeField] private Scenes runnerTutorialScene;
    [SerializeField] private float passageTime;
    [SerializeField] private float cameraMoveTime;
    [SerializeField] private float cameraOrtoTime;
    [SerializeField] private Levels selectedLevel;
    [SerializeField] private int maxFailQuantity;
    [SerializeField] private Level selectedLevelParams;
    [SerializeField] private List<Level> levelParams;
    [SerializeField] private Journal.JournalGrade selectJournalGrade;
    /// <summary>
    /// Four slots, one for each grade value 0 to 3 that LevelsParamsInit can select, indexed by the
    /// grade cast to int.
    /// </summary>
    [SerializeField] private int[] lastSelectedLevelOnGrade = new int[4];
    [SerializeField] private int[] completeLevelsCountOnGrade = new int[4];
    /// <summary>
    /// Static flags persist across scenes and instances. The game-complete and tutorial flags are
    /// also stored in PlayerPrefs as 1 for true.
    /// </summary>
    public static bool isGameComplete;
    private bool isOpenNewLevel;
    private bool isCompleteSelectedLevel;
    private static bool isRunnerTutorialComplete;
    private static bool isFinalBattleTutorialComplete;
    public static bool isShowRewardedForLevelComplete;

    public Scenes GameScene {
        get {
            return gameScene;
        }
        set {
            gameScene = value;
        }
    }
    public float PassageTime {
        get {
            return passageTime;
        }
        set {
            passageTime = value;
        }
    }
    public int FailQuantity {
        get {
            return failQuantity;
        }
        set {
            failQuantity = value;
        }
    }
    public bool IsOpenNewLevel {
        get {
            return isOpenNewLevel;
        }
        set {
            isOpenNewLevel = value;
        }
    }
    public int MaxFailQuantity {
        get {
            return maxFailQuantity;
        }
        set {
            maxFailQuantity = value;
        }
    }
    public int LastSelectedLevel {
        get {
            return lastSelectedLevel;
        }
        set {
            lastSelectedLevel = value;
        }
    }
    public int RunnerFailQuantity {
        get {
            return runnerFailQuantity;
        }
        set {
            runnerFailQuantity = value;
        }
    }
    public int PickUpChestOnRunner {
        get {
            return pickUpChestOnRunner;
        }
        set {
            pickUpChestOnRunner = value;
        }
    }
    public int CompleteLevelsCount {
        get {
            return completeLevelsCount;
        }
        set {
            completeLevelsCount = value;
        }
    }
    public Level SelectedLevelParams {
        get {
            return selectedLevelParams;
        }
        set {
            selectedLevelParams = value;
        }
    }
    public Journal.JournalGrade SelectJournalGrade {
        get {
            return selectJournalGrade;
        }
        set {
            selectJournalGrade = value;
        }
    }
    public static bool IsRunnerTutorialComplete {
        get {
            return isRunnerTutorialComplete;
        }
        set {
            isRunnerTutorialComplete = value;
        }
    }
    public static bool IsFinalBattleTutorialComplete {
        get {
            return isFinalBattleTutorialComplete;
        }
        set {
            isFinalBattleTutorialComplete = value;
        }
    }
    /// <summary>
    /// Reads or writes the array slot at the selected grade's int value. These setters change
    /// memory only and save nothing.
    /// </summary>
    public int LastSelectedLevelOnGrade {
        get {
            return lastSelectedLevelOnGrade[(int)selectJournalGrade];
        }
        set {
            lastSelectedLevelOnGrade[(int)selectJournalGrade] = value;
        }
    }
    public int CompleteLevelsCountOnGrade {
        get {
            return completeLevelsCountOnGrade[(int)selectJournalGrade];
        }
        set {
            completeLevelsCountOnGrade[(int)selectJournalGrade] = value;
        }
    }

    /// <summary>
    /// Completed count for any grade, not just the selected one.
    /// </summary>
    public int CompleteLevelsOnGrade(Journal.JournalGrade grade) {
        return completeLevelsCountOnGrade[(int)grade];
    }

    /// <summary>
    /// Order matters: the singleton check comes first, then the static flags are read from
    /// PlayerPrefs, and LevelsParamsInit finally loads the grade and its per-grade arrays.
    /// </summary>
    void Awake() {
        CheckDontDestroyOnLoad();
        completeLevelsCount = PlayerPrefs.GetInt("completeLevelsCount", 0);
        CheckGameComplete();
        TotorialsCompleteCheck();
        lastSelectedLevel = PlayerPrefs.GetInt("lastSelectedLevel", 0);
        LevelsParamsInit();
    }

    private void LevelsParamsInit() {
        // A saved value outside 0 to 3 matches no case, so selectJournalGrade keeps its inspector
        // or previous value.
        int grade = PlayerPrefs.GetInt("LastSelectedGrade", 0);
        switch(grade) {
            case 0: selectJournalGrade = Journal.JournalGrade.grade_1; break;
            case 1: selectJournalGrade = Journal.JournalGrade.grade_2; break;
            case 2: selectJournalGrade = Journal.JournalGrade.grade_3; break;
            case 3: selectJournalGrade = Journal.JournalGrade.grade_4; break;
        }
        for(int i = 0; i < lastSelectedLevelOnGrade.Length; i++) {
            // Keys are built per index. For example, slot 2 reads Grade_2_lastSelectedLevel and
            // Grade_2_completeLevelsCount, each defaulting to 0.
            lastSelectedLevelOnGrade[i] = PlayerPrefs.GetInt("Grade_" + i + "_lastSelectedLevel", 0);
            completeLevelsCountOnGrade[i] = PlayerPrefs.GetInt("Grade_" + i + "_completeLevelsCount", 0);
        }
    }
    public static void SetJournalGrade(Journal.JournalGrade grade) {
        // Requires Instance to exist. The choice is saved at once, so Awake restores it on the
        // next launch.
        Instance.selectJournalGrade = grade;
        PlayerPrefs.SetInt("LastSelectedGrade", (int)grade);
    }

    void CheckDontDestroyOnLoad() {
        // A second LevelManager that arrives with a new scene destroys itself, so the first one
        // and its loaded state survive.
        if(Instance != null) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
    }
    void CheckGameComplete() {
        // This only ever sets the flag; a stored 0 leaves it unchanged, which is why NewGame
        // clears it explicitly.
        if(PlayerPrefs.GetInt("isGameComplete", 0) == 1) {
            isGameComplete = true;
        }
    }
    void TotorialsCompleteCheck() {
        if(PlayerPrefs.GetInt("isRunnerTutorialComplete", 0) == 1) {
            isRunnerTutorialComplete = true;
        }
        if(PlayerPrefs.GetInt("isFinalBattleTutorialComplete", 0) == 1) {
            isFinalBattleTutorialComplete = true;
        }
    }
    /// <summary>
    /// Saves first, then updates the static flag, and can be called without an instance.
    /// </summary>
    public static void RunnerTutorialComplete() {
        PlayerPrefs.SetInt("isRunnerTutorialComplete", 1);
        isRunnerTutorialComplete = true;
    }
    public static void FinalBattleTutorialComplete() {
        PlayerPrefs.SetInt("isFinalBattleTutorialComplete", 1);
        isFinalBattleTutorialComplete = true;
    }

    public void SetLevel(Levels _selectedlevel) {
        
        // Clears the previous run's result flags before the new level starts.
        isCompleteSelectedLevel = false;
        isShowRewardedForLevelComplete = false;
        isOpenNewLevel = false;
        lastSelectedLevel = (int)_selectedlevel;
        PlayerPrefs.SetInt("lastSelectedLevel", lastSelectedLevel);
        // The choice is saved twice: under the global key read in Awake and under the current
        // grade's key.
        PlayerPrefs.SetInt("Grade_" + (int)selectJournalGrade + "_lastSelectedLevel", (int)_selectedlevel);
        lastSelectedLevelOnGrade[(int)selectJournalGrade] = (int)_selectedlevel;
        selectedLevel = _selectedlevel;
        // The enum value indexes levelParams, so levelParams needs an entry for every selectable
        // level; for example, Level_4 reads levelParams[3].
        selectedLevelParams = levelParams[lastSelectedLevel];
        // Per-run counters restart at zero on every selection, including a replay.
        passageTime = 0;
        failQuantity = 0;
        runnerFailQuantity = 0;
        pickUpChestOnRunner = 0;
        // LevelActive starts the camera zoom, and the scene switch happens later, from the zoom's
        // OnComplete.
        LevelActive();
        AdventureJournal.Instance.CheckDisableSwipeTutorial();
        CheckFingerTutorial();
        GameAnalyticsMessageCreator.SelectLevel(AdventureJournal.Instance.TimeOnJournal);
    }
    public void SetLastSelectedLevel(int level) {
        PlayerPrefs.SetInt("Grade_" + (int)selectJournalGrade + "_lastSelectedLevel", level);
        lastSelectedLevelOnGrade[(int)selectJournalGrade] = level;
    }
    void CheckFingerTutorial() {
        if(FingerOnJournal.isActive) {
            FingerOnJournal.Instance.FingerHide();
        }
    }
    void LevelActive() {
        // Turns off the journal buttons and hides the small banner. It then moves the camera to
        // (3.3, 1.2) and zooms to 1.8 of the aspect-scaled size, all with OutSine easing.
        AdventureJournal.Instance.ButtonsOff();
        LevelSelectCamera camera = LevelSelectCamera.Instance;
        ManagerGoogle.Instance.HideSmallBanner(true);
        camera.MoveCameraOnX(3.3f, cameraMoveTime).SetEase(Ease.OutSine);
        camera.MoveCameraOnY(1.2f, cameraMoveTime).SetEase(Ease.OutSine);
        // Only the scale tween carries the callback, so the scene loads when the zoom ends,
        // whatever the move durations are.
        camera.ScaleCamera(1.8f, cameraOrtoTime).SetEase(Ease.OutSine).OnComplete(() => {
            CheckTutorial();
        });
    }
    void CheckTutorial() {
        // Until the runner tutorial is flagged complete, every level selection goes to the
        // tutorial scene instead of gameScene.
        if(isRunnerTutorialComplete) {
            SceneLoader.Instance.SwitchToScene(gameScene, SceneLoader.TransitionMethod.Default, -1f, UnityEngine.SceneManagement.LoadSceneMode.Single);
        } else {
            SceneLoader.Instance.SwitchToScene(runnerTutorialScene, SceneLoader.TransitionMethod.Default, -1f, UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
        
    }
    public void LevelComplete() {
        // The completion flag is set even for replays that unlock nothing.
        isCompleteSelectedLevel = true;
        // With 10 levels the count reaches 9 here by opening levels; once it is 9, finishing the
        // last level makes it 10 and marks the whole game complete instead.
        if(completeLevelsCountOnGrade[(int)selectJournalGrade]<levelParams.Count-1) {
            // Only finishing the furthest unlocked level (an index at or above the count) opens
            // the next one. With a count of 3, finishing Level_4 (index 3) raises it to 4 and sets
            // isOpenNewLevel, while replaying Level_2 changes nothing.
            if((int)selectedLevel >= completeLevelsCountOnGrade[(int)selectJournalGrade]) {
                completeLevelsCountOnGrade[(int)selectJournalGrade]++;
                isOpenNewLevel = true;
                PlayerPrefs.SetInt("Grade_" + (int)selectJournalGrade + "_completeLevelsCount", completeLevelsCountOnGrade[(int)selectJournalGrade]);
            }
        }else if((int)selectedLevel >= completeLevelsCountOnGrade[(int)selectJournalGrade]){
            // At the top of the count, finishing the final level saves the count and the
            // game-complete flag but does not set isOpenNewLevel.
            completeLevelsCountOnGrade[(int)selectJournalGrade]++;
            PlayerPrefs.SetInt("Grade_" + (int)selectJournalGrade + "_completeLevelsCount", completeLevelsCountOnGrade[(int)selectJournalGrade]);
            isGameComplete = true;
            PlayerPrefs.SetInt("isGameComplete", 1);
        }
    }

    public void SetBestTimeOnLevel(float newBestTime) {
        // The key uses the enum names, for example bestTime_Level_3_Grade_grade_2. The value is
        // written as given, without comparing it to an earlier time.
        PlayerPrefs.SetFloat("bestTime_" + selectedLevel.ToString() + "_Grade_" + selectJournalGrade.ToString(), newBestTime);
    }
    /// <summary>
    /// Wipes every saved key, including tutorial flags, grades, coins and skins, gives the first
    /// start's coins again and reads the wiped progress and skins back into memory.
    /// </summary>
    public void NewGame() {
        PlayerPrefs.DeleteAll();
        MoneyInitializer.MoneyInit();
        SkinsManager.Instance.ClearSkins();
        SkinsManager.Instance.SkinsInitialize();
        AdventureJournal.Instance.CloseLevels();
        completeLevelsCount = 0;
        lastSelectedLevel = 0;
        // With the keys deleted, LevelsParamsInit reads zeros: grade 0 and zero counts in every
        // per-grade slot.
        LevelsParamsInit();
        // Static flags survive scene loads, so they are cleared here rather than left for Awake.
        isGameComplete = isRunnerTutorialComplete = isFinalBattleTutorialComplete = false;
        isCompleteSelectedLevel = isOpenNewLevel = isShowRewardedForLevelComplete = false;
        AdventureJournal.Instance.CheckOpenLevels();
        SceneLoader.Instance.SwitchToScene(Scenes.LevelSelectScene, SceneLoader.TransitionMethod.Default, -1f, UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

}
