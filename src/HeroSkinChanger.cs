using UnityEngine;
using Spine.Unity;
using FenveFen;

public class HeroSkinChanger : MonoBehaviour
{
    [SerializeField]
    private PlayerControl.PlayerType heroType;
    [SerializeField]
    private SkeletonAnimation heroAnimation;

    [SerializeField]
    private GunInHero gunAnimation;

    void Start()
    {
        SetSkin();
    }

    /// <summary>
    /// The body skin is applied by name, the gun by index derived from its name.
    /// </summary>
    void SetSkin()
    {
        // Sets the skeleton's attachment to the one with the name of the new skin's name
        heroAnimation.skeleton.SetSkin(SkinsManager.Instance.HeroSkins[(int)heroType].bodySkin);
        gunAnimation.ChangeGun(heroType, SkinsManager.Instance.HeroSkins[(int)heroType].gunSkinNmbr());
    }
}
