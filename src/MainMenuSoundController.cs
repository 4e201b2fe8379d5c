/*
 * Plays the menu voice lines on one AudioSource. StartSound plays n-1 and, once that clip's length
 * plus timeWaitHelpSound has passed, starts a chain of random help lines that reschedules itself
 * until StopSound kills the pending tween and stops the source.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;

/// <summary>
/// Скрипт отвечающий за звук на MainMenu
/// </summary>
public class MainMenuSoundController : MonoBehaviour
{
    public static MainMenuSoundController Instance;

    [SerializeField] AudioSource audioScrs;
    [SerializeField] float timeWaitHelpSound;

    private Tween waitHelpSoundTween;

    void Awake()
    {
        Instance = this;
    }

    public void StartSound()
    {
        AudioClip clip = LanguageAudio.GetSoundByName("n-1");
        float audioLeight = clip.length;

        AudioController.PlayStream(audioScrs, clip, false);
        waitHelpSoundTween = DOVirtual.DelayedCall(audioLeight + timeWaitHelpSound, CheckHelpSound);
    }

    void CheckHelpSound()
    {
        // The integer range excludes 6, so the line is one of n-2 to n-5. The next line is
        // scheduled timeWaitHelpSound after this one starts, not after it ends.
        AudioClip clip = LanguageAudio.GetSoundByName("n-" + UnityEngine.Random.Range(2, 6).ToString());
        AudioController.PlayStream(audioScrs, clip, false);

        waitHelpSoundTween = DOVirtual.DelayedCall(timeWaitHelpSound, CheckHelpSound);
    }

    public void StopSound()
    {
        TweenController.TweenKill(waitHelpSoundTween);
        audioScrs.Stop();
    }
}
