/*
 * Singleton that fades a full-screen image's alpha over fadeTime with fadeEase, optionally running
 * a callback when the fade ends. Awake hides the image, and FastFade makes it opaque at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeCanvas : MonoBehaviour {

    public static FadeCanvas Instance;
    [SerializeField] private float fadeTime;
    [SerializeField] private Ease fadeEase;
    [SerializeField]private Image fadeImage;

    void Awake() {
        Instance = this;
        fadeImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// When imageActive is true, the image is shown before fading, as for a fade to black. When it
    /// is false, the image stays visible during the tween and is hidden on completion, before the
    /// callback runs.
    /// </summary>
    public void Fade(float fade, TweenCallback method, bool imageActive) {
        if(imageActive) {
            fadeImage.gameObject.SetActive(true);
        }
        fadeImage.DOFade(fade, fadeTime).SetEase(fadeEase).OnComplete(() => {
            if(!imageActive) {
                fadeImage.gameObject.SetActive(false);
            }
            method();
        });
    }
    /// <summary>
    /// Same as the first overload, but the tween waits delay seconds before the alpha starts
    /// changing.
    /// </summary>
    public void Fade(float fade, TweenCallback method, bool imageActive, float delay) {
        if(imageActive) {
            fadeImage.gameObject.SetActive(true);
        }
        fadeImage.DOFade(fade, fadeTime).SetEase(fadeEase).SetDelay(delay).OnComplete(() => {
            if(!imageActive) {
                fadeImage.gameObject.SetActive(false);
            }
            method();
        });
    }
    public void Fade(float fade, bool imageActive) {
        if(imageActive) {
            fadeImage.gameObject.SetActive(true);
        }
        fadeImage.DOFade(fade, fadeTime).SetEase(fadeEase).OnComplete(() => {
            if(!imageActive) {
                fadeImage.gameObject.SetActive(false);
            }
        });
    }
    public void FastFade() {
        fadeImage.gameObject.SetActive(true);
        Color color = fadeImage.color;
        color.a = 1f;
        fadeImage.color = color;
    }
}
