/*
 * Drives the title logo's Spine animation and the launch of the game scene from the main menu.
 * When the logo's ShowUo animation completes, the logo loops Idle and the menu voice lines start.
 * A completed Click animation, or a direct Tap, switches to the configured game scene. Tap first
 * plays the click sound, stops the menu voice lines and calls EnderScene's EndGame.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using FenveFen;
using OBTAVEL;

/// <summary>
/// Скрипт отвечающий за анимацию на тайтле и кнопке запуска сцены
/// </summary>
public class MainMenuAnimationController : MonoBehaviour
{
    [SerializeField] SkeletonAnimation logoAnimation;
    [SerializeField] GameObject playButton;
    [SerializeField] Transform playButtonPos;
    [SerializeField] float buttonAnimationTime;
    [SerializeField] Scenes gameScene;

    void Start()
    {
        logoAnimation.state.Complete += State_Complete;
    }

    void OnEnable()
    {

    }

    public void Tap()
    {
        AudioController.PlaySound("Button - Click");
        MainMenuSoundController.Instance.StopSound();
        EnderScene.Instance.EndGame();
        SceneLoader.Instance.SwitchToScene(gameScene);
    }

    private void ButtonAnimation(Vector3 pos)
    {
        playButton.transform.DOMove(pos, buttonAnimationTime).SetEase(Ease.InOutBack);
    }

    void OnDisable()
    {
        logoAnimation.state.Complete -= State_Complete;
    }

    /// <summary>
    /// Fires for every track of the logo skeleton; only animations named ShowUo and Click react,
    /// and any other name is ignored.
    /// </summary>
    void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "ShowUo":
                logoAnimation.state.SetAnimation(0, "Idle", true);
                MainMenuSoundController.Instance.StartSound();
                break;

            case "Click":
                SceneLoader.Instance.SwitchToScene(gameScene);
                break;
        }
    }
}
