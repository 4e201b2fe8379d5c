/*
 * Shop slot for one body skin: buying, equipping and restyling all act on the hero currently
 * selected in HeroOnShop, through the shop and skins managers.
 */
using UnityEngine;

public class BodySkinInShop : SkinInShop
{
    [SerializeField]
    private SkinsManager.BodySkins skin;

    public override int Skin { get { return (int)skin; } }

    public override void BuySkin()
    {
        shopManager.BuyBodySkin(skin, heroOnShop.SelectedHero, price);
    }

    public override void ChangeSkin()
    {
        skinsManager.ChangeHeroSkin(skin, heroOnShop.SelectedHero);
    }

    public override void ChangeSkinsStyle()
    {
        // Body skins look different for each hero, so the slot picture is picked by the selected
        // hero's numeric type.
        skinImage.sprite = skinsSprite[(int)heroOnShop.SelectedHero];
    }
}
