/*
 * Runs an intro sequence that highlights the journals one by one, panning and zooming the camera
 * to each while a video and a voice line play. It then returns the camera and enables journal
 * selection. The state field indexes journals, camera positions, videos and voice lines together.
 * Each voice line's length schedules the next step through waitTween, which Skip kills to cut the
 * sequence short.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using OBTAVEL;
using OBTAVEL.Audio;

public class JournalsKatScenes : MonoBehaviour
{
    public static JournalsKatScenes Instance;

    
    [SerializeField]
    private Journal[] journals;
    [SerializeField]
    private VideoClip[] movies;

    [SerializeField]
    private GameObject videoCanvasObj;
    [SerializeField]
    private VideoController videoController;

    [SerializeField]
    private LevelSelectCamera mainCamera;

    [SerializeField]
    private Vector3[] cameraPositions;
    [SerializeField]
    private SpriteRenderer fadeSprite;
    [SerializeField]
    private float moveTime;
    [SerializeField]
    private Ease moveEasing;

    [SerializeField]
    private float[] cameraOrtoSize;
    [SerializeField]
    private Ease[] ortoSizeEasings;
    [SerializeField]
    private float selectedJournalScale;
    [SerializeField]
    private float otherJournalScale;
    [SerializeField]
    private float selectedJournalTime;

    [SerializeField]
    private Button skipButton;
    [SerializeField]
    private Transform[] skipButtonPositions;

    [SerializeField]
    private AudioSource audSrc;

    private CaptainBridgeManager captainBridgeManager;

    /// <summary>
    /// Starts at 0 and reaches 3 at the fourth journal. The ending raises it to 4 and then to 5 to
    /// pick the two closing voice lines.
    /// </summary>
    private int state;

    private string[] sounds =
    {
        "n-36", "n-37", "n-38", "n-39", "n-40", "n-41"
    };

    private Tween waitTween;
    private bool isShowingAllJournals;

    private void Start()
    {
        captainBridgeManager = CaptainBridgeManager.Instance;

    }

    public void StartState()
    {
        captainBridgeManager.JournalsTouchActive(false);

        InitState();
        ShowSkipButton();
    }

    private void InitState()
    {
        videoCanvasObj.SetActive(true);
        fadeSprite.gameObject.SetActive(true);

        mainCamera.ScaleCamera(cameraOrtoSize[0], 0);
        mainCamera.SetState(cameraPositions[state], cameraOrtoSize[0]);

        journals[state].OutlineFade(1, 0);
        journals[state].Scale(selectedJournalScale, 0);

        // Starting at 1 relies on state being 0 here, so every journal except the first is shrunk.
        for (int i = 1; i < journals.Length; i ++)
        {
            journals[i].Scale(otherJournalScale, 0);
        }

        journals[state].SetOrder(2);

        videoController.SetVideo(movies[state]);

        NextSound();
        // Incremented after NextSound, so the following NextState handles the next journal.
        state++;
    }

    private void NextState()
    {            
        if (!isShowingAllJournals)
        {
            NextJournal();
        }
        else
        {
            EndedKatScene();
        }
    }

    private void NextJournal()
    {
        // state - 1 is the journal highlighted in the previous step, and state is the one being
        // shown now.
        journals[state - 1].Scale(otherJournalScale, selectedJournalTime);
        journals[state].Scale(selectedJournalScale, selectedJournalTime);

        journals[state - 1].OutlineFade(0, selectedJournalTime);
        journals[state].OutlineFade(1, selectedJournalTime);

        journals[state - 1].SetOrder(0);
        journals[state].SetOrder(2);

        ChangeState();
        CameraToJournal();

        AudioController.PlaySound("NextJournal");

        NextSound();

        // At state 3 the fourth journal is shown. state stays at 3, and the flag makes the next
        // NextState end the sequence.
        if (state == 3)
        {
            videoController.NextVideo(movies[state], true);
            isShowingAllJournals = true;
        }
        else
        {
            videoController.NextVideo(movies[state], false);
            state++;
        }
    }

    #region TWEEN METHODS
    private void CameraToJournal()
    {
        mainCamera.MoveCameraOnX(cameraPositions[state].x, moveTime).SetEase(moveEasing);
        mainCamera.MoveCameraOnY(cameraPositions[state].y, moveTime).SetEase(moveEasing);
    }

    private void NextSound()
    {
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName(sounds[state]), false);
        // The delay equals the clip length, so the next step begins when the voice line ends.
        // waitTween keeps the delay so that Skip can kill it.
        waitTween = DOVirtual.DelayedCall(LanguageAudio.GetSoundByName(sounds[state]).length, () =>
        {
            NextState();
        }, false);

    }

    private void ChangeState()
    {
        // Zooms out to the second size for half of moveTime and back to the first size for the
        // other half, while CameraToJournal pans over the full moveTime.
        mainCamera.ScaleCamera(cameraOrtoSize[1], moveTime * 0.5f).SetEase(ortoSizeEasings[0])
            .OnComplete(() =>
            {
                mainCamera.ScaleCamera(cameraOrtoSize[0], moveTime * 0.5f).SetEase(ortoSizeEasings[1]);
            });
    }
    #endregion

    private void EndedKatScene()
    {
        state++;

        JournalsDefaultState();
        journals[state - 1].OutlineFade(0, selectedJournalTime);
        journals[state - 1].SetOrder(0);

        HideFade();
        videoController.HideVideo();

        mainCamera.MoveCamera(new Vector3(0, 0, -50), moveTime);
        mainCamera.ScaleCamera(5, moveTime).OnComplete(captainBridgeManager.ShowGradeIcons);

        // This line plays sounds[4]. The field is raised to 5 before the delayed callback runs, so
        // the callback plays sounds[5] and only then restores touch and hides the skip button.
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName(sounds[state]), false);
        waitTween = DOVirtual.DelayedCall(LanguageAudio.GetSoundByName(sounds[state]).length, () =>
        {
            AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName(sounds[state]), false);
            // waitTween is reassigned here, so a Skip during the second line kills this tween
            // rather than the finished first one.
            waitTween = DOVirtual.DelayedCall(LanguageAudio.GetSoundByName(sounds[state]).length, () =>
            {
                MainState();
            }, false);
        }, false);

        state++;
    }

    private void JournalsDefaultState()
    {
        for (int i = 0; i < journals.Length; i ++)
        {
            journals[i].Scale(1, selectedJournalTime);
        }
    }

    public void Skip()
    {  
        TweenController.TweenKill(waitTween);

        HideFade();
        audSrc.Stop();

        // Below journals.Length the sequence is still on a journal. With the flag set, state
        // already points at the highlighted journal; otherwise the highlighted one is state - 1.
        // During the ending nothing is highlighted, so this reset is skipped.
        if (state < journals.Length)
        {
            if (isShowingAllJournals)
            {
                journals[state].DeafultState(selectedJournalTime);
            }
            else
            {
                journals[state - 1].DeafultState(selectedJournalTime);
            }

            JournalsDefaultState();
        }

        mainCamera.DefaultState();   

        MainState();

        videoController.HideVideo();

        GradeIcons.Instance.ShowGradeIcons();
    }

    private void MainState()
    {
        captainBridgeManager.JournalsTouchActive(true);

        HideSkipButton();
    }

    #region FADE PART
    private void HideFade()
    {      
        fadeSprite.DOFade(0, moveTime).OnComplete(() => { fadeSprite.gameObject.SetActive(false); });
    }


    #endregion

    #region SKIP BUTTON PART

    private void ShowSkipButton()
    {
        skipButton.gameObject.SetActive(true);

        skipButton.transform.DOScale(1, .5f).SetEase(Ease.OutBack);
    }

    private void HideSkipButton()
    {
        // Made non-interactable at once, so the button cannot be pressed again during its
        // half-second shrink.
        skipButton.interactable = false;

        skipButton.transform.DOScale(.1f, .5f).SetEase(Ease.InBack)
            .OnComplete(() => { skipButton.gameObject.SetActive(false); });       
    }

    #endregion
}
