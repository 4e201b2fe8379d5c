/*
 * Turns on the shop button outline once at start when at least one skin chest is unopened or saved
 * money exceeds 100.
 */
using UnityEngine;

public class ShopButtonEffectsController : MonoBehaviour
{
	[SerializeField]
	private GameObject outline;
	private void Start()
	{
		CheckShowOutline();
	}
	private void CheckShowOutline()
	{
		if (SkinsManager.Instance.ChestOfSkins > 0 || PlayerPrefs.GetInt("HaveMoney") > 100)
		{
			outline.SetActive(true);
		}
	}
}
