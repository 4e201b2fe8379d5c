/*
 * Sets and fades the gun sprite drawn on a hero. Gun type 0 means the hero's own default gun,
 * chosen per hero; any higher number picks from a gun list shared by all heroes, shifted down by
 * one.
 */
using UnityEngine;
using DG.Tweening;

public class GunInHero : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer gunSprite;

    [SerializeField]
    private Sprite[] defaultGuns, guns;

    public void ChangeGun(PlayerControl.PlayerType hero, int gunType)
    {
        Sprite gun;
        // Example: gunType 3 shows guns[2] for every hero, while gunType 0 for hero type 1 shows
        // defaultGuns[1].
        if (gunType > 0)
        {
            gun = guns[gunType - 1];
        }
        else
        {
            gun = defaultGuns[(int)hero];


        }

        gunSprite.sprite = gun;
    }

    /// <summary>
    /// Same lookup as the overload above, for callers that hold the hero type as a plain int.
    /// </summary>
    public void ChangeGun(int heroType, int gunType)
    {
        Sprite gun;
        if (gunType > 0)
        {
            gun = guns[gunType - 1];
        }
        else
        {
            gun = defaultGuns[heroType];
        }

        gunSprite.sprite = gun;
    }

    public void Fade(float fade, float time, float delay)
    {
        // Animated alpha change that starts after delay seconds; the overload below sets the alpha
        // at once.
        gunSprite.DOFade(fade, time).SetDelay(delay);
    }

    public void Fade(float fade)
    {
        Color color = gunSprite.color;
        color.a = fade;
        gunSprite.color = color;
    }
}
