/*
 * Shop slot for one gun skin, acting on the hero selected in HeroOnShop through the shop and skins
 * managers.
 */
using UnityEngine;


public class GunSkinInShop : SkinInShop
{
    [SerializeField]
	private SkinsManager.GunSkins skin;

    public override int Skin { get { return (int)skin; } }

    public override void BuySkin()
    {
        shopManager.BuyGunSkin(skin, heroOnShop.SelectedHero, price);
    }

    public override void ChangeSkin()
    {
        skinsManager.ChangeGunSkin(skin, heroOnShop.SelectedHero);
    }

    public override void ChangeSkinsStyle()
    {
        // Only skin 0, the default gun, differs per hero, so only that slot's picture follows the
        // selected hero.
        if ((int)skin == 0)
        {
            skinImage.sprite = skinsSprite[(int)heroOnShop.SelectedHero];
        }
    }
}
