/*
 * Per-hero skin data: the names of the equipped body and gun skins and the indices of owned skins
 * of each kind. Indices are positions in SkinsManager's bodySkins and gunSkins name arrays;
 * ownership is saved in PlayerPrefs as one int per hero, kind and index, with 1 meaning owned.
 * Initialize has to run before the owned lists are filled or cleared, since it sets the hero type
 * those keys use.
 */
using System.Collections.Generic;

[System.Serializable]
public class HeroSkin
{
	private int heroType;

	public string bodySkin = "DefaultSkin";
	public string gunSkin = "DefaultSkin";

    public List<int> openBodySkins = new List<int>();
    public List<int> openGunSkins = new List<int>();

	/// <summary>
	/// Linear search of the name table; an unknown name gives 0, the same result as the first
	/// entry.
	/// </summary>
	public int bodySkinNmbr()
	{
		var skinsManager = SkinsManager.Instance;

		for (int s = 0; s < skinsManager.bodySkins.Length; s++)
		{
			if(bodySkin == skinsManager.bodySkins[s])
			{
				return s;
			}
		}

		return 0;
	}

	public int gunSkinNmbr()
	{
        var skinsManager = SkinsManager.Instance;

		for (int s = 0; s < skinsManager.gunSkins.Length; s++)
		{
			if (gunSkin == skinsManager.gunSkins[s])
			{
				return s;
			}
		}

		return 0;
	}

	public void Initialize(string selectedBodySkin, string selectedGunSkin, int playerType)
	{
		heroType = playerType;
		bodySkin = selectedBodySkin;
		gunSkin = selectedGunSkin;
        InitializeOpenSkins();
	}

    private void InitializeOpenSkins()
    {
        IsHaveSkinsInitialize("HaveBodySkin", SkinsManager.Instance.bodySkins, ref openBodySkins);
        IsHaveSkinsInitialize("HaveGunSkins", SkinsManager.Instance.gunSkins, ref openGunSkins);
    }

    /// <summary>
    /// Index 0 is never read, so the first skin has no saved flag; for example hero 2, body index 3
    /// reads the key "Hero2HaveBodySkin3". The list is appended to and not cleared first, so a
    /// second call adds duplicate indices.
    /// </summary>
    private void IsHaveSkinsInitialize(string savingName, string[] skins, ref List<int> openSkinsList)
    {
        for (int s = 1; s < skins.Length; s++)
        {
            int isHave = UnityEngine.PlayerPrefs.GetInt("Hero" + heroType + savingName + s, 0);
            if (isHave == 1)
            {
                openSkinsList.Add(s);
            }
        }
    }

    public void ClearSkins()
    {
        IsHaveSkinsClear("HaveBodySkin", SkinsManager.Instance.bodySkins, ref openBodySkins);
        IsHaveSkinsClear("HaveGunSkins", SkinsManager.Instance.gunSkins, ref openGunSkins);
    }

    /// <summary>
    /// Resets every saved flag from index 1 upward to 0 and empties the list; the equipped skin
    /// names are left unchanged.
    /// </summary>
    public void IsHaveSkinsClear(string savingName, string[] skins, ref List<int> openSkinsList)
    {
        for (int s = 1; s < skins.Length; s++)
        {
            UnityEngine.PlayerPrefs.SetInt("Hero" + heroType + savingName + s, 0);
        }
        openSkinsList.Clear();
    }
}
