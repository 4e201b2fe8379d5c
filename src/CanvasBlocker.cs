/*
 * Lets other code react to a blocker through static events shared by every instance.
 * OnCanvasLocked reports true when the object is enabled and false when it is disabled, and
 * OnClick fires on each pointer click on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasBlocker : MonoBehaviour, IPointerClickHandler
{
	public delegate void Callback(bool locked);
	public delegate void ActionCallback();

	public static event Callback OnCanvasLocked;
	public static event ActionCallback OnClick;

	void OnEnable()
	{
		if(OnCanvasLocked != null)
			OnCanvasLocked(true);
	}

	void OnDisable()
	{
		if(OnCanvasLocked != null)
			OnCanvasLocked(false);
	}

	private void Action()
	{
		if(OnClick != null)
			OnClick();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Action();
	}
}
