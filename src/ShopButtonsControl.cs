/*
 * Fades every Image and Text assigned to a panel together, either by starting one DOTween alpha
 * tween per element with shared target, duration, easing and delay, or by writing alpha directly.
 * InitState hides everything instantly, while ActiveState goes through the same tweens as
 * ButtonPanelFade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopButtonsControl: MonoBehaviour
{
    [SerializeField] Image[] imageOnPanel;
    [SerializeField] Text[] textOnPanel;
    Tween buttonsColorTween;

    /// <summary>
    /// Images and texts get identical tween settings and start in the same call, so the whole panel
    /// fades as one.
    /// </summary>
    public void ButtonPanelFade(float fade, float time, Ease easing, float delay)
    {
        SpritesFadeEffect(fade, time, easing, delay);
        FadeTextOnPanel(fade, time, easing, delay);

    }

    void SpritesFadeEffect(float fade, float time, Ease easing, float delay)
    {
        foreach (Image image in imageOnPanel)
        {
            SpriteFadeEffect(image, fade, time, easing, delay);
        }
    }

    void SpriteFadeEffect(Image sprite,float fade, float time, Ease easing, float delay)
    {
        sprite.DOFade(fade, time).SetEase(easing).SetDelay(delay);
    }

    void FadeTextOnPanel(float fade, float time, Ease easing, float delay)
    {
        foreach (Text text in textOnPanel)
        {
            TextMeshFadeStart(text, fade, time, easing, delay);
        }
    }
    void TextMeshFadeStart(Text text, float fade,float time, Ease easing, float delay)
    {
        text.DOFade(fade, time).SetEase(easing).SetDelay(delay);
    }

    void TextMeshFade(Text text, float fade)
    {
        // Color is a value type, so the modified copy must be written back to text.color for the
        // alpha change to take effect.
        Color textColor = text.color;
        textColor.a = fade;
        text.color = textColor;
    }

    void SpriteFade(Image image,float fade)
    {
        Color imageColor = image.color;
        imageColor.a =fade;
        image.color = imageColor;
    }

    public void ActiveState()
    {
        // Zero duration and zero delay make this the tweened counterpart of InitState, returning
        // the panel to full opacity.
        ButtonPanelFade(1f, 0f, Ease.Linear, 0f);
    }
    public void InitState()
    {
        foreach (Text text in textOnPanel)
        {
            TextMeshFade(text, 0f);
        }
        foreach (Image image in imageOnPanel)
        {
            SpriteFade(image, 0f);
        }
    }
}
