/*
 * Persistent singleton that keeps each hero's body and gun skin selection, unlocked skins and the
 * count of skin chests in PlayerPrefs. On Start it reads each hero's saved skin indexes, looks up
 * the texture names in the bodySkins and gunSkins arrays and passes them to that hero's HeroSkin.
 * Buying or changing a skin writes PlayerPrefs, updates the HeroSkin, tells ShopManager and plays
 * a sound. Opening a chest picks a random hero and a random body or gun skin, unlocks and equips
 * it, and then spends one chest.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;

public class SkinsManager : MonoBehaviour
{
	/// <summary>
	/// Enum values index the bodySkins and gunSkins name arrays and form part of the PlayerPrefs
	/// keys.
	/// </summary>
	public enum BodySkins
	{
		DefaultSkin = 0,
		BatDogSkin = 1,
		AutobotSkin = 2,
		KnightSkin = 3,
		IronDogSkin = 4,
		KiborgSkin = 5
	}
	public enum GunSkins
	{
		DefaultSkin = 0,
		RedSkin = 1,
		GreenSkin = 2,
		PinkSkin = 3,
		GreenGreySkin = 4,
		GreyGreenSkin = 5
	}
	/// <summary>
	/// Set by the first manager to wake; later copies destroy themselves.
	/// </summary>
	public static SkinsManager Instance;
	public string[] bodySkins;
	public string[] gunSkins;
	[SerializeField]
	private HeroSkin[] heroSkins;
	private List<int> openBodySkins = new List<int>
	{
		1
	};
	private List<int> openGunSkins = new List<int>
	{
		1
	};
	/// <summary>
	/// Loaded from the "chestOfSkins" key in SkinsInitialize; AddChest and OpenChest write every
	/// change back.
	/// </summary>
	private int chestOfSkins;
	public int ChestOfSkins
	{
		get
		{
			return chestOfSkins;
		}
	}
	public List<int> OpenBodySkins
	{
		get
		{
			return openBodySkins;
		}
	}
	public List<int> OpenGunSkins
	{
		get
		{
			return openGunSkins;
		}
	}
	public HeroSkin[] HeroSkins
	{
		get
		{
			return heroSkins;
		}
		set
		{
			heroSkins = value;
		}
	}
	private void Awake()
	{
		CheckDontDestroyOnLoad();
	}
	private void Start()
	{
		SkinsInitialize();
	}
	private void CheckDontDestroyOnLoad()
	{
		// A second manager, for example from reloading the scene, removes itself and returns so
		// Instance keeps pointing at the first one.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		Instance = this;
	}
	public void SkinsInitialize()
	{
		// A hero with no saved choice reads 0 and gets the name at index 0; a saved "BodySkin 2"
		// of 3 gives hero 2 the name bodySkins[3].
		for (int i = 0; i < heroSkins.Length; i++)
		{
			string bodyTextureName = bodySkins[PlayerPrefs.GetInt("BodySkin " + i)];
			string gunTextureName = gunSkins[PlayerPrefs.GetInt("GunSkin " + i)];
			heroSkins[i].Initialize(bodyTextureName, gunTextureName, i);
		}
		chestOfSkins = PlayerPrefs.GetInt("chestOfSkins", 0);
	}
	public void ClearSkins()
	{
		// Only the selection keys are reset here, back to index 0.
		for (int i = 0; i < heroSkins.Length; i++)
		{
			heroSkins[i].ClearSkins();
			PlayerPrefs.SetInt("BodySkin " + i, 0);
			PlayerPrefs.SetInt("GunSkin " + i, 0);
		}
	}
	private void IsHaveSkinsClear(string savingName, string[] skins)
	{
	}
	public void BuyBodySkin(BodySkins newSkin, PlayerControl.PlayerType heroType)
	{
		// Unlock key example: hero 2 buying KnightSkin writes "Hero2HaveBodySkin3" = 1; the
		// analytics category is 0 for body skins and 1 for gun skins.
		PlayerPrefs.SetInt("Hero" + (int)heroType + "HaveBodySkin" + (int)newSkin, 1);
		heroSkins[(int)heroType].openBodySkins.Add((int)newSkin);
		ChangeHeroSkin(newSkin, heroType);
		GameAnalyticsMessageCreator.BuyItem(0, (int)newSkin);
	}
	public void BuyGunSkin(GunSkins newSkin, PlayerControl.PlayerType heroType)
	{
		// Gun unlock keys use "HaveGunSkins", so they never clash with body unlock keys.
		PlayerPrefs.SetInt("Hero" + (int)heroType + "HaveGunSkins" + (int)newSkin, 1);
		heroSkins[(int)heroType].openGunSkins.Add((int)newSkin);
		ChangeGunSkin(newSkin, heroType);
		GameAnalyticsMessageCreator.BuyItem(1, (int)newSkin);
	}
	public void ChangeHeroSkin(BodySkins newSkin, PlayerControl.PlayerType heroType)
	{
		heroSkins[(int)heroType].bodySkin = bodySkins[(int)newSkin];
		// Saved under the same key SkinsInitialize reads, so the choice is restored on the next
		// start.
		PlayerPrefs.SetInt("BodySkin " + (int)heroType, (int)newSkin);
		ShopManager.Instance.ChangeHeroSkin(newSkin, heroType);
		AudioController.PlaySound("ChangeBodySkin");
	}
	public void ChangeGunSkin(GunSkins newSkin, PlayerControl.PlayerType heroType)
	{
		heroSkins[(int)heroType].gunSkin = gunSkins[(int)newSkin];
		PlayerPrefs.SetInt("GunSkin " + (int)heroType, (int)newSkin);
		ShopManager.Instance.ChangeGunSkin(newSkin, heroType);
		AudioController.PlaySound("ChangeGunSkin");
	}
	public void AddChest()
	{
		// Also bumps the level's runner chest counter.
		chestOfSkins++;
		PlayerPrefs.SetInt("chestOfSkins", chestOfSkins);
		LevelManager.Instance.PickUpChestOnRunner++;
	}
	public void OpenChest()
	{
		// No lower bound here; CheckOpenChest returns true only while the count is above zero.
		chestOfSkins--;
		PlayerPrefs.SetInt("chestOfSkins", chestOfSkins);
		GameAnalyticsMessageCreator.OpenChest();
	}
	public bool CheckOpenChest()
	{
		if (chestOfSkins > 0)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// The ref arguments report the result: isBodySkin from a coin flip (Range(0, 2) gives 0 or 1,
	/// and 1 means body), heroType from 0 to 4, and skinTypeNmbr from 0 to 4, one less than the
	/// enum value unlocked.
	/// </summary>
	public void OpenRandomSkin(ref bool isBodySkin, ref int heroType, ref int skinTypeNmbr)
	{
		heroType = UnityEngine.Random.Range(0, 5);
		ShopManager.Instance.ChangeHero(getPlayer(heroType));
		if (UnityEngine.Random.Range(0, 2) == 1)
		{
			isBodySkin = true;
			OpenRandomBodySkin(heroType, ref skinTypeNmbr);
			BuyBodySkin(getBodySkin(skinTypeNmbr), getPlayer(heroType));
		}
		else
		{
			isBodySkin = false;
			OpenRandomGunSkin(heroType, ref skinTypeNmbr);
			BuyGunSkin(getGunSkin(skinTypeNmbr), getPlayer(heroType));
		}
		ShopManager.Instance.RefreshInfo();
		OpenChest();
	}
	private void OpenRandomBodySkin(int heroType, ref int skinTypeNmbr)
	{
		// Range(0, 5) gives 0 to 4; adding 1 skips DefaultSkin, so 2 unlocks index 3, which
		// getBodySkin(2) also maps to KnightSkin.
		skinTypeNmbr = UnityEngine.Random.Range(0, 5);
		PlayerPrefs.SetInt("Hero" + heroType + "HaveBodySkin" + (skinTypeNmbr + 1), 1);
		heroSkins[heroType].openBodySkins.Add(skinTypeNmbr + 1);
		ShopManager.Instance.UnlockBodySkin(skinTypeNmbr + 1);
	}
	private void OpenRandomGunSkin(int heroType, ref int skinTypeNmbr)
	{
		skinTypeNmbr = UnityEngine.Random.Range(0, 5);
		PlayerPrefs.SetInt("Hero" + heroType + "HaveGunSkins" + (skinTypeNmbr + 1), 1);
		heroSkins[heroType].openGunSkins.Add(skinTypeNmbr + 1);
		ShopManager.Instance.UnlockGunSkin(skinTypeNmbr + 1);
	}
	/// <summary>
	/// Maps a zero-based random number to the enum value one higher; anything outside 0 to 4 falls
	/// back to DefaultSkin.
	/// </summary>
	private BodySkins getBodySkin(int skinNmbr)
	{
		switch (skinNmbr)
		{
		case 0:
			return BodySkins.BatDogSkin;
		case 1:
			return BodySkins.AutobotSkin;
		case 2:
			return BodySkins.KnightSkin;
		case 3:
			return BodySkins.IronDogSkin;
		case 4:
			return BodySkins.KiborgSkin;
		default:
			return BodySkins.DefaultSkin;
		}
	}
	private GunSkins getGunSkin(int skinNmbr)
	{
		switch (skinNmbr)
		{
		case 0:
			return GunSkins.RedSkin;
		case 1:
			return GunSkins.GreenSkin;
		case 2:
			return GunSkins.PinkSkin;
		case 3:
			return GunSkins.GreenGreySkin;
		case 4:
			return GunSkins.GreyGreenSkin;
		default:
			return GunSkins.DefaultSkin;
		}
	}
	/// <summary>
	/// Numbers outside 0 to 4 fall back to BlueRescuer.
	/// </summary>
	private PlayerControl.PlayerType getPlayer(int playerNmbr)
	{
		switch (playerNmbr)
		{
		case 0:
			return PlayerControl.PlayerType.BlueRescuer;
		case 1:
			return PlayerControl.PlayerType.OrangeRescuer;
		case 2:
			return PlayerControl.PlayerType.PinkRescuer;
		case 3:
			return PlayerControl.PlayerType.YellowRescuer;
		case 4:
			return PlayerControl.PlayerType.GreenRescuer;
		default:
			return PlayerControl.PlayerType.BlueRescuer;
		}
	}
}
