using UnityEngine;
using DG.Tweening;

/// <summary>
/// The skin shown over an opened chest. SetSkin takes the rolled number (0 to 4), which is one
/// below the skin's enum value, so skins holds the pictures of the skins after DefaultSkin in enum
/// order. It grows from nothing to showScale and shrinks back.
/// </summary>
public class SkinsInChest : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer skinRenderer;
    [SerializeField]
    private Sprite[] skins;
    [SerializeField]
    private float showScale = 1f;

    private Tween scaleTween;

    public void SetSkin(int skin)
    {
        skinRenderer.sprite = skins[skin];
    }

    public Tween ShowSkin(Ease easing, float time)
    {
        TweenController.TweenKill(scaleTween);
        transform.localScale = Vector3.zero;
        scaleTween = transform.DOScale(showScale, time).SetEase(easing);
        return scaleTween;
    }

    public Tween CloseSkin(Ease easing, float time)
    {
        TweenController.TweenKill(scaleTween);
        scaleTween = transform.DOScale(0f, time).SetEase(easing);
        return scaleTween;
    }
}
