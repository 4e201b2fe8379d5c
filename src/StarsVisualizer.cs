/*
 * Shows one to three result stars for a time value, either popping them in with a DOTween scale
 * tween or snapping them to full scale. Shown stars are reset on disable.
 */
using DG.Tweening;
using UnityEngine;

public class StarsVisualizer : MonoBehaviour
{
	[SerializeField]
	private GameObject[] stars;
	[SerializeField]
	private float stars_2_Time;
	[SerializeField]
	private float stars_3_Time;
	private int starsCount;
	private Tween[] scaleTweens = new Tween[3];
	private void OnDisable()
	{
		// Shown stars are killed and put back to 0.1 scale, the size the OutBack tween grows from
		// next time.
		for (int i = 0; i < starsCount; i++)
		{
			TweenController.TweenKill(scaleTweens[i]);
			stars[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			stars[i].SetActive(false);
		}
	}
	public void CheckStarsValue(float time)
	{
		// A time of 1 or less shows nothing; lower times earn more stars. With stars_2_Time 30 and
		// stars_3_Time 20, a time of 25 gives 2 stars and a time of 15 gives 3.
		if (time > 1f)
		{
			starsCount = 1;
		}
		else
		{
			return;
		}
		if (time < stars_2_Time)
		{
			starsCount = 2;
		}
		if (time < stars_3_Time)
		{
			starsCount = 3;
		}
		StarsVisualize();
	}
	/// <summary>
	/// Same star count as CheckStarsValue, but the stars appear at full scale with no tween.
	/// </summary>
	public void FastStarsVisualize(float time)
	{
		if (time > 1f)
		{
			starsCount = 1;
		}
		else
		{
			return;
		}
		if (time < stars_2_Time)
		{
			starsCount = 2;
		}
		if (time < stars_3_Time)
		{
			starsCount = 3;
		}
		FastVisualize();
	}
	private void StarsVisualize()
	{
		for (int i = 0; i < starsCount; i++)
		{
			stars[i].SetActive(true);
			scaleTweens[i] = stars[i].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
		}
	}
	private void FastVisualize()
	{
		for (int i = 0; i < starsCount; i++)
		{
			stars[i].SetActive(true);
			stars[i].transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
