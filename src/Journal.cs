/*
 * Drives one selectable journal that shows completed-level stars for its grade, highlights its
 * outline when pressed, and passes a release on itself to CaptainBridgeManager as a selection of
 * that grade. Touch handlers are registered while the object is enabled. They only react after
 * touch has been switched on through JournalTouchActive.
 */
using UnityEngine;
using DG.Tweening;  

public class Journal : MonoBehaviour
{
    public enum JournalGrade  
    {
        grade_1,
        grade_2,
        grade_3,
        grade_4
    }

    [SerializeField]
    private JournalGrade journalGrade;

    [SerializeField]
    private Transform journal;
    [SerializeField]
    private MultipleStarsVisualizer completeLevelsStars;

    [SerializeField]
    private SpriteRenderer[] journalSprites;
    [SerializeField]
    private SpriteRenderer[] outlineEffects;
   
    /// <summary>
    /// Stays false until JournalTouchActive is called, and OnEnable does not reset it, so a freshly
    /// enabled journal ignores touches.
    /// </summary>
    private bool isJournalTouchActive;
    private Tween scaleTween;

    /// <summary>
    /// Records that TouchDisable already removed the handlers, so OnDisable does not remove them a
    /// second time. OnEnable clears it after subscribing again.
    /// </summary>
    private bool isTouchDisable;

    public Vector3 position
    {
        get { return transform.position; }
    }

    private void OnEnable()
    {
        TouchSubscribe();

        isTouchDisable = false;

        VisualizeCompleteLevels();
        OutlineFade(0);
    }

    private void OnDisable()
    {
        if (!isTouchDisable)
        {
            TouchUnsubscribe();
        }
    }

    #region TOUCH PART

    private void TouchSubscribe()
    {
        EasyTouch.On_TouchDown += On_TouchStart;
        EasyTouch.On_TouchUp += On_TouchUp;
    }

    private void TouchUnsubscribe()
    {
        EasyTouch.On_TouchDown -= On_TouchStart;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }

    /// <summary>
    /// Both touch handlers receive global events, so each one checks that the picked object is this
    /// journal.
    /// </summary>
    private void On_TouchUp(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject && isJournalTouchActive)
        {
            CaptainBridgeManager.Instance.JournalSelect(journalGrade);
        }
    }

    public void TouchDisable()
    {
        isTouchDisable = true;
        TouchUnsubscribe();
    }

    private void On_TouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject && isJournalTouchActive)
        {
            OutlineFade(1f, .5f);
        }
    }

    #endregion

    private void VisualizeCompleteLevels()
    {
        completeLevelsStars.StarsVisualize(LevelManager.Instance.CompleteLevelsOnGrade(journalGrade));
    }

    public void Scale(float scale, float time, Ease easing = Ease.Linear)
    {
        scaleTween = journal.DOScale(scale, time).SetEase(easing);
    }

    public void DeafultState(float time)
    {
        // The running scale tween is killed first; otherwise it would keep animating and overwrite
        // the reset to scale 1.
        TweenController.TweenKill(scaleTween);

        journal.localScale = new Vector3(1, 1, 1);
        OutlineFade(0, time);       
        SetOrder(0);
    }

    public void SetOrder(int order)
    {
        for (int i = 0; i < journalSprites.Length; i++)
        {
            journalSprites[i].sortingOrder = order;
        }

        for (int i = 0; i < outlineEffects.Length; i++)
        {
            outlineEffects[i].sortingOrder = order;
        }
    }

    public void OutlineFade(float fade, float time, Ease easing = Ease.Linear)
    {
        // Only the first two outline renderers are faded, so the array needs at least two entries.
        outlineEffects[0].DOFade(fade, time).SetEase(easing);
        outlineEffects[1].DOFade(fade, time).SetEase(easing);
    }

    public void OutlineFade(float fade)
    {
        outlineEffects[0].DOFade(fade, 0);
        outlineEffects[1].DOFade(fade, 0);
    }

    public void JournalTouchActive(bool active)
    {
        isJournalTouchActive = active;
    }



}
