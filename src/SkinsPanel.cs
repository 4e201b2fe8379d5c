/*
 * Base shop panel that shows the selected hero's skins as a carousel of SkinInShop items. On Start
 * it caches the shop, skin and hero singletons, initializes each item and builds the view. It
 * rebuilds the view whenever ShopManager reports a hero change. Arrows step the selection with
 * wraparound and stay locked until the entering item's tween completes. Swipes reach the
 * overridable CheckSwipe only while ShopUIManager has touch enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL;

public class SkinsPanel : MonoBehaviour
{
	[SerializeField]
	protected SkinInShop[] skins;
	[SerializeField]
	private Button[] arrows;
	[SerializeField]
	private ShopSwipeControl swipeChecker;
	protected ShopManager shopManager;
	protected SkinsManager skinsManager;
	protected HeroSkin heroSkin;
	protected HeroOnShop heroOnShop;
	protected int selectSkin;
	private Tween movingTween;
	protected bool isChangingSkin;
	/// <summary>
	/// Records whether CheckSwipe is attached to swipeChecker, so OnDisable detaches it only when
	/// it is.
	/// </summary>
	private bool isTouchSubscribe;
	private void Start()
	{
		shopManager = ShopManager.Instance;
		skinsManager = SkinsManager.Instance;
		heroOnShop = HeroOnShop.Instance;
		SkinsVariableInit();
		ChangeSkinsStyle();
		CheckUnlockSkins();
	}
	private void OnEnable()
	{
		ShopManager.OnHeroChange += ChangeSkinsStyle;
		ShopUIManager.touchEnable += CheckTouchSubscribe;
	}
	private void OnDisable()
	{
		ShopManager.OnHeroChange -= ChangeSkinsStyle;
		ShopUIManager.touchEnable -= CheckTouchSubscribe;
		if (isTouchSubscribe)
		{
			TouchUnsubscribe();
		}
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
		swipeChecker.touch += CheckSwipe;
		isTouchSubscribe = true;
	}
	private void TouchUnsubscribe()
	{
		swipeChecker.touch -= CheckSwipe;
		isTouchSubscribe = false;
	}
	private void SkinsVariableInit()
	{
		for (int i = 0; i < skins.Length; i++)
		{
			skins[i].VariableInitialize();
		}
	}
	public virtual void CheckUnlockSkins()
	{
	}
	protected virtual void ChangeSkinsStyle()
	{
		// The selected hero's enum value indexes SkinsManager.HeroSkins, so both lists must be in
		// the same order.
		heroSkin = skinsManager.HeroSkins[(int)heroOnShop.SelectedHero];
		CheckUnlockSkins();
		for (int i = 0; i < skins.Length; i++)
		{
			skins[i].ChangeSkinsStyle();
			skins[i].gameObject.SetActive(false);
		}
	}
	protected virtual void CheckSwipe(ShopTouchControl.SwipeType swipeType)
	{
	}
	public void NextSkin()
	{
		AudioController.PlaySound("NextSkin");
		// The outgoing item animates away first; with three items, going forward from index 2
		// wraps to 0.
		skins[selectSkin].Back(false);
		selectSkin++;
		if (selectSkin == skins.Length)
		{
			selectSkin = 0;
		}
		// isChangingSkin and the disabled arrows block further steps until the tween's OnComplete
		// clears them.
		isChangingSkin = true;
		ArrowsInteractable(false);
		movingTween = skins[selectSkin].Back(true);
		movingTween.OnComplete(delegate
		{
			ArrowsInteractable(true);
			isChangingSkin = false;
		});
	}
	public void BackSkin()
	{
		AudioController.PlaySound("NextSkin");
		// Mirrors NextSkin, wrapping from index 0 to the last item.
		skins[selectSkin].Next(false);
		selectSkin--;
		if (selectSkin == -1)
		{
			selectSkin = skins.Length - 1;
		}
		isChangingSkin = true;
		ArrowsInteractable(false);
		movingTween = skins[selectSkin].Next(true);
		movingTween.OnComplete(delegate
		{
			ArrowsInteractable(true);
			isChangingSkin = false;
		});
	}
	private void ArrowsInteractable(bool interactable)
	{
		for (int i = 0; i < arrows.Length; i++)
		{
			arrows[i].interactable = interactable;
		}
	}
	public void UnlockSkin(int skin)
	{
		skins[skin].UnlockSkin(true);
	}
}
