/*
 * Shows the hero the shop has selected: the Spine skeleton data is swapped per hero, that hero's
 * saved body skin and gun are applied, and the gun is positioned for that hero. Tapping the hero
 * cycles through a list of animations. Tap input is switched on and off by ShopUIManager's
 * touchEnable event, and isTouchSubscribe records whether the tap handler is attached so OnDisable
 * can remove it.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class HeroOnShop : MonoBehaviour
{
    public static HeroOnShop Instance;

    [SerializeField]
    private SkeletonAnimation mainSkeletonAnimation;

    [SerializeField]
    private SkeletonDataAsset[] mainSkeletons;

    [SerializeField]
    private GunInHero gun;
    [SerializeField]
    private GunRotationChanger gunRotationChanger;

    [SerializeField]
    private string[] animations;

    private PlayerControl.PlayerType selectedHero;
    public PlayerControl.PlayerType SelectedHero { get { return selectedHero; } }

    private SkinsManager skinsManager;

    private int curentAnimation;

    private bool isTouchSubscribe;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        skinsManager = SkinsManager.Instance;

        ActiveHeroInitialize();
    }

    private void OnEnable()
    {
        ShopUIManager.touchEnable += CheckTouchSubscribe;
    }

    private void OnDisable()
    {
        // The tap handler is removed only if attached; the touchEnable handler is attached in
        // every OnEnable, so it is always removed.
        if (isTouchSubscribe)
        {
            EasyTouch.On_TouchStart -= On_TouchStart;
        }
        ShopUIManager.touchEnable -= CheckTouchSubscribe;
    }

    private void CheckTouchSubscribe(bool touch)
    {
        if (touch)
        {
            TouchSubscribe();
        }
        else
        {
            TouchUnsubscribe();
        }
    }

    private void TouchSubscribe()
    {
        EasyTouch.On_TouchStart += On_TouchStart;

        isTouchSubscribe = true;
    }

    private void TouchUnsubscribe()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;

        isTouchSubscribe = false;
    }

    private void ActiveHeroInitialize()
    {
        ChangeSkeleton(PlayerControl.PlayerType.BlueRescuer);
    }

    public void ChangeSkeleton(PlayerControl.PlayerType playerType)
    {
        // Assigning the data asset alone does not rebuild the skeleton; Initialize(true) recreates
        // the skeleton and its state, so the skin and Idle animation must be set after it.
        mainSkeletonAnimation.skeletonDataAsset = mainSkeletons[(int)playerType];
        mainSkeletonAnimation.Initialize(true);
        mainSkeletonAnimation.skeleton.SetSkin(skinsManager.HeroSkins[(int)playerType].bodySkin);
        mainSkeletonAnimation.state.SetAnimation(0, "Idle", true);

        selectedHero = playerType;
        // Restarts the tap cycle, so the first tap after a hero change plays animations[1].
        curentAnimation = 0;

        gun.ChangeGun(playerType, skinsManager.HeroSkins[(int)playerType].gunSkinNmbr());
        gunRotationChanger.ChangeRotation(playerType);
    }

    public void ChangeSkin(string skin)
    {
        mainSkeletonAnimation.skeleton.SetSkin(skin);
    }

    public void ChangeGun(int gunSkinNmbr)
    {
        // Passing selectedHero makes gun 0 resolve to this hero's own default sprite.
        gun.ChangeGun(selectedHero, gunSkinNmbr);
    }

    private void On_TouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            NextAnimation();
        }
    }

    private void NextAnimation()
    {
        curentAnimation++;

        // Wraps the index around: with 3 animations, taps go 1, 2, 0, 1 and so on.
        if (curentAnimation == animations.Length)
        {
            curentAnimation = 0;
        }
        mainSkeletonAnimation.state.SetAnimation(0, animations[curentAnimation], true);
    }
}
