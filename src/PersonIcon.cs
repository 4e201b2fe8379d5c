/*
 * Controls a character icon and its splint images. The icon fades in fully on activation, or shows
 * at standby alpha as the next character. On deactivation it fades out and then hides, and the
 * splints fade back to their starting alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PersonIcon : MonoBehaviour
{
	private Tween fadeTween;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Sprite[] persIcons;

	[SerializeField]
	private Image[] splints;

	private float splintFadeTime;

	private float iconStandbyFade;

	private float defaultSplintFade;

	private void Start()
	{
		defaultSplintFade = splints[0].color.a;
		splintFadeTime = UIManager.Instance.SplintFadeTime;
		iconStandbyFade = UIManager.Instance.IconStandbyFade;
	}

	/// <summary>
	/// This only makes the icon fully transparent.
	/// </summary>
	public void InitStateIcons(int iconNmbr)
	{
		Color color = icon.color;
		color.a = 0f;
		icon.color = color;
	}

	public void ActivatePersonIcon(int persNmbr)
	{
		// Killing the pending fade-out keeps its OnComplete from hiding the icon that is being
		// shown again.
		TweenController.TweenKill(fadeTween);
		icon.gameObject.SetActive(true);
		SplintsActive(0f);
		// The sprite is only set when none is assigned, so a sprite set earlier by
		// NextPersonIconActivate is kept.
		if (icon.sprite == null)
		{
			icon.sprite = persIcons[persNmbr];
		}
		icon.DOFade(1f, splintFadeTime).SetEase(Ease.Linear);
	}

	public void NextPersonIconActivate(int persNmbr)
	{
		TweenController.TweenKill(fadeTween);
		icon.sprite = persIcons[persNmbr];
		Color color = icon.color;
		color.a = iconStandbyFade;
		icon.color = color;
		icon.gameObject.SetActive(true);
	}

	public void DeactivatePersonIcon()
	{
		// The tween is stored so ActivatePersonIcon or NextPersonIconActivate can cancel it before
		// it hides the icon.
		fadeTween = icon.DOFade(0f, splintFadeTime).SetEase(Ease.Linear);
		SplintsActive(defaultSplintFade);
		fadeTween.OnComplete(delegate
		{
			icon.gameObject.SetActive(false);
		});
	}

	private void SplintsActive(float fade)
	{
		foreach (Image splint in splints)
		{
			SplintActive(splint, fade);
		}
	}

	private void SplintActive(Image splint, float fade)
	{
		splint.DOFade(fade, splintFadeTime).SetEase(Ease.Linear);
	}

	/// <summary>
	/// This fades one splint, chosen by index, to fully transparent.
	/// </summary>
	public void SplintActive(int splintNmbr)
	{
		SplintActive(splints[splintNmbr], 0f);
	}

	public void Move(Vector3 pos)
	{
		transform.position = pos;
	}

	private void HideIcon()
	{
		icon.gameObject.SetActive(false);
	}
}
