/*
 * Drives the level-selection journal. It shows one page per level, turns pages on horizontal
 * swipes, plays narration and a swipe hint, and runs the unlock animation for a newly opened
 * level. CaptainBridgeManager calls SetJournalGreid to set the sprite and starting page, then
 * JournalEnable as a fade callback; JournalEnable opens completed levels and takes either the
 * first-visit path or the normal path, which can auto-advance after a win. A swipe flows from
 * On_TouchStart through SwipeCheck to SwipeLeft or SwipeRight and into NextPage, which hides the
 * settled page and restarts a 1.5 second wait before PageActive shows the target page. Two static
 * fields keep a started unlock alive across instances so FastPageOpen can finish it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using OBTAVEL;
using OBTAVEL.Audio;

public class AdventureJournal : MonoBehaviour 
{
    /// <summary>
    /// Points to the most recently awakened instance.
    /// </summary>
    public static AdventureJournal Instance = null;

	#region FIELD

    /// <summary>
    /// Minimum world-space x distance a held touch must travel from its start to count as a swipe.
    /// It is compared as an absolute value, so one threshold serves both directions.
    /// </summary>
    [SerializeField]
    private float swipeLenght;

    [SerializeField]
    private PageController pageController;

    [SerializeField]
    private PageLevel[] pages;

    [SerializeField]
    private GameObject[] buttons;	// Кнопки для отключения перезагрузки уровня

    /// <summary>
    /// Index 0 is shown when a previous page exists and index 1 when a next page exists. PageHide
    /// and ResetJournal hide both.
    /// </summary>
    [SerializeField]
    private GameObject[] levelArrows;

    /// <summary>
    /// Indexed by the integer value of JournalGrade, so it needs one sprite per grade in enum
    /// order.
    /// </summary>
    [SerializeField]
    private Sprite[] journalSprites;

    [SerializeField]
    private SpriteRenderer journalSprite;

    [SerializeField]
    private GameObject arrowsObj;

    /// <summary>
    /// Duration of page show and hide tweens and of arrow scale tweens. CheckNextLevel also uses it
    /// as the delay before auto-advancing.
    /// </summary>
    [SerializeField]
    private float pageShowTime;

    /// <summary>
    /// Extra delay after the first-visit narration before the first page appears.
    /// </summary>
    [SerializeField]
    private float pageFlipTime;

    [SerializeField]
    private FingerOnJournal fingerOnJournal;

    /// <summary>
    /// Plays the swipe hint clip and is stopped when the hint ends.
    /// </summary>
    [SerializeField]
    private AudioSource audioScrs;

    /// <summary>
    /// Narration source; StopSaing stops whatever it is playing.
    /// </summary>
    [SerializeField]
    private AudioSource sayngSrc;

    [SerializeField]
    private Button[] mainButtons;

    private LevelManager levelManager;

    private GameObject pickedObject;

    /// <summary>
    /// World x of the touch that started the gesture, used as the reference in SwipeCheck.
    /// </summary>
    private float X_touchStartPosition;
    
    private float X_touchUpPosition;

    /// <summary>
    /// True from a touch start on this object until any touch up, so a second touch cannot move the
    /// start point.
    /// </summary>
    private bool isPicked;

    /// <summary>
    /// Set once the current touch has produced a swipe, so one drag turns at most one page.
    /// </summary>
    private bool isSwipe;

    /// <summary>
    /// Only ever set to true, so the choose-level narration plays at most once per instance.
    /// </summary>
    private bool isChoiseSound;

    /// <summary> Проигрывается ли сейчас финальный звук
    /// </summary>
    private bool isFinalSoundPlaing;

    /// <summary> Проигрывался ли ранее финальный звук
    /// </summary>
    private bool isFinalSoundComplete;

    /// <summary>
    /// "none" allows either direction and "Left" or "Right" allows only that one. The empty string
    /// set during an unlock matches neither, so it blocks both.
    /// </summary>
    private string swipeType = "none";

    private bool isSwipeLeft;

    private bool isSwipeRight;

    /// <summary>
    /// Set only on the first-ever visit; it removes the extra 3 seconds before the swipe hint.
    /// </summary>
    private bool isFirstOpenJournal;

    /// <summary>
    /// Cleared on the first page turn; the delayed hint checks it before appearing.
    /// </summary>
    private bool isFirstSwipe = true;

    private bool isSwipeTutorial;

    /// <summary> Переключение из каюты - отгадывание 
    /// </summary>
    private bool isSwitchFromCaptainBridge;

    /// <summary>
    /// Captured by PageHide so its completion callback deactivates the page that was hidden, even
    /// after currentPageNmbr has moved on.
    /// </summary>
    private int nmbrHidePage;

    private int nextPageNmbr;

    /// <summary>
    /// Page the journal last settled on. NextPage hides a page only while current equals this, so
    /// in a quick run of swipes only the first one hides anything.
    /// </summary>
    private int openPageNmbr;

    private int currentPageNmbr;

    /// <summary>
    /// Incremented by each TouchSubscribe call. A C# event can hold the same handler more than
    /// once, so OnDisable removes the handlers this many times.
    /// </summary>
    private int touchSubscribeCount;

    /// <summary>
    /// Pending delay before the target page appears. Further swipes restart it.
    /// </summary>
    private Tween waitTween;

    /// <summary>
    /// The arrow scale tween currently running, killed before a new one starts.
    /// </summary>
    private Tween arrowsScale;

    private float timeOnStartJournal;

    /// <summary>
    /// Counts every detected swipe, including ones ignored at the first or last page or blocked by
    /// swipeType.
    /// </summary>
    private int flipPageCount;

    /// <summary>
    /// Static so a started unlock survives this instance; UnlockLevel and ButtonsOff clear it.
    /// </summary>
    private static bool isOpeningNewLevel;

    /// <summary>
    /// Grade, as an int, whose unlock is in progress. FastPageOpen resumes it only for the same
    /// grade.
    /// </summary>
    private static int gradeForOpeningNewLevel;

    #endregion FIELD

    #region PROPERTIES

    /// <summary>
    /// Seconds since the last JournalEnable call, or since game start if it has never run.
    /// </summary>
    public float TimeOnJournal { get { return Time.time - timeOnStartJournal;} }

    public int FlipPageCount => flipPageCount;

    /// <summary>
    /// CaptainBridgeManager sets this when a journal is chosen on the bridge. While it is true,
    /// CheckNextLevel neither auto-advances nor plays the coin effect.
    /// </summary>
    public bool IsSwitchFromCaptainBridge { get => isSwitchFromCaptainBridge; set => isSwitchFromCaptainBridge = value; }

    #endregion PROPERTIES

    #region INITIALIZE

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The flag is read from PlayerPrefs so the final narration plays only once across
        // sessions.
        if (PlayerPrefs.GetInt("isFinalSoundComplete", 0) == 1)
        {
            isFinalSoundComplete = true;
        }

        // Cached here, so CheckOpenLevels, CloseLevels and the page logic need Start to have run
        // first.
        levelManager = LevelManager.Instance;
    }

    private void OnEnable()
    {
        // Each re-enable unlocks both swipe directions.
        swipeType = "none";
    }

    private void TouchSubscribe()
    {
        touchSubscribeCount++;
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }

    /// <summary>
    /// Also kills the pending page wait, so a disabled journal does not later show a page.
    /// </summary>
    private void OnDisable()
    {
        HideBanner();
        TweenController.TweenKill(waitTween);
        for (int i = 0; i < touchSubscribeCount; i++)
        {
            EasyTouch.On_TouchStart -= On_TouchStart;
            EasyTouch.On_TouchDown -= On_TouchDown;
            EasyTouch.On_TouchUp -= On_TouchUp;
        }
    }

    #endregion INITIALIZE

    #region SWIPE

    private void On_TouchStart(Gesture gesture)
    {
        // Only a touch that picks this object starts a gesture, and only when no gesture is
        // already running.
        if (gesture.pickedObject == gameObject && !isPicked)
        {
            X_touchStartPosition = gesture.GetTouchToWorldPoint(0).x;
            isPicked = true;
            isSwipe = false;
            pickedObject = gameObject;
        }
    }

    private void On_TouchDown(Gesture gesture)
    {
        // While the touch is held and no swipe has fired, each touch-down update rechecks the
        // distance.
        if (!isSwipe && gesture.pickedObject == pickedObject)
        {
            float X_TouchPosition = gesture.GetTouchToWorldPoint(0).x;
            SwipeCheck(X_TouchPosition);
        }
    }

    private void On_TouchUp(Gesture gesture)
    {
        // Any touch up ends the gesture, whatever object it hit.
        isPicked = false;
        pickedObject = null;
    }

    private void SwipeCheck(float X_TouchPosition)
    {
        // For example, with start 2.0, current 0.5 and swipeLenght 1, the distance is 1.5, which
        // is at least 1, so a swipe fires. The finger moved toward smaller x, so SwipeLeft runs.
        float swipeDistance = X_touchStartPosition - X_TouchPosition;
        if (Math.Abs(swipeDistance) >= swipeLenght)
        {
            isSwipe = true;
            SwipeDirectionCheck(X_TouchPosition);
        }
    }

    private void SwipeDirectionCheck(float X_TouchPosition)
    {
        // Counted before the bounds and direction checks in SwipeLeft and SwipeRight.
        flipPageCount++;
        if (isSwipeTutorial)
        {
            SwipeTutorialStop();
        }

        if (X_TouchPosition < X_touchStartPosition)
        {
            SwipeLeft();
        }
        else
        {
            SwipeRight();
        }
    }

    /// <summary> Следующая страница
    /// </summary>
    public void SwipeLeft()
    {
        // Public as well, so other code can turn the page. The last valid index is pages.Length -
        // 1.
        if (currentPageNmbr < pages.Length - 1)
        {
            if (swipeType == "Left" || swipeType == "none")
            {
                NextPage("Left", 1);
                pageController.NextPage();
            }
        }
    }

    /// <summary> Предыдущая страница
    /// </summary>
    public void SwipeRight()
    {
        if (currentPageNmbr > 0)
        {
            if (swipeType == "Right" || swipeType == "none")
            {
                NextPage("Right", -1);
                pageController.BackPage();
            }
        }
    }

    #endregion SWIPE

    private void SetSmallBannerPosition()
    {
        // Shows the small banner ad at bottom left in the standard 320x50 size.
        ManagerGoogle.Instance.RefreshSmallBanner
        (FenveFen.AdsInterop.AdPosition.Bottom_Left, FenveFen.AdsInterop.AdSize.Standard_banner_320x50);
    }

    private void HideBanner()
    {
        ManagerGoogle.Instance.HideSmallBanner(true);
    }

    public void JournalEnable()
    {
        // Order: show the banner, open completed levels, choose the first-visit or default path,
        // then start the TimeOnJournal clock.
        SetSmallBannerPosition();
        CheckOpenLevels();
        CheckFirstOpenJournal();
        timeOnStartJournal = Time.time;
    }

    /// <summary> Устанавливаем анимацию журнала в зависимости от класса проверяем открыты ли уровни данного класса
    /// </summary>
    public void SetJournalGreid(Journal.JournalGrade journalGrade)
    {
        journalSprite.sprite = journalSprites[(int) journalGrade];
        // Starts on the last selected level of this grade; PagesIdleFlip calls LeftIdlePage once
        // for each page before it.
        openPageNmbr = LevelManager.Instance.LastSelectedLevelOnGrade;
        currentPageNmbr = openPageNmbr;
        PagesIdleFlip();
        pageController.SetJournalGrade(journalGrade);
    }

    /// <summary> Сбрасываем в начало журнала
    /// </summary>
    public void ResetJournal()
    {
        if (isSwipeTutorial)
        {
            SwipeTutorialStop();
        }

        // Zero duration and zero delay hide the current page at once.
        pages[currentPageNmbr].HidePage(0, 0);
        CloseLevels();
        DissactiveAll();
        pageController.ResetPages();
        levelArrows[0].SetActive(false);
        levelArrows[1].SetActive(false);
        // A zero duration shrinks the arrow holder to 0.1 immediately.
        ArrowScale(0, 0.1f, Ease.InBack);
    }

    private void CheckFirstOpenJournal()
    {
        // The key defaults to 0, meaning never opened. FirstOpenJournal stores 1 at once, so every
        // later call takes the default path.
        if (PlayerPrefs.GetInt("firstOpen", 0) == 0)
        {
            FirstOpenJournal();
        }
        else
        {
            DefaultOpenJournal();
        }
    }

    /// <summary> Первый заход в игру и в журнал 
    /// </summary>
    private void FirstOpenJournal()
    {
        isFirstOpenJournal = true;
        PlayerPrefs.SetInt("firstOpen", 1);
        var clipLength =
        LanguageAudio.GetSoundByName("n-6", true).length;
        AudioController.PlayStream(sayngSrc,LanguageAudio.GetSoundByName("n-6", true));
        // The page appears after the clip length plus pageFlipTime; for example, a 4 s clip and
        // pageFlipTime 1 give 5 s.
        DOVirtual.DelayedCall(clipLength, OpenFirstLevel);
    }

    /// <summary>
    /// Opens pages 0 to CompleteLevelsCountOnGrade inclusive, or every page once the count is full.
    /// While a new level is being unlocked, the last of them stays closed so the unlock animation
    /// can open it.
    /// </summary>
    public void CheckOpenLevels()
    {
        // Example: with CompleteLevelsCountOnGrade 3, pages 0 to 3 open. With IsOpenNewLevel set,
        // only 0 to 2 open and page 3 is left for UnlockLevel.
        for (int i = 0; i <= levelManager.CompleteLevelsCountOnGrade && i < pages.Length; i++)
        {          
            if (!levelManager.IsOpenNewLevel)
            {
                pages[i].OpenLevel();
                
            }
            else if (i != levelManager.CompleteLevelsCountOnGrade)
            {
                pages[i].OpenLevel();
            }
        }
    }

    public void CloseLevels()
    {
        // Uses the same range as CheckOpenLevels, including the page held back for an unlock.
        for (int i = 0; i <= levelManager.CompleteLevelsCountOnGrade && i < pages.Length; i++)
        {
            pages[i].CloseLevel();
        }
    }

    /// <summary> Отключаем кнопки перезагрузки уровня и остаются только кнопки в журнале
    /// </summary>
    public void ButtonsOff()
    {     
        // Clearing the static flag here stops FastPageOpen from resuming an unlock.
        isOpeningNewLevel = false;

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(false);
        }
        
        foreach (var button in mainButtons)
        {
            button.interactable = false;
            // Shrinks each main button to zero over 0.5 s after disabling it.
            button.transform.DOScale(0, 0.5f);
        }
    }

    /// <summary> Отключаем подсказки со смахиванием при первом смахивании
    /// </summary>
    public void CheckDisableSwipeTutorial()
    {
        // One-way: once cleared, later calls change nothing.
        if (isFirstSwipe)
        {
            isFirstSwipe = !isFirstSwipe;
        }
    }

    /// <summary>
    /// Example: settled on page 2, two quick left swipes. The first hides page 2 and moves to 3;
    /// the second skips hiding because 3 is not 2, and moves to 4. The restarted wait then shows
    /// page 4 and makes it the settled page.
    /// </summary>
    private void NextPage(string _pageType, int pageAdd)
    {
        CheckDisableSwipeTutorial();
        AudioController.PlaySound("kniga");
        swipeType = _pageType;
        if (currentPageNmbr == openPageNmbr)
        {
            PageHide();
        }
        currentPageNmbr = currentPageNmbr + pageAdd;
        waitNextPage();
    }

    private void PageActive()
    {
        pages[currentPageNmbr].gameObject.SetActive(true);

        // The page whose index equals the completed count is the one held back by CheckOpenLevels,
        // so it gets the unlock animation.
        if (levelManager.IsOpenNewLevel && currentPageNmbr == levelManager.CompleteLevelsCountOnGrade)
        {
            UnlockLevelStart();
        }
        else
        {
            DefaultPageActive();
        }
    }

    /// <summary> Дефолтная активация страницы
    /// </summary>
    private void DefaultPageActive()
    {
        // Once the game is complete, the final narration gets the first chance to play.
        if (LevelManager.isGameComplete)
        {
            WinGameSoundCheck();
        }
        else
        {
            ChoiseLevelSound();
        }

        pages[currentPageNmbr].ShowPage(pageShowTime);
        ActiveArrowsCheck();
    }

    /// <summary> Страница без анимации при заходе в журнал
    /// </summary>
    private void FastPageOpen()
    {
        print("FastPageOpen");
        pages[currentPageNmbr].gameObject.SetActive(true);
        pages[currentPageNmbr].FastShowPage();
        ActiveArrowsCheck();
        // If an unlock for this grade was interrupted, UnlockLevel runs at once without the show
        // animation.
        if (isOpeningNewLevel && gradeForOpeningNewLevel == (int)LevelManager.Instance.SelectJournalGrade)
        {
            UnlockLevel();
        }
        else
        {
            ActiveArrowsCheck();
        }
    }

    /// <summary> Активация последнего открытого уровня - заход в каюте
    /// </summary>
    private void UnlockLevelStart()
    {
        // ShowPage returns the show tween so the unlock can chain on its completion.
        var scheme = pages[currentPageNmbr].ShowPage(pageShowTime);
        // Blocks swipes in both directions until UnlockLevel's delayed callback restores "none".
        swipeType = string.Empty;
        levelManager.SetLastSelectedLevel(currentPageNmbr);
        scheme.OnComplete(UnlockLevel);
        gradeForOpeningNewLevel = (int)LevelManager.Instance.SelectJournalGrade;
        isOpeningNewLevel = true;
    }

    /// <summary> Полная анимация расширения схемы с открытием кнопки уровня
    /// </summary>
    private void UnlockLevel()
    {
        // Cleared first so any later PageActive takes the default path.
        levelManager.IsOpenNewLevel = false;
        pages[currentPageNmbr].FirstOpenLevel();
        AudioController.PlaySound("Zamok");
        // After 1.5 s it plays an unlock narration, reopens swiping, shows the arrows and ends the
        // static unlock state.
        DOVirtual.DelayedCall(1.5f, ()=>
        {
            UnlockLevelSound();
            swipeType = "none";
            ActiveArrowsCheck();
            isOpeningNewLevel = false;
        });
    }

    private void ChoiseLevelSound()
    {
        // Skipped while the final narration plays. Example: a 5 s clip schedules the hint at 8 s,
        // or at 5 s on the first-ever visit.
        if (!isChoiseSound && !isFinalSoundPlaing)
        {
            isChoiseSound = true;
            AudioController.PlayStream(sayngSrc, LanguageAudio.GetSoundByName("n-7", true));
            var clipLength =
                LanguageAudio.GetSoundByName("n-7", true).length;

            if (!isFirstOpenJournal)
            {
                clipLength += 3;
            }

            SwipeTutorialCheck(clipLength);
        }
    }

    private void SwipeTutorialCheck(float delay)
    {
        // isFirstSwipe is checked when the delay ends, so a swipe made during the wait cancels the
        // hint.
        DOVirtual.DelayedCall(delay, () =>
        {
            if (isFirstSwipe)
            {
                SwipeTutorial();
            }
        });
    }

    private void SwipeTutorial()
    {
        fingerOnJournal.FingerShow();
        isSwipeTutorial = true;
        AudioController.PlayStream(audioScrs, LanguageAudio.GetSoundByName("n-8", true));
    }

    private void SwipeTutorialStop()
    {
        fingerOnJournal.FingerHide();
        isSwipeTutorial = false;
        audioScrs.Stop();
    }

    private void UnlockLevelSound()
    {
        string soundName = "n-" + UnityEngine.Random.Range(31,34); // От 31 до 33
        AudioController.PlayStream(sayngSrc, LanguageAudio.GetSoundByName(soundName,true));
    }

    private Tween ArrowScale(float time, float scale, Ease easing)
    {
        TweenController.TweenKill(arrowsScale);
        // The previous tween is killed first so two scale tweens never run on the holder at once.
        arrowsScale = arrowsObj.transform.DOScale(scale, time).SetEase(easing);
        return arrowsScale;
    }

    /// <summary> Дефотная настройка стрелок
    /// </summary>
    private void ArrowScale()
    {
        // Sets full scale at once, with no tween.
        arrowsObj.transform.localScale = new Vector3(1, 1, 1);
    }

	private void WinGameSoundCheck()
    {
        // The first call after the game is complete plays the final narration. Later calls fall
        // back to the choose-level narration.
        if (!isFinalSoundComplete )    
        {
            FinalGameSound();
        }
        else
        {
            ChoiseLevelSound();
        }
    }

    /// <summary> Финальные убег с монетами
    /// </summary>
    private void FinalGameSound()
    {
        print("FinalSound");
        isFinalSoundComplete = true;
        // Persisted before playing, so an interrupted playback is not repeated in a later session.
        PlayerPrefs.SetInt("isFinalSoundComplete",1);
        isFinalSoundPlaing = true;
        FinalGameSoundPlay();
    }

    /// <summary> Луси убежала с монетами
    /// </summary>
    private void FinalGameSoundPlay()
    {
        AudioController.PlayStream(sayngSrc, LanguageAudio.GetSoundByName("n-34", true));
        var clipLength = LanguageAudio.GetSoundByName("n-34", true).length;
        // Plays clip n-35 after clip n-34 ends, then clears the playing flag after n-35 ends,
        // which lets ChoiseLevelSound run again.
        DOVirtual.DelayedCall(clipLength, ()=>
            {
                AudioController.PlayStream(sayngSrc, LanguageAudio.GetSoundByName("n-35", true));
                clipLength = LanguageAudio.GetSoundByName("n-35", true).length;
                DOVirtual.DelayedCall(clipLength, ()=> { isFinalSoundPlaing = false; });
            }
        );
    }

    private void ActiveArrowsCheck()
    {
        // A not-yet-completed selected level grows the arrows from their current scale to 1 with
        // overshoot; otherwise they snap to 1.
        if (!levelManager.IsCompleteSelectedLevel)
        {
            ArrowScale(pageShowTime, 1, Ease.OutBack);
        }
        else
        {
            ArrowScale();
        }

        // Uses LevelsCount from LevelManager rather than pages.Length. Arrows are only switched on
        // here.
        if (currentPageNmbr < levelManager.LevelsCount - 1)
        {
            levelArrows[1].SetActive(true);
        }
        if (currentPageNmbr > 0)
        {
            levelArrows[0].SetActive(true);
        }
    }

    private void PageHide()
    {
        nmbrHidePage = currentPageNmbr;
        ArrowScale(pageShowTime, 0.1f, Ease.InBack);
        // Once the hide tween completes, the page and both arrows are deactivated.
        pages[nmbrHidePage].HidePage(pageShowTime, pageShowTime * 0.5f).OnComplete(() =>
        {
            pages[nmbrHidePage].gameObject.SetActive(false);
            levelArrows[0].SetActive(false);
            levelArrows[1].SetActive(false);
        });
    }

    private void waitNextPage()
    {
        // A running wait restarts from zero, so the page appears 1.5 s after the last swipe.
        if (waitTween != null && waitTween.IsActive() && waitTween.IsPlaying())
        {
            waitTween.Restart();
        }
        else
        {
            waitTween = DOVirtual.DelayedCall(1.5f, () =>
            {
                // Unlocks both directions before PageActive, because UnlockLevelStart may then set
                // the empty-string lock.
                swipeType = "none";
                PageActive();
                openPageNmbr = currentPageNmbr;
            });
        }
    }

    public void DissactiveAll()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].gameObject.SetActive(false);
        }
    }

    /// <summary> Фон журнал + уровни которые пройдены
    /// </summary>
    private void DefaultOpenJournal()
    {
        DissactiveAll();
        LevelsActivate();
    }

    /// <summary> Анимация перелистывания страниц при первом заходе в журнал
    /// </summary>
    private void OpenFirstLevel()
    {
        DOVirtual.DelayedCall(pageFlipTime, () =>
        {
            JournalActive();
        });
    }

    /// <summary> Активация схем на открытых страницах журнала
    /// </summary>
    private void LevelsActivate()
    {
        DefaultJournalActiveCheck();
    }

    /// <summary> Смачивание страниц журнала до открытой страницы
    /// </summary>
    private void PagesIdleFlip()
    {
        for (int i = 0; i < openPageNmbr; i++)
        {
            LeftIdlePage();
        }
    }

    /// <summary> Активация последнего открытого уровня, проверка на возможность непрятной удлвления старых уровней
    /// </summary>
    private void DefaultJournalActiveCheck()
    {
        // A completed selected level takes the move-on path; otherwise the current page opens
        // normally.
        if (levelManager.IsCompleteSelectedLevel)
        {
            CheckNextLevel();
        }
        else
        {
            DefaultJournalActive();
        }
    }

    /// <summary> Проверка не является ли уровень последним - иначе свайп вправо    
    /// </summary>
    private void CheckNextLevel()
    {
        // Only when a later level exists: the current page appears instantly. Unless coming from
        // the bridge or the rewarded-complete flag is set, its level button hides and the journal
        // advances after pageShowTime.
        if (levelManager.LastSelectedLevel < levelManager.LevelsCount - 1)
        {
            FastPageOpen();            
            if (!isSwitchFromCaptainBridge && !LevelManager.isShowRewardedForLevelComplete)
            {       
                pages[currentPageNmbr].HideLevelButton();
                DOVirtual.DelayedCall(pageShowTime, ActiveNextLevel);
            }
            else
            {
                TouchSubscribe();
            }
        }
        else
        {
            DefaultJournalActive();
        }
        // The coin effect uses the same condition whichever branch ran.
        if (!isSwitchFromCaptainBridge && !LevelManager.isShowRewardedForLevelComplete)
        {
            FlyMonetsEffect.Instance.StartEffect();
        }
    }

    /// <summary> Если все уровни на гате на галочке даем играть
    /// </summary>
    private void DefaultJournalActive()
    {
        swipeType = "none";
        PageActive();
        TouchSubscribe();
    }

    /// <summary> Переход на следующую страницу при смене выигранного уровня
    /// </summary>
    private void ActiveNextLevel()
    {
        // Acts like a left swipe but skips the bounds and direction checks and is not counted in
        // flipPageCount.
        NextPage("Left", 1);
        TouchSubscribe();
        pageController.NextPage();
    }

 

    /// <summary> Активация журнала и разершения играть, функция для открытия уровня
    /// </summary>
    private void JournalActive()
    {
        swipeType = "none";
        PageActive();
        TouchSubscribe();
    }

    /// <summary> Смачивание страницы функцией
    /// </summary>
    private void LeftIdlePage()
    {
        pageController.LeftStationAnimation();
    }

    /// <summary> Переворачивание страницы 
    /// </summary>
    private void FlipPage(float time)
    {
        DOVirtual.DelayedCall(time, () =>
        {
            AudioController.PlaySound("kniga");
            pageController.NextPage();
        });
    }


    public void StopSaing()
    {
        // CaptainBridgeManager calls this when leaving the journal.
        sayngSrc.Stop();
    }
}
