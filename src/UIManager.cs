/*
 * Drives the in-game UI: the pause, fail, win and "well done" menus, the fade overlay, the pause,
 * control and skip buttons, the info panels and a row of person icons. Menus and buttons appear by
 * scaling up with DOTween and disappear by scaling down to scaleOnDisable, then deactivate in the
 * tween's completion callback. KillTweens finishes any running menu or button tween before a new
 * transition starts, so objects are not left half scaled. Pause requests from PauseManagerMy
 * arrive through a subscription made in Start and removed in OnDisable. The static OnPause and
 * OnPlay events tell other code when a pause begins or play resumes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
    public static UIManager Instance;

    /// <summary>
    /// Holds the latest menu scale tween; isMoveMenu is true while it runs, which tells KillTweens
    /// whether to complete it.
    /// </summary>
    private Tween moveMenuTween;

    [Header("========== MENU ==========")]
    [SerializeField] private GameObject failMenu;
    [SerializeField] private GameObject winMenu;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private Transform[] infoPanels;
    [SerializeField] private SpriteRenderer fadeImage;
    [SerializeField] private Transform[] iconsPositions;
    [SerializeField] private float splintFadeTime;
    [SerializeField] private float iconStandbyFade;

    [Header("========== BUTTONS ==========")]
    [SerializeField] private Button pauseButton;
    [SerializeField] private Button skipButton;
    [SerializeField] private Button[] controlButtons;
    [SerializeField] private Button rewardedVideoButton;
    [SerializeField] private GameObject weelDone;

    [Header("========== VALUES ==========")]
    [SerializeField] private float menuScaleTime;
    [SerializeField] private float buttonsScaleTime;
    [SerializeField] private float scaleOnDisable;
    private bool isMoveMenu;
    /// <summary>
    /// Collects the button and skip tweens started since the last KillTweens, which clears the
    /// list.
    /// </summary>
    private List<Tween> moveTweens = new List<Tween>();

    [Header("========== PERSONS ICONS ==========")]
    [SerializeField] private List<PersonIcon> personIcons = new List<PersonIcon>();
    /// <summary>
    /// activePersIcons keeps the active icons in activation order, and that order decides their
    /// slots. personIcons holds the free icons, with index 0 the next one to be used.
    /// </summary>
    private List<PersonIcon> activePersIcons = new List<PersonIcon>();
    /// <summary>
    /// Maps a person number to the icon currently showing that person.
    /// </summary>
    private Dictionary<int, PersonIcon> ActiveIcon = new Dictionary<int, PersonIcon>();

    public float SplintFadeTime {
        get {
            return splintFadeTime;
        }
    }

    public float IconStandbyFade {
        get {
            return iconStandbyFade;
        }
    }

    public float MenuScaleTime {
        get {
            return menuScaleTime;
        }
    }

    public delegate void CallBack();

    /// <summary>
    /// OnPlay fires only after the pause menu has finished scaling down, while OnPause fires as
    /// soon as the pause menu starts opening.
    /// </summary>
    public static event CallBack OnPlay;
    public static event CallBack OnPause;

    private void Awake() {
        Instance = this;
    }

    void Start () {
        InitStateIcons();
        Subscribe();
    }

    private void Subscribe() {
        PauseManagerMy.OnButtonPress += PauseButtonPress;
    }

    private void UnSubscribe() {
        PauseManagerMy.OnButtonPress -= PauseButtonPress;
    }

    private void PauseButtonPress(PauseManagerMy.ButtonType type) {
        // Any button type other than Pause is treated as a request to resume.
        PauseCHeck(type == PauseManagerMy.ButtonType.Pause);
    }

    private void PauseCHeck(bool pause) {
        if (pause) { PauseStart(); }
        else {
            PlayGame();
        }
    }

    #region Pause
    private void Pause() {
        // In-flight tweens are completed first, so a menu or button that was mid-animation reaches
        // its end state before the pause transitions start.
        KillTweens();
        DeactivateButtons();
        MenuActive(pauseMenu);
        if (OnPause != null) { OnPause(); }
    }

    public void Play() {
        KillTweens();
        ActivateButtons();
        MenuDisactive(pauseMenu, OnPlay);
    }

    private void PauseStart() {
        Pause();
    }

    private void PlayGame() {
        Play();
    }

    public void RewardedVideoShow() {
        ManagerGoogle.Instance.ShowRewardedVideoAd(false);
        // Making the button non-interactable blocks a second press while the ad request is out.
        rewardedVideoButton.interactable = false;
    }

    private void RewardedVideoComplete() {
        rewardedVideoButton.interactable = true;
    }

    private void RewardedVideoClosed() {
        rewardedVideoButton.interactable = true;
    }
    #endregion

    #region StartMenus
    public void FadeForMenu(float fade, bool active) {
        if (active) { fadeImage.gameObject.SetActive(true); }
        // The overlay is switched on before it fades in and switched off only after a fade-out
        // ends, so it stays visible for the whole fade.
        fadeImage.DOFade(fade, menuScaleTime).OnComplete(() => {
            if (!active) { fadeImage.gameObject.SetActive(false); }
        });
    }

    public void MenuCHeck() {
        KillTweens();
        DeactivateButtons();
        DeactivateInfoPanels();
        FadeForMenu(1, true);
        MenuActive(failMenu);
    }

    /// <summary>
    /// Returns the closing tween so callers can hold it; method runs only after the fail menu has
    /// finished scaling down.
    /// </summary>
    public Tween HideMenu(CallBack method) {
        FadeForMenu(0, false);
        ActivateButtons();
        ActivateInfoPanels();
        return MenuDisactive(failMenu, method);
    }

    private void MenuActive(GameObject menu) {
        isMoveMenu = true;
        menu.SetActive(true);
        // SetUpdate(true) runs the tween on unscaled time, so menus still animate while
        // Time.timeScale is 0.
        moveMenuTween = menu.transform.DOScale(1, menuScaleTime).SetEase(Ease.OutBack).SetUpdate(true);
        moveMenuTween.OnComplete(() => {
            isMoveMenu = false;
        });
    }

    public void PauseMenuActive() {
        Pause();
    }

    public void PlayMenuActive() {
        Play();
    }

    public void WeelDone() {
        KillTweens();
        DeactivateButtons();
        DeactivateInfoPanels();
        FadeForMenu(1, true);
        weelDone.SetActive(true);
        // The well-done panel uses a fixed 0.5 second scale instead of menuScaleTime.
        weelDone.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    private void DeactivateInfoPanels() {
        foreach (Transform panel in infoPanels) {
            panel.DOScale(scaleOnDisable, buttonsScaleTime).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => {
                panel.gameObject.SetActive(false);
            });
        }
    }

    public void ActivateInfoPanels() {
        foreach (Transform panel in infoPanels) {
            // Panels are re-enabled only when the scale-up finishes, so they reappear at full size
            // rather than visibly growing.
            panel.DOScale(1, buttonsScaleTime).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => {
                panel.gameObject.SetActive(true);
            });
        }
    }

    public void ApplyWeelDone() {
        // This tween has no SetUpdate(true), so it follows Time.timeScale, and the win menu opens
        // only after it completes.
        weelDone.transform.DOScale(0.1f, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
            weelDone.SetActive(false);
            TimeManager.Instance.FinalVisualizeTime();
            MenuActive(winMenu);
            FadeForMenu(1, true);
        });
    }

    public void WinMenuActive() {
        KillTweens();
        DeactivateButtons();
        MenuActive(winMenu);
        FadeForMenu(1, true);
    }
    #endregion

    #region StopMenus

    /// <summary>
    /// Unlike the callback overload below, this tween runs on scaled time.
    /// </summary>
    private Tween MenuDisactive(GameObject menu) {
        isMoveMenu = true;
        moveMenuTween = menu.transform.DOScale(scaleOnDisable, menuScaleTime).SetEase(Ease.InBack);
        moveMenuTween.OnComplete(() => {
            isMoveMenu = false;
            menu.SetActive(false);
        });
        return moveMenuTween;
    }

    private Tween MenuDisactive(GameObject menu, CallBack method) {
        isMoveMenu = true;
        moveMenuTween = menu.transform.DOScale(scaleOnDisable, menuScaleTime).SetEase(Ease.InBack).SetUpdate(true);
        moveMenuTween.OnComplete(() => {
            isMoveMenu = false;
            menu.SetActive(false);
            if (method != null) {
                method();
            }
        });
        return moveMenuTween;
    }
    #endregion

    public void ActivateButtons() {
        ActivateButton(pauseButton);
        foreach (Button btn in controlButtons) {
            ActivateButton(btn);
        }
    }

    private void KillTweens() {
        // Completing a running menu tween jumps it to its end scale, so a closing menu does not
        // stay half shrunk.
        if (isMoveMenu) { TweenExtensions.Complete(moveMenuTween); }
        moveMenuTween = null;
        isMoveMenu = false;
        for (int i = 0; i < moveTweens.Count; i++) {
            // Only tweens that are still active and playing are completed; finished or killed ones
            // are skipped, and then the whole list is dropped.
            if (TweenExtensions.IsActive(moveTweens[i])) {
                if (TweenExtensions.IsPlaying(moveTweens[i])) {
                    TweenExtensions.Complete(moveTweens[i]);
                }
            }
        }
        moveTweens.Clear();
    }

    private void ActivateButton(Button button) {
        button.gameObject.SetActive(true);
        // The delay makes the button finish growing just as a menu's menuScaleTime animation ends:
        // a 0.5 s menu and 0.2 s buttons give a 0.3 s delay.
        Tween moveTween = button.transform.DOScale(1, buttonsScaleTime).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(menuScaleTime - buttonsScaleTime);
        moveTweens.Add(moveTween);
        moveTween.OnComplete(() => {
            // A button becomes interactable only after it has scaled up, while DeactivateButton
            // disables it at once, so it cannot be pressed mid-animation.
            button.interactable = true;
        });
    }

    private void DeactivateButtons() {
        DeactivateButton(pauseButton);
        foreach (Button btn in controlButtons) {
            DeactivateButton(btn);
        }
    }

    private void DeactivateButton(Button button) {
        button.interactable = false;
        Tween moveTween = button.transform.DOScale(scaleOnDisable, buttonsScaleTime).SetEase(Ease.InBack).SetUpdate(true);
        moveTweens.Add(moveTween);
        moveTween.OnComplete(() => {
            button.gameObject.SetActive(false);
        });
    }

    public void SkipButtonActivate() {
        skipButton.interactable = true;
        skipButton.gameObject.SetActive(true);
        // Skip button tweens run on scaled time and go into moveTweens, so KillTweens completes
        // them too.
        moveTweens.Add(skipButton.transform.DOScale(1, buttonsScaleTime).SetEase(Ease.InQuad));
    }

    public void SkipButtonDeactivate() {
        skipButton.interactable = false;
        moveTweens.Add(skipButton.transform.DOScale(0.1f, buttonsScaleTime).SetEase(Ease.InQuad).OnComplete(() => {
            skipButton.gameObject.SetActive(false);
        }));
    }

    #region PersonsIcons
    private void InitStateIcons() {
        for (int i = 0; i < personIcons.Count; i++) {
            personIcons[i].InitStateIcons(i);
        }
    }

    /// <summary>
    /// Takes the first free icon, assigns it to persNmbr and moves it to the active list.
    /// ActiveIcon.Add throws if persNmbr is already active, and personIcons[0] throws when no free
    /// icon is left.
    /// </summary>
    public void ActivatePersonIcon(int persNmbr) {
        personIcons[0].ActivatePersonIcon(persNmbr);
        ActiveIcon.Add(persNmbr, personIcons[0]);
        activePersIcons.Add(personIcons[0]);
        personIcons.RemoveAt(0);
    }

    /// <summary>
    /// The freed icon goes to the end of the free list, and then every icon is laid out again. The
    /// dictionary lookup throws if persNmbr is not active.
    /// </summary>
    public void DeactivatePersonIcon(int persNmbr) {
        ActiveIcon[persNmbr].DeactivatePersonIcon();
        personIcons.Add(ActiveIcon[persNmbr]);
        activePersIcons.Remove(ActiveIcon[persNmbr]);
        ActiveIcon.Remove(persNmbr);
        ReshuffleIcons();
    }

    public void NextPersonIconCheck(int nextPersType) {
        if (personIcons.Count > 0) {
            personIcons[0].NextPersonIconActivate(nextPersType);
        }
    }

    private void ReshuffleIcons() {
        ReshuffleActiveIcons();
        ReshuffleDisactiveIcons();
    }

    private void ReshuffleActiveIcons() {
        for (int i = 0; i < activePersIcons.Count; i++) {
            // Active icons fill the slots from index 0 in activation order.
            activePersIcons[i].Move(iconsPositions[i].position);
        }
    }

    private void ReshuffleDisactiveIcons() {
        int slotCount = iconsPositions.Length;
        int freeLeft = personIcons.Count;
        for (int i = 0; i < personIcons.Count; i++) {
            // Free icons take the last slots. With 5 slots and 2 free icons, i=0 goes to slot 3
            // (5-2) and i=1 to slot 4 (5-1). The active and free counts together must fit within
            // iconsPositions.
            personIcons[i].Move(iconsPositions[slotCount - freeLeft].position);
            freeLeft--;
        }
    }

    public void BarsOpen(int barsNmbr) {
        // BarsOpen acts on the next free icon, which is the one ActivatePersonIcon would take
        // next.
        personIcons[0].SplintActive(barsNmbr);
    }
    #endregion

    private void OnDisable() {
        UnSubscribe();
    }
}
