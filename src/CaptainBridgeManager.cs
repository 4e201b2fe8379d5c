/*
 * Runs the cabin scene that holds the grade journals and switches between it and the adventure
 * journal. On start it plays music. On the very first visit, tracked in PlayerPrefs, it runs the
 * tutorial cutscene; otherwise it opens the adventure journal for the grade LevelManager holds.
 * Choosing a journal stores the grade and opens the adventure journal, and CaptainBridgeSwitch
 * resets it and brings back the bridge. Each switch runs inside FadeCanvas fades, with the next
 * step passed as the fade callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL;

public class CaptainBridgeManager : MonoBehaviour
{
    [SerializeField]
    private Journal[] journals;

    [SerializeField]
    private AdventureJournal adventureJournal;

    [SerializeField]
    private JournalsKatScenes tutorialKatScene;

    [SerializeField]
    private GameObject journalsOnBridge;

    [SerializeField]
    private GameObject[] borders;

    [SerializeField]
    private Button toCaptainBridgeButton;

    private LevelManager levelManager;

    public static CaptainBridgeManager Instance = null;

    /// <summary>
    /// True only when this Start found the key unset.
    /// </summary>
    public static bool isFirstEnable;

    #region INITIALIZE

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        AudioController.PlayMusic("fon myzika levels");
        levelManager = LevelManager.Instance;
        JournalCheck();
    }

    /// <summary> Проверяем ивент - зашли ли в каюту первый раз
    /// </summary>
    private void JournalCheck()
    {
        isFirstEnable = false;
        if (PlayerPrefs.GetInt("isFirstEnable_V2", 0) == 0)
        {
            isFirstEnable = true;
        }

        if (!isFirstEnable)
        {
            FastJournalActive();
        }
        else
        {
            // Stored before the cutscene starts, so every later load takes the fast path.
            PlayerPrefs.SetInt("isFirstEnable_V2", 1);
            tutorialKatScene.StartState();
        }
    }

    /// <summary> Быстрый переход от уровня к каюте
    /// </summary>
    private void FastJournalActive()
    {
        JournalsTouchActive(true);
        JournalsTouchDisable();
        GradeIcons.Instance.MainState();
        FadeCanvas.Instance.FastFade();
        AdventureJournalActive(levelManager.SelectJournalGrade);
    }
    #endregion INITIALIZE

    #region GRADE SELECT
    public void JournalSelect(Journal.JournalGrade journalGrade)
    {
        JournalsTouchDisable();
        LevelManager.SetJournalGrade(journalGrade);
        // Tells AdventureJournal not to auto-advance or play the coin effect for this opening.
        adventureJournal.IsSwitchFromCaptainBridge = true;
        FadeCanvas.Instance.Fade(1, () => { AdventureJournalActive(journalGrade); }, true);       
    }

    private void JournalsTouchDisable()
    {
        foreach (Journal journal in journals)
        {
            journal.TouchDisable();
        }
    }

    private void AdventureJournalActive(Journal.JournalGrade journalGrade)
    {
        journalsOnBridge.SetActive(false);
        adventureJournal.gameObject.SetActive(true);
        // The grade and start page are set before the fade-in callback calls JournalEnable.
        adventureJournal.SetJournalGreid(journalGrade);
        BordersActive(false);
        toCaptainBridgeButton.gameObject.SetActive(true);
        toCaptainBridgeButton.interactable = true;
        FadeCanvas.Instance.Fade(0, adventureJournal.JournalEnable, false, 0.2f);
    }

    #endregion
    #region CAPTAIN BRIDGE ACTIVE

    public void CaptainBridgeSwitch()
    {
        FadeCanvas.Instance.Fade(1, CaptainBridgeActive, true);
        // Disabled at once so a second tap during the fade cannot start another switch.
        toCaptainBridgeButton.interactable = false;
        adventureJournal.StopSaing();
    }

    private void CaptainBridgeActive()
    {
        // Reset while the journal is still active, before it is hidden.
        adventureJournal.ResetJournal();
        adventureJournal.gameObject.SetActive(false);
        BordersActive(true);
        journalsOnBridge.SetActive(true);
        toCaptainBridgeButton.gameObject.SetActive(false);
        FadeCanvas.Instance.Fade(0, false);
    }

    private void BordersActive(bool active)
    {
        // Needs at least two entries.
        borders[0].SetActive(active);
        borders[1].SetActive(active);
    }

    #endregion CAPTAIN BRIDGE ACTIVE


    public void JournalsTouchActive(bool active)
    {
        foreach (var journal in journals)
        {
            journal.JournalTouchActive(active);
        }
    }

    public void ShowGradeIcons()
    {
        GradeIcons.Instance.ShowGradeIcons();
    }
}
