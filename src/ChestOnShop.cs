/*
 * Runs the chest-opening sequence in the shop. After the skins manager approves an open, the chest
 * is shown; from then on its Spine animation drives the flow: the ShowSkin event rolls a random
 * skin and reveals it, and the end of ChestOpening switches to the looping ChestOpened animation
 * and, one second later, hides the skin and then the chest. The chest count text and the chest
 * button are refreshed right after each roll.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using DG.Tweening;
using OBTAVEL;

public partial class ChestOnShop : MonoBehaviour
{
    public static ChestOnShop Instance;

    [SerializeField]
    private Text chestValueText;

    [SerializeField]
    private SkeletonAnimation mainChest;

    [SerializeField]
    private float chestShowTime, skinsShowTime;
    [SerializeField]
    private Ease chestShowEase, chestHideEase, skinsShowEase, skinsHideEase;

    [SerializeField]
    private SkinsInChest[] bodySkins;
    [SerializeField]
    private SkinsInChest gunSkins;
    [SerializeField]
    private SpriteRenderer fadeSprite;

    private SkinsManager skinsManager;
    private ShopUIManager UI_Manager;
    private SkinsInChest openedSkin;
    /// <summary>
    /// Makes the Spine handlers attach once only, so repeated openings do not add the same handler
    /// again and roll more than one skin per opening.
    /// </summary>
    private bool isFirstOpen = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        skinsManager = SkinsManager.Instance;
        UI_Manager = ShopUIManager.Instance;

        InitializeChestValues();
    }

    void OnDisable()
    {
        EventsUnsubscribe();
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // The roll happens at the ShowSkin point inside the animation, not at the moment the chest
        // is tapped.
        if (e.data.name == "ShowSkin")
        {
            RandomSkin();
        }
    }

    public void CheckOpenChest()
    {
        // When the skins manager refuses the open, nothing further happens here.
        if (skinsManager.CheckOpenChest())
        {
            ShowChest();
        }
    }

    private void InitializeChestValues()
    {
        chestValueText.text = skinsManager.ChestOfSkins.ToString();
    }

    private void EventsSubscribe()
    {
        if (isFirstOpen)
        {
            mainChest.state.Event += State_Event;
            mainChest.state.Complete += State_Complete;

            isFirstOpen = false;
        }
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        // Complete fires for every finished track, including each loop of ChestOpened, so only the
        // one-shot ChestOpening moves the sequence on.
        if(trackEntry.animation.name == "ChestOpening")
        {
            mainChest.state.SetAnimation(0, "ChestOpened", true);
            // The skin stays on view for one second with the chest open; the false argument makes
            // the delay follow the game's time scale.
            DOVirtual.DelayedCall(1, CloseSkin, false);
        }
    }

    private void EventsUnsubscribe()
    {
        if (mainChest.gameObject.activeSelf)
        {
            mainChest.state.Event -= State_Event;
            mainChest.state.Complete -= State_Complete;
        }
    }

    private void OpenChest()
    {
        mainChest.state.SetAnimation(0, "ChestOpening", false);
        AudioController.PlaySound("OpenChest");
    }

    /// <summary>
    /// The manager fills all three ref values; the chest counter and the chest button are refreshed
    /// right after because the roll spends a chest.
    /// </summary>
    private void RandomSkin()
    {
        bool isBodySkin = false;
        int heroTypeNmbr = 0;
        int skinTypeNmbr = 0;

        skinsManager.OpenRandomSkin(ref isBodySkin, ref heroTypeNmbr, ref skinTypeNmbr);

        InitializeChestValues();
        ChestButtonOnShop.Instance.Initialize();

        // heroTypeNmbr picks which hero's body-skin element is shown, while all gun skins share
        // one element, so the hero index is not used for guns.
        if (isBodySkin)
        {
            openedSkin = bodySkins[heroTypeNmbr];
        }
        else
        {
            openedSkin = gunSkins;
        }

        OpenSkin(skinTypeNmbr);
    }

    private void OpenSkin(int skinTypeNmbr)
    {
        // The element is set to the rolled skin before it is activated and animated in, so it
        // appears already showing that skin.
        openedSkin.SetSkin(skinTypeNmbr);
        openedSkin.gameObject.SetActive(true);
        openedSkin.ShowSkin(skinsShowEase, skinsShowTime);
    }

    private void CloseSkin()
    {
        // The hide tween reuses skinsShowTime as its length; the element is deactivated and the
        // chest hidden only after it completes, so the chest goes away after the skin.
        openedSkin.CloseSkin(skinsHideEase, skinsShowTime).OnComplete(() => 
        {
            openedSkin.gameObject.SetActive(false);
            HideChest();
        });
    }

    void OpenChestAfterShow()
    {
        OpenChest();
    }

    void HideChestAfterOpen()
    {
        // The chest is reset to Idle before it is deactivated so it starts from that pose next
        // time; then control returns: the main buttons work again and the chest button accepts
        // taps.
        mainChest.state.SetAnimation(0, "Idle", false);
        mainChest.gameObject.SetActive(false);
        UI_Manager.MainButtonsInteractable(true);
        ChestButtonOnShop.Instance.isOpening = false;
    }

    void FadeSetActive()
    {
        fadeSprite.gameObject.SetActive(false);
    }
}
