/*
 * Body-skin page of the shop: each skin slot is marked locked or unlocked from the hero's owned
 * list, the equipped skin is highlighted, and swipes page through the slots.
 */
using UnityEngine;

public class BodySkinsPanel : SkinsPanel
{
    public static BodySkinsPanel Instance;

    private void Awake()
    {
        Instance = this;
    }

    public override void CheckUnlockSkins()
    {
        base.CheckUnlockSkins();

        // Slot 0 is unlocked unconditionally; HeroSkin's saved-skin load starts at index 1, so the
        // first skin never needs to be in openBodySkins.
        skins[0].UnlockSkin(false);

        for (int s = 1; s < skins.Length; s++)
        {
            if (heroSkin.openBodySkins.Contains(s))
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

        // bodySkinNmbr returns 0 when the equipped name is not in the table, so the first slot
        // becomes the active one in that case.
        selectSkin = heroSkin.bodySkinNmbr();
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
        // Swipes are ignored while a skin change is still running; here a left swipe goes forward,
        // the reverse of the gun panel.
        if (!isChangingSkin)
        {
            switch (swipeType)
            {
                case ShopTouchControl.SwipeType.left:
                    NextSkin();

                    break;
                case ShopTouchControl.SwipeType.right:
                    BackSkin();

                    break;
            }
        }
    }
}
