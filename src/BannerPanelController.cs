/*
 * Keeps a UI panel sized and placed around the banner reported through BannerUpdated. The banner
 * size grows on both axes by margin times its height, and the panel is anchored and pivoted at the
 * banner's anchor, then shifted so the padding splits evenly around the banner.
 */
using UnityEngine;
using FenveFen;

public class BannerPanelController : BannerListener
{
	private RectTransform panel;
	protected float margin = 0.2f;

	void Awake()
	{
		panel = GetComponent<RectTransform>();
	}

	public float Margin
	{
		get { return margin; }
		set { margin = value; UpdateBannerPanel(); }
	}

	protected override void BannerUpdated(Vector2 sz, Vector2 anchor)
	{
		// Updates are dropped until Awake has cached the RectTransform and ManagerGoogle.Instance
		// exists.
		if(ManagerGoogle.Instance != null && panel != null)
		{
			// For a 320x50 banner and margin 0.2, the padding is 10 and the panel becomes 330x60.
			// With anchor (0.5, 0), GetPos gives (0, -5), leaving 5 units on each side.
			float margin_sz = sz.y * margin;
			sz.x += margin_sz;
			sz.y += margin_sz;

			panel.sizeDelta = sz;
			panel.pivot = anchor;
			panel.anchorMax = anchor;
			panel.anchorMin = anchor;
			panel.anchoredPosition = GetPos(margin_sz,anchor);
		}
	}

	private Vector2 GetPos(float delta_size, Vector2 pivot)
	{
		delta_size *= 0.5f;
		return new Vector2(GetAxisOffset(delta_size, pivot.x),GetAxisOffset(delta_size, pivot.y));
	}

	/// <summary>
	/// Only pivots of exactly 0 or 1 are shifted; any other value, such as 0.5, gives 0.
	/// </summary>
	private float GetAxisOffset(float offset, float pivot)
	{
		float val = 0;
		if(pivot == 0) val -= offset;
		if(pivot == 1) val += offset;
		return val;
	}
}
