/*
 * Coordinates the shop scene: starts its music and looping smog sound, caches the skin, UI and
 * preview-hero singletons, and runs a two-step purchase. BuyBodySkin or BuyGunSkin checks the
 * price and, if affordable, opens the confirm panel and remembers the pending item. Buy then
 * records the purchase, unlocks the item in its panel, deducts the money and closes the panel.
 * Hero switches notify listeners through the static OnHeroChange event.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is set before any Start runs; if several instances exist, the last
    /// one to wake is kept.
    /// </summary>
    public static ShopManager Instance;
    public delegate void CallBack();
    public static event CallBack OnHeroChange;
    [SerializeField] MoneyManager moneyManager;
    [SerializeField] float alarmTime;
    [SerializeField] SkinsPanel bodySkinsPanel;
    [SerializeField] SkinsPanel gunSkinsPanel;
    [SerializeField] HeroIconInShop[] heroIcons;
    public float skinMoveTime;
    public Ease skinMoveEasing;
    public float buttonsInSkinMoveTime;
    public Ease buttonsInSkinMoveEasing;
    ShopUIManager shopUIManager;
    SkinsManager skinsManager;
    HeroOnShop heroOnShop;
    public HeroIconInShop activeHeroIcon;
    /// <summary>
    /// Hero type passed to SkinsManager when a purchase is confirmed; set by ChangeHeroSkin and
    /// ChangeHeroType.
    /// </summary>
    PlayerControl.PlayerType selectHeroType;
    /// <summary>
    /// Pending-purchase state shared with Buy: isBuyBodySkin selects whether buyingBodySkin or
    /// buyingGunSkin is used, and buyingItemPrice is the amount deducted.
    /// </summary>
    SkinsManager.BodySkins buyingBodySkin;
    SkinsManager.GunSkins buyingGunSkin;
    bool isBuyBodySkin;
    int buyingItemPrice;
    [SerializeField] AudioSource smogAudSrs;

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        AudioController.PlayMusic("ShopBacgroundMusic", null);
        AudioController.PlayStream(smogAudSrs, LanguageAudio.GetSoundByName("ShopSmogSound", true), true);
        GameAnalyticsMessageCreator.OpenShop();
        // Cached in Start, after every Awake in the scene has run, so singletons assigned in Awake
        // are available here.
        skinsManager = SkinsManager.Instance;
        shopUIManager = ShopUIManager.Instance;
        heroOnShop = HeroOnShop.Instance;
    }
     

    public void BuyBodySkin(SkinsManager.BodySkins newSkin, PlayerControl.PlayerType heroType, int price)
    {
        // When affordable, only the confirm panel opens and the item is remembered; no money is
        // taken until Buy. Otherwise moneyManager.Alarm is called with alarmTime.
        if (moneyManager.CheckBuy(price))
        {
            shopUIManager.MenuActive(ShopUIManager.Panels.ApplyBuyPanel, ShopUIManager.MenuShowTime.Fast);
            buyingItemPrice = price;
            buyingBodySkin = newSkin;
            isBuyBodySkin = true;
        }
        else
        {
            moneyManager.Alarm(alarmTime);
        }
    }

    public void BuyGunSkin(SkinsManager.GunSkins newSkin, PlayerControl.PlayerType heroType, int price)
    {
        if (moneyManager.CheckBuy(price))
        {
            shopUIManager.MenuActive(ShopUIManager.Panels.ApplyBuyPanel, ShopUIManager.MenuShowTime.Fast);
            buyingItemPrice = price;
            buyingGunSkin = newSkin;
            isBuyBodySkin = false;
        }
        else
        {
            moneyManager.Alarm(alarmTime);
        }
    }

    public void ChangeHeroSkin(SkinsManager.BodySkins newSkin, PlayerControl.PlayerType heroType)
    {
        selectHeroType = heroType;
        // The preview hero receives the enum member's name, while the icon receives its numeric
        // value.
        HeroOnShop.Instance.ChangeSkin(newSkin.ToString());
        activeHeroIcon.ChangeBodySkin((int)newSkin);
        
    }

    public void ChangeGunSkin(SkinsManager.GunSkins newSkin, PlayerControl.PlayerType heroType)
    {
        
        HeroOnShop.Instance.ChangeGun((int)newSkin);
        activeHeroIcon.ChangeGunSkin((int)newSkin);
    }

    /// <summary>
    /// Relies on a preceding successful BuyBodySkin or BuyGunSkin to have set the pending item and
    /// price; after deducting money it closes the confirm panel through CancelBuy.
    /// </summary>
    public void Buy()
    {
        if (isBuyBodySkin)
        {
            skinsManager.BuyBodySkin(buyingBodySkin, selectHeroType);
            bodySkinsPanel.UnlockSkin((int)buyingBodySkin);
        }
        else
        {
            skinsManager.BuyGunSkin(buyingGunSkin, selectHeroType);
            gunSkinsPanel.UnlockSkin((int)buyingGunSkin);
        }

        moneyManager.TakeMoneyOut(buyingItemPrice);     
        CancelBuy();
    }

    public void UnlockBodySkin(int skinNmbr)
    {
        bodySkinsPanel.UnlockSkin(skinNmbr);
    }

    public void UnlockGunSkin(int skinNmbr)
    {
        gunSkinsPanel.UnlockSkin(skinNmbr);
    }

    /// <summary>
    /// Raises OnHeroChange without switching hero so listeners can refresh; the null check skips
    /// the call when nobody has subscribed.
    /// </summary>
    public void RefreshInfo()
    {
        if (ShopManager.OnHeroChange != null)
        {
            ShopManager.OnHeroChange();
        }
    }

    public void CancelBuy()
    {
        shopUIManager.MenuDisactive(ShopUIManager.Panels.ApplyBuyPanel, ShopUIManager.MenuShowTime.Fast);
    }

    public void ChangeHeroType(PlayerControl.PlayerType playerType)
    {
        AudioController.PlaySound("ChangeHero");
        selectHeroType = playerType;
        // The stored type is updated and the preview skeleton swapped before listeners are
        // notified.
        heroOnShop.ChangeSkeleton(playerType);
        if (ShopManager.OnHeroChange != null)
        {
            ShopManager.OnHeroChange();
        }
    }

    public void ChangeHero(PlayerControl.PlayerType playerType)
    {
        // The enum's numeric value indexes heroIcons, so icons must be ordered like PlayerType; a
        // value beyond the array throws IndexOutOfRangeException.
        heroIcons[(int)playerType].SelectHero();       
    }
}
