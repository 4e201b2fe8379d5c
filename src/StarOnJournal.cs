/*
 * Journal star whose ActiveStar call switches on the star sprite's game object.
 */
using UnityEngine;

public class StarOnJournal : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer star;
	[SerializeField]
	private SpriteRenderer shadow;
	public void ActiveStar()
	{
		star.gameObject.SetActive(true);
	}
	public void HideStar()
	{
	}
}
