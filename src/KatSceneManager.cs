/*
 * Plays a fixed cutscene in three stages chained by DOTween delayed calls: space with the faces,
 * then the base, then the captain scene, which ends by showing the buttons. Each stage schedules
 * its voice lines from delaysOnScenes, and every delay is added to the ones before it, so the
 * array needs at least eight entries. Moving to the base stage fades the sprite in, swaps the
 * scene objects one second later and snaps the sprite back to transparent.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class KatSceneManager : MonoBehaviour
{
    [SerializeField] SpriteRenderer fadeSprite;
    [SerializeField] GameObject kosmosScene;
    [SerializeField] GameObject facesScene;
    [SerializeField] GameObject bazaScene;
    [SerializeField] GameObject captainMostScene;
    [SerializeField] GameObject buttons;

    public float[] delaysOnScenes;

    void Start()
    {
        FirstScene();
    }

    void FirstScene()
    {
        AudioController.PlayMusic("epic");
        kosmosScene.SetActive(true);
        
        // Delays are running sums. For example, delays {2, 3, 4} play n-1 at 2 s, play n-2 and
        // show the faces at 5 s, and start the base stage at 9 s.
        DOVirtual.DelayedCall(delaysOnScenes[0], () => { AudioController.PlaySound("n-1"); });
        DOVirtual.DelayedCall(delaysOnScenes[1] + delaysOnScenes[0], () => { AudioController.PlaySound("n-2"); facesScene.SetActive(true); });
        DOVirtual.DelayedCall(delaysOnScenes[2] + delaysOnScenes[1] + delaysOnScenes[0], BazaScene);
    }

    void BazaScene()
    {
        FadeUp();
        DOVirtual.DelayedCall(1f, () => { facesScene.SetActive(false);kosmosScene.SetActive(false); bazaScene.SetActive(true); FadeDown(0f);});
        // Times here include the 1 s fade, so n-3 plays delaysOnScenes[3] seconds after the scenes
        // swap.
        DOVirtual.DelayedCall(delaysOnScenes[3] + 1f, () => { AudioController.PlaySound("n-3"); });
        DOVirtual.DelayedCall(delaysOnScenes[4] + delaysOnScenes[3] + 1f, CaptainMosticScene);
    }

    void CaptainMosticScene()
    {
        bazaScene.SetActive(false);
        captainMostScene.SetActive(true);

        DOVirtual.DelayedCall(delaysOnScenes[5], () => { AudioController.PlaySound("n-4"); });
        DOVirtual.DelayedCall(delaysOnScenes[6] + delaysOnScenes[5], () => { AudioController.PlaySound("n-12"); });
        // The last voice line also reveals the buttons and scales them to 1 over 0.5 s with an
        // overshooting ease.
        DOVirtual.DelayedCall(delaysOnScenes[7] + delaysOnScenes[6] + delaysOnScenes[5], () => { AudioController.PlaySound("n-13"); buttons.SetActive(true); buttons.transform.DOScale(1f, 0.5f).SetEase(Ease.InOutBack); });
    }

    void FadeUp(float time=1f)
    {
        fadeSprite.DOFade(1f, time);
    }

    void FadeDown(float time = 1f)
    {
        fadeSprite.DOFade(0f, time);
    }

    void Update()
    {

    }
}
