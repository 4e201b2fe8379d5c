/*
 * Gun-skin page of the shop: each skin slot is marked locked or unlocked from the hero's owned gun
 * list, the equipped gun is highlighted, and swipes page through the slots.
 */
using UnityEngine;

public class GunSkinsPanel : SkinsPanel
{
    public static GunSkinsPanel Instance;

    private void Awake()
    {
        Instance = this;
    }

    public override void CheckUnlockSkins()
    {
        base.CheckUnlockSkins();

        // Slot 0 is unlocked unconditionally; HeroSkin's saved-skin load starts at index 1, so the
        // first gun never needs to be in openGunSkins.
        skins[0].UnlockSkin(false);

        for (int s = 1; s < skins.Length; s++)
        {
            if (heroSkin.openGunSkins.Contains(s))
            {
                skins[s].UnlockSkin(false);
            }
            else
            {
                skins[s].LockSkin();
            }
        }
    }

    protected override void ChangeSkinsStyle()
    {
        base.ChangeSkinsStyle();

        // gunSkinNmbr returns 0 when the equipped name is not in the table, so the first slot
        // becomes the active one in that case.
        selectSkin = heroSkin.gunSkinNmbr();
        for (int s = 0; s < skins.Length; s++)
        {
            if (s != selectSkin)
            {
                skins[s].InitState();
            }
        }
        skins[selectSkin].Activate();
    }

    protected override void CheckSwipe(ShopTouchControl.SwipeType swipeType)
    {
        // Swipes are ignored while a skin change runs; the direction mapping is the reverse of the
        // body panel, so a right swipe goes forward.
        if (!isChangingSkin)
        {
            switch (swipeType)
            {
                case ShopTouchControl.SwipeType.right:
                    NextSkin();

                    break;
                case ShopTouchControl.SwipeType.left:
                    BackSkin();

                    break;
            }
        }
    }
}
