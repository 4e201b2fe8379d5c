/*
 * Shows or hides the swipe-hint finger and mirrors that in the static isActive flag, which Awake
 * clears.
 */
using UnityEngine;

public class FingerOnJournal : MonoBehaviour 
{
	public static FingerOnJournal Instance = null;

	[SerializeField]
	private GameObject finger;

	public static bool isActive;

	private void Awake()
	{
		Instance = this;
		isActive = false;
	}

	public void FingerShow()
	{
		finger.SetActive(true);
		isActive = true;
	}

	public void FingerHide()
	{
		finger.SetActive(false);
		isActive = false;
	}
}
