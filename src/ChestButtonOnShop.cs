/*
 * Tappable chest button in the shop. A tap counts only when the press and the release both land on
 * this object, and it then asks ChestOnShop to try opening a chest; the idle animation shows
 * whether any chests are left.
 */
using UnityEngine;
using Spine.Unity;

public class ChestButtonOnShop : MonoBehaviour
{
    public static ChestButtonOnShop Instance;

    [SerializeField]
    private SkeletonAnimation chestAnimation;

    private GameObject pickedObject;
    public bool isOpening;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // 'Idle' plays while at least one chest remains, 'Idle2' when the count is zero or below;
        // ChestOnShop calls this again after each roll so the look follows the new count.
        if (SkinsManager.Instance.ChestOfSkins > 0)
        {
            chestAnimation.state.SetAnimation(0, "Idle", true);
        }
        else
        {
            chestAnimation.state.SetAnimation(0, "Idle2", true);
        }
    }

    private void OnEnable()
    {
        EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;
        EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
    }

    private void EasyTouch_On_TouchStart(Gesture gesture)
    {
        print(gesture.pickedObject);

        if (gesture.pickedObject == gameObject)
        {
            pickedObject = gameObject;
        }
    }

    private void EasyTouch_On_TouchUp(Gesture gesture)
    {
        // pickedObject records that the touch began on the chest, so a drag that only ends here
        // does not count; isOpening blocks further taps until ChestOnShop clears it after hiding
        // the chest.
        if (gesture.pickedObject == gameObject && pickedObject == gameObject
            && !isOpening)
        {
            Pick();
        }
    }

    private void Pick()
    {
        ChestOnShop.Instance.CheckOpenChest();

        // Cleared so the next tap must start on the button again.
        pickedObject = null;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
        EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
    }
}
