/*
 * Hero selection icon in the shop that shows that hero's equipped body and gun skins. A static
 * field shared by all icons tracks the selected one: selecting an icon outlines it, enlarges it
 * and disables its button, while the previously selected icon shrinks back and becomes clickable
 * again once the shrink ends. The BlueRescuer icon selects itself at start without telling the
 * shop manager to switch heroes.
 */
using UnityEngine;
using UnityEngine.UI;
using FenveFen;
using DG.Tweening;

public class HeroIconInShop : MonoBehaviour
{
    /// <summary>
    /// Shared by every icon and holds the one currently enlarged; it is null until the first
    /// selection.
    /// </summary>
    private static HeroIconInShop selectedHeroIcon;

    [SerializeField]
    private PlayerControl.PlayerType playerType;

    [SerializeField]
    private Vector2 sizeOnSelectState;

    [SerializeField]
    private GameObject outline;

    [SerializeField]
    private Image bodySkinImage;

    [SerializeField]
    private Sprite[] bodySkins;

    [SerializeField]
    private Image gunSkinImage;

    [SerializeField]
    private Sprite[] gunSkins;

    private Vector2 sizeOnDefaultState;

    private RectTransform buttonTranform;

    private Button button;

    private ShopManager shopManager;

    private Tween changeSizeTween;
    /// <summary>
    /// True while the grow tween is still running, so DefaultState knows to kill it before
    /// shrinking.
    /// </summary>
    private bool isChangedSize;

    [SerializeField]
    private float changeSizeTime = 0.5f;

    void Start ()
    {
        buttonTranform = GetComponent<RectTransform>();
        button = GetComponent<Button>();
        // Captured before any tween runs, so the shrink target is the size set in the scene.
        sizeOnDefaultState = buttonTranform.sizeDelta;

        shopManager = ShopManager.Instance;

        // BlueRescuer is also the hero HeroOnShop loads at startup, so only the visual selection
        // is applied here; it must come after the component lookups above, which AssignmentIcon
        // uses.
        if(playerType == PlayerControl.PlayerType.BlueRescuer)
        {
            AssignmentIcon();
        }

        InitState();
    }

    private void InitState()
    {
        // The sprite arrays are read at the positions of SkinsManager's name tables, because these
        // numbers come from HeroSkin's name lookups; an unknown name gives index 0.
        int bodyNmbr = SkinsManager.Instance.HeroSkins[(int)playerType].bodySkinNmbr();
        int gunNmbr = SkinsManager.Instance.HeroSkins[(int)playerType].gunSkinNmbr();

        Sprite bodySkin = bodySkins[bodyNmbr];
        Sprite gunSkin = gunSkins[gunNmbr];

        bodySkinImage.sprite = bodySkin;
        gunSkinImage.sprite = gunSkin;
    }

    public void ChangeBodySkin(int skinNmbr)
    {
        bodySkinImage.sprite = bodySkins[skinNmbr];
    }

    public void ChangeGunSkin(int skinNmbr)
    {
        gunSkinImage.sprite = gunSkins[skinNmbr];
    }

    public void SelectHero()
    {
        AssignmentIcon();

        shopManager.ChangeHeroType(playerType);
    }

    void AssignmentIcon()
    {
        outline.SetActive(true);

        // Re-selecting the current icon leaves it as is instead of shrinking it.
        if (selectedHeroIcon != null && selectedHeroIcon != this)
        {
            selectedHeroIcon.DefaultState();
        }

        isChangedSize = true;
        selectedHeroIcon = this;
        // The selected icon cannot be clicked again until another icon takes over.
        button.interactable = false;
        changeSizeTween = buttonTranform.DOSizeDelta(sizeOnSelectState, changeSizeTime);
        changeSizeTween.OnComplete(() => 
            {
                isChangedSize = false;
            });

        shopManager.activeHeroIcon = this;
    }

    void DefaultState()
    {
        outline.SetActive(false);

        if (isChangedSize)
        {
            // Stops an unfinished grow so it cannot keep enlarging the icon once the shrink
            // starts.
            TweenController.TweenKill(changeSizeTween);
            isChangedSize = false;
        }

        changeSizeTween = buttonTranform.DOSizeDelta(sizeOnDefaultState, changeSizeTime);
        changeSizeTween.OnComplete(() =>
            {
                // The icon becomes clickable only after it has fully shrunk back.
                button.interactable = true;
            });
    }
}
