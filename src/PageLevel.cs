/*
 * Controls one level page of the journal: the monster, the info canvas, an optional arrows object,
 * the level button with its lock, and the best time. The Show and Hide methods scale these with
 * DOTween and return a tween that the caller can wait on, and each new scale kills the previous
 * tween on the same target. The open and close methods toggle the button and the lock and load the
 * best time from PlayerPrefs. That best time then feeds the stars when the page finishes showing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class PageLevel : MonoBehaviour
{
    [SerializeField] LevelManager.Levels level;
    [SerializeField] TextMesh bestTimeText;
    [SerializeField] Button levelButton;
    [SerializeField] SkeletonAnimation lockAnimation;
    [SerializeField] GameObject closeLevelButton;
    [SerializeField] Image levelButtonImage;
    [SerializeField] GameObject monster;
    [SerializeField] SkeletonAnimation monsterAnimation;
    [SerializeField] GameObject infoOnPageCanvas;
    [SerializeField] StarsVisualizer starsVisualizer;

    private LevelManager levelManager;

    private Tween monsterScaleTween;
    private Tween canvasScaleTween;
    private Tween arrowsScaleTween;

    private float bestTime;
    private bool isHideLevelButton;
    private bool isFirstEnable = true;

    void Start()
    {
        // OnEnable runs before Start on the first activation, so the monster's skin and Idle
        // animation are set up here the first time and in OnEnable after that.
        if(isFirstEnable)
        {
            SetMonster(LevelManager.Instance.SelectJournalGrade);
            monsterAnimation.state.SetAnimation(0,"Idle",true);
            isFirstEnable = false;
        }

        levelManager = LevelManager.Instance;
    }

    void OnEnable()
    {
        if(!isFirstEnable)
        {
            SetMonster(LevelManager.Instance.SelectJournalGrade);
            monsterAnimation.state.SetAnimation(0, "Idle", true);
        }        
    }

    public Tween ShowPage(GameObject arrowsObj,float time)
    {
        monsterScaleTween = Scale(monster, monsterScaleTween, time, 1, Ease.OutBack);
        arrowsScaleTween = Scale(arrowsObj, arrowsScaleTween, time, 1, Ease.OutBack);
        // Returns the canvas tween, which starts 0.1 s later than the monster, so it finishes
        // last. This overload does not restore the level button or show the stars.
        return DelayScaleCanvas(infoOnPageCanvas, time, 1, Ease.OutBack, 0.1f);
    }

    public Tween ShowPage(float time)
    {
        if (isHideLevelButton)
        {
            isHideLevelButton = false;
            levelButton.gameObject.SetActive(true);
        }

        monsterScaleTween = Scale(monster, monsterScaleTween, time, 1, Ease.OutBack);
        // Stars are checked only after the delayed canvas tween ends, at time + 0.1 s.
        return DelayScaleCanvas(infoOnPageCanvas, time, 1, Ease.OutBack, 0.1f).OnComplete(StarsVisializing);
    }

    public void FastShowPage()
    {
        monster.transform.localScale = new Vector3(1, 1, 1);
        infoOnPageCanvas.transform.localScale = new Vector3(1, 1, 1);
        
        // Sets the final scales and stars at once, without tweens.
        starsVisualizer.FastStarsVisualize(bestTime);
    }

    public void HideLevelButton()
    {
        levelButton.gameObject.SetActive(false);
        isHideLevelButton = true;
    }

    public Tween HidePage(GameObject arrowsObj, float time, float infoHideTime)
    {
        // Hides by scaling to 0.1 rather than 0. The returned monster tween ends about 0.1 s
        // before the canvas tween.
        monsterScaleTween = Scale(monster, monsterScaleTween, time, 0.1f, Ease.InBack);
        DelayScaleCanvas(infoOnPageCanvas,time,0.1f,Ease.InBack, 0.1f);
        arrowsScaleTween = Scale(arrowsObj, arrowsScaleTween, time, 0.1f, Ease.InBack);
        return monsterScaleTween;
    }

    public Tween HidePage(float time, float infoHideTime)
    {
        monsterScaleTween = Scale(monster, monsterScaleTween, time, 0.1f, Ease.InBack);
        DelayScaleCanvas(infoOnPageCanvas, time, 0.1f, Ease.InBack, 0.1f);

        return monsterScaleTween;
    }

    private Tween Scale(GameObject _object, Tween tween, float time, float scale, Ease easing)
    {
        // Kills the running tween on this target first, so repeated calls do not fight over the
        // scale; the caller has to store the returned tween.
        TweenController.TweenKill(tween); 
        return _object.transform.DOScale(scale, time).SetEase(easing);
    }

    private Tween DelayScaleCanvas(GameObject _object, float time, float scale, Ease easing, float delay)
    {
        // The canvas has a single shared tween field, so every show or hide replaces the last one.
        TweenController.TweenKill(canvasScaleTween);
        canvasScaleTween = Scale(_object, canvasScaleTween, time, scale, easing).SetDelay(delay);

        return canvasScaleTween;
    }

    public void FirstOpenLevel()
    {
        lockAnimation.state.SetAnimation(0, "Unlock", false);
        bestTimeText.text = "- - -";
        // Waits 1.8 s for the Unlock animation before enabling the button and hiding the lock. The
        // best time stays as dashes, since nothing is stored yet.
        DOVirtual.DelayedCall(1.8f, () => { LevelActive(true); });
    }

    public void OpenLevel()
    {
        LevelActive(true);
        BestTimeInit();
    }

    public void CloseLevel()
    {     
        LevelActive(false);
        bestTimeText.text = "- - -";
        // Clearing bestTime makes later star checks see no result.
        bestTime = 0;
    }

    void StarsVisializing()
    {
        starsVisualizer.CheckStarsValue(bestTime);
    }

    void LevelActive(bool active)
    {
        levelButton.gameObject.SetActive(active);
        levelButton.interactable = active;
        levelButtonImage.raycastTarget = active;
        // The lock is shown exactly when the button is disabled.
        lockAnimation.gameObject.SetActive(!active);
    }

    void BestTimeInit()
    {
        // The key combines the level and grade enum names, as "bestTime_<level>_Grade_<grade>".
        // GetFloat returns 0 when the key is missing, so an unplayed level shows dashes.
        bestTime = PlayerPrefs.GetFloat("bestTime_" + level.ToString() + "_Grade_" + LevelManager.Instance.SelectJournalGrade.ToString());

        if (bestTime > 0)
            bestTimeText.text = bestTime.ToString("0.00");
        else
            bestTimeText.text = "- - -";
    }

    void SetMonster(Journal.JournalGrade grade)
    {
        // Adds 1 to the enum before casting, so the grade with value 0 uses skin "Grade1", value 1
        // uses "Grade2", and so on.
        string gradeStr = "Grade" + (int)(grade +1);
        monsterAnimation.skeleton.SetSkin(gradeStr);
    }
}
