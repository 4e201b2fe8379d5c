using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One entry of a skins carousel: the skin's picture with its buttons. A locked entry shows the buy
/// button with the price (BuySkin), an unlocked one the equip button (ChangeSkin). Entries slide
/// in and out by moveDistance with ShopManager's skin move time and ease; the buttons fade in after
/// the slide with its buttons time and ease.
/// </summary>
public abstract class SkinInShop : MonoBehaviour
{
    [SerializeField]
    protected int price;
    [SerializeField]
    protected Image skinImage;
    /// <summary>
    /// The skin's picture per hero, indexed by the PlayerType value.
    /// </summary>
    [SerializeField]
    protected Sprite[] skinsSprite;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject changeButton;
    [SerializeField]
    private ShopButtonsControl buttonsControl;
    [SerializeField]
    private float moveDistance;

    protected ShopManager shopManager;
    protected SkinsManager skinsManager;
    protected HeroOnShop heroOnShop;

    private Vector3 centerPos;
    private Tween moveTween;

    public abstract int Skin { get; }

    public abstract void BuySkin();

    public abstract void ChangeSkin();

    public abstract void ChangeSkinsStyle();

    /// <summary>
    /// Called by the panel in its Start, while the entry still stands where the scene put it: that
    /// place is the centre of the carousel.
    /// </summary>
    public void VariableInitialize()
    {
        shopManager = ShopManager.Instance;
        skinsManager = SkinsManager.Instance;
        heroOnShop = HeroOnShop.Instance;

        centerPos = transform.localPosition;
        priceText.text = price.ToString();
    }

    /// <summary>
    /// Slides toward the left: true brings the entry in from the right to the centre, false takes
    /// it out from the centre to the left and turns it off.
    /// </summary>
    public Tween Back(bool show)
    {
        return Move(show, -1f);
    }

    /// <summary>
    /// Slides toward the right: true brings the entry in from the left, false takes it out to the
    /// right.
    /// </summary>
    public Tween Next(bool show)
    {
        return Move(show, 1f);
    }

    private Tween Move(bool show, float side)
    {
        TweenController.TweenKill(moveTween);
        Vector3 shift = Vector3.right * moveDistance * side;

        if (show)
        {
            gameObject.SetActive(true);
            transform.localPosition = centerPos - shift;
            buttonsControl.InitState();
            buttonsControl.ButtonPanelFade(1f, shopManager.buttonsInSkinMoveTime, shopManager.buttonsInSkinMoveEasing, shopManager.skinMoveTime);
            moveTween = transform.DOLocalMove(centerPos, shopManager.skinMoveTime).SetEase(shopManager.skinMoveEasing);
        }
        else
        {
            buttonsControl.ButtonPanelFade(0f, shopManager.buttonsInSkinMoveTime, shopManager.buttonsInSkinMoveEasing, 0f);
            moveTween = transform.DOLocalMove(centerPos + shift, shopManager.skinMoveTime).SetEase(shopManager.skinMoveEasing).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        return moveTween;
    }

    /// <summary>
    /// true when bought now: the equip button fades in; false when read from the save: at once.
    /// </summary>
    public void UnlockSkin(bool withEffect)
    {
        buyButton.SetActive(false);
        changeButton.SetActive(true);

        if (withEffect)
        {
            buttonsControl.InitState();
            buttonsControl.ButtonPanelFade(1f, shopManager.buttonsInSkinMoveTime, shopManager.buttonsInSkinMoveEasing, 0f);
        }
    }

    public void LockSkin()
    {
        buyButton.SetActive(true);
        changeButton.SetActive(false);
    }

    /// <summary>
    /// An entry that is not shown: back at the centre with its buttons clear, ready to slide in.
    /// </summary>
    public void InitState()
    {
        TweenController.TweenKill(moveTween);
        transform.localPosition = centerPos;
        buttonsControl.InitState();
    }

    /// <summary>
    /// The shown entry: on at the centre with its buttons visible.
    /// </summary>
    public void Activate()
    {
        TweenController.TweenKill(moveTween);
        gameObject.SetActive(true);
        transform.localPosition = centerPos;
        buttonsControl.ActiveState();
    }
}
