using UnityEngine;

public static class RectTransformUtils
{
	/// <summary>
	/// Moves the pivot to the centre without moving the rect on screen, so it scales from its
	/// centre.
	/// </summary>
	public static void CenterPivot(RectTransform rectTransform)
	{
		Vector2 center = new Vector2(0.5f, 0.5f);
		Vector2 shift = center - rectTransform.pivot;
		Vector3 scale = rectTransform.localScale;
		Vector2 size = rectTransform.rect.size;
		rectTransform.pivot = center;
		rectTransform.anchoredPosition += new Vector2(shift.x * size.x * scale.x, shift.y * size.y * scale.y);
	}
}
