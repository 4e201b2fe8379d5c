/*
 * Runs the final battle overlay with DOTween. It scales the pause, win, fail and end-game menus in
 * and out, shrinks or grows the game buttons in step with them, fades a backdrop sprite, and
 * raises the static OnPause and OnPlay events. A pause press from PauseManagerMy opens the pause
 * menu, and Play closes it. Menu and button tweens are stored so KillTweens can snap them to their
 * end before the next transition, and they ignore time scale so they keep moving while the game is
 * paused.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;



public class UIManagerFinalBattle : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the latest instance, and other scripts reach the manager through it.
    /// </summary>
    public static UIManagerFinalBattle Instance;

    public delegate void CallBack ();
    /// <summary>
    /// OnPause fires as soon as the pause menu starts opening. OnPlay is handed to MenuDisactive
    /// and fires only after the pause menu has shrunk and been hidden.
    /// </summary>
    public static event CallBack OnPlay;
    public static event CallBack OnPause;

    [SerializeField] GameObject pauseMenu;
    [SerializeField] Button[] Buttons;
    [SerializeField] GameObject winMenu;
    [SerializeField] GameObject failMenu;
    [SerializeField] GameObject endGameMenu;
    [SerializeField] SpriteRenderer fadeImage;
    [SerializeField] GameObject[] gamePanels;
    [SerializeField] Lives lives;
    [SerializeField] Button skipButton;
    [SerializeField] Button skipTutorialButton;
    [SerializeField] Button gyperRayButton;
    [SerializeField] float menuScaleTime;
    [SerializeField] float buttonsScaleTime;
    [SerializeField] float scaleOnDisable;
    [SerializeField] StarsVisualizer starsVisualizer;
    [SerializeField] GameObject gyperRayButtonOutline;

    /// <summary>
    /// Tracks the one menu tween in flight. isMoveMenu stays true until that tween completes, which
    /// tells KillTweens whether to finish it early.
    /// </summary>
    Tween moveMenuTween;
    List<Tween> moveTweens = new List<Tween>();
    Tween gyperRayButtonOutlineWait;
    bool isMoveMenu;
    bool isOutlineGyperRayButton = false;

    void Awake ()
    {
        Instance = this;
    }

    void Start ()
    {
        PauseManagerMy.OnButtonPress += PauseButtonPress;
    }

    void OnDisable ()
    {
        PauseManagerMy.OnButtonPress -= PauseButtonPress;
    }

    void PauseButtonPress (PauseManagerMy.ButtonType type)
    {
        // Only the Pause button type opens the menu. Any other type passes false, and PauseCheck
        // ignores it.
        PauseCheck (type == PauseManagerMy.ButtonType.Pause);
    }

    public void StartGame()
    {
        lives.Visualize();
    }

    void PauseCheck (bool pause)
    {
        if (pause) Pause ();
    }

    void Pause ()
    {
        KillTweens ();
        MenuActive (pauseMenu);
        ButtonsDisactive (false, scaleOnDisable, Ease.InBack);
        if (OnPause != null) OnPause ();
    }

    public void Play ()
    {
        KillTweens ();
        MenuDisactive (pauseMenu, OnPlay);
        ButtonsActive (true, 1, Ease.OutBack);
    }

    /// <summary>
    /// The sprite is enabled before fading in so the fade can be seen. It is disabled only after a
    /// fade-out ends, so it does not vanish mid-fade.
    /// </summary>
    public void FadeForMenu (float fade, bool active)
    {
        if (active == true) fadeImage.gameObject.SetActive (true);
        fadeImage.DOFade(fade, menuScaleTime).OnComplete(() =>
        {
        if (active == false) fadeImage.gameObject.SetActive (false);
        });
    }

    void HideGamePanels()
    {
        for (int i = 0; i < gamePanels.Length; i++)
        {
            GameObject panel = gamePanels[i];
            // A local copy of the panel is captured so each completion callback hides its own
            // panel rather than whatever the loop index refers to later.
            panel.transform.DOScale(0, 0.3f).OnComplete(() => { panel.SetActive(false); }).SetUpdate(true);
        }
    }

    public void EndGame ()
    {
        ButtonsDisactive (false, scaleOnDisable, Ease.InBack);
    }

    void ButtonsActive (bool active, float scale, Ease easing)
    {
        for (int i=0; i<Buttons.Length; i++)
        {
            ButtonActivate (Buttons [i], active, scale, easing);
        }
    }

    void ButtonActivate (Button button, bool active, float scale, Ease easing)
    {
        button.gameObject.SetActive (true);
        // The delay makes the buttons finish together with the menu. With menuScaleTime 0.5 and
        // buttonsScaleTime 0.3, they wait 0.2 and end at 0.5, and they become clickable only on
        // completion.
        Tween buttonActive = button.transform.DOScale (1, buttonsScaleTime).SetDelay (menuScaleTime - buttonsScaleTime).SetEase (easing).SetUpdate (true);
        moveTweens.Add(buttonActive);
        buttonActive.OnComplete(() => { button.interactable = true; });
    }

    void ButtonsDisactive (bool active, float scale, Ease easing)
    {
        for (int i=0; i<Buttons.Length; i++)
        {
            ButtonDisactivate (Buttons [i], active, scale, easing);
        }
    }

    void ButtonDisactivate (Button button, bool active, float scale, Ease easing)
    {
        // Clicks are blocked before the shrink starts, and the button is hidden only when the
        // shrink ends.
        button.interactable = false;
        Tween buttonDisactive = button.transform.DOScale (scale, buttonsScaleTime).SetEase (easing).SetUpdate (true);
        moveTweens.Add(buttonDisactive);
        buttonDisactive.OnComplete(() => { button.gameObject.SetActive (false); });
    }

    void MenuActive (GameObject menu)
    {
        isMoveMenu = true;
        menu.SetActive (true);
        moveMenuTween = menu.transform.DOScale (1, menuScaleTime).SetEase (Ease.OutBack).SetUpdate (true);
        moveMenuTween.OnComplete(() =>
        {
            isMoveMenu = false;
        });
    }

    void MenuDisactive (GameObject menu, CallBack method)
    {
        isMoveMenu = true;
        moveMenuTween = menu.transform.DOScale (scaleOnDisable, menuScaleTime).SetEase (Ease.InBack).SetUpdate (true);
        moveMenuTween.OnComplete(() =>
        {
            isMoveMenu = false;
            menu.SetActive (false);
            if (method != null) method ();
        });
    }

    public void ShowWinMenu ()
    {
        KillTweens();
        FadeForMenu(1, true);
        MenuActive(winMenu);
        ButtonsDisactive(false, scaleOnDisable, Ease.InBack);
        // The stars are shown once the menu has grown. The false argument makes this delay follow
        // game time scale, unlike the menu tween.
        DOVirtual.DelayedCall(menuScaleTime, StarsVisualizing, false);
    }

    void StarsVisualizing()
    {
        starsVisualizer.CheckStarsValue(TimeManager.Instance.GetTime);
    }

    /// <summary>
    /// Unlike ShowWinMenu, this also shrinks and hides the game panels.
    /// </summary>
    public void ShowFailMenu()
    {
        FadeForMenu(1, true);
        KillTweens();
        HideGamePanels();
        MenuActive(failMenu);
        ButtonsDisactive(false, scaleOnDisable, Ease.InBack);
    }

    public void ShowEndGameMenu()
    {
        FadeForMenu(1, true);
        KillTweens();
        HideGamePanels();
        MenuActive(endGameMenu);
        ButtonsDisactive(false, scaleOnDisable, Ease.InBack);
    }

    public void SkipButtonActivate()
    {
        skipButton.interactable = true;
        skipButton.gameObject.SetActive(true);
        skipButton.transform.DOScale(1, buttonsScaleTime).SetEase(Ease.InQuad);
    }

    public void SkipTutorialActivate()
    {
        skipTutorialButton.gameObject.SetActive(true);
        skipTutorialButton.transform.DOScale(1, buttonsScaleTime).SetEase(Ease.InQuad);
    }

    public void SkipButtonDeactivate()
    {
        skipButton.interactable = false;
        skipButton.transform.DOScale(0.1f, buttonsScaleTime).SetEase(Ease.InQuad).OnComplete(() => { skipButton.gameObject.SetActive(false); });
    }

    public void GyperRayButtonActive()
    {
        gyperRayButton.gameObject.SetActive(true);
        gyperRayButton.transform.DOScale(1, buttonsScaleTime).SetEase(Ease.InQuad).OnComplete(() => { GyperRayButtonOutline(); });
    }

    void GyperRayButtonOutline()
    {
        isOutlineGyperRayButton = true;
        // The outline appears two seconds after the button has grown, and three seconds after that
        // the ray launches by itself. The flag marks this chain as pending so
        // GyperRayButtonDisactive can cancel the current wait.
        gyperRayButtonOutlineWait = DOVirtual.DelayedCall(2, () =>
        {
            gyperRayButtonOutline.SetActive(true);
            gyperRayButtonOutlineWait = DOVirtual.DelayedCall(3, () =>
            {
                isOutlineGyperRayButton = false;
                FinalBattleManager.Instance.GyperRayLaunch();

            }, false);
        }, false);
    }

    public void GyperRayButtonDisactive()
    {
        // The kill happens only while a wait is pending. After the launch the flag is false, so it
        // is skipped.
        if (isOutlineGyperRayButton) TweenController.TweenKill(gyperRayButtonOutlineWait);
        gyperRayButton.interactable = false;
        gyperRayButtonOutline.SetActive(false);
        gyperRayButton.transform.DOScale(0.1f, buttonsScaleTime).SetEase(Ease.InQuad).OnComplete(() => { gyperRayButton.gameObject.SetActive(false); });
    }

    void KillTweens ()
    {
        // Completing the menu tween jumps the menu to its final scale before the next transition
        // begins.
        if (isMoveMenu) moveMenuTween.Complete ();
        moveMenuTween = null;
        isMoveMenu = false;
        for (int i = 0; i < moveTweens.Count; i++)
        {
            // Only tweens that are still active and playing are completed. Finished or killed ones
            // are skipped, and the list is cleared afterwards.
            if (moveTweens[i].IsActive() && moveTweens[i].IsPlaying())
            {
                moveTweens[i].Complete();
            }
        }
        moveTweens.Clear();
    }
}
