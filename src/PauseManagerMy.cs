/*
 * Raises a static pause or play event, with this component's configured button type, when its UI
 * button is pressed or Escape is reported.
 */
using UnityEngine;

public class PauseManagerMy : MonoBehaviour
{
	public enum ButtonType
	{
		Pause = 0,
		Play = 1
	}

	public delegate void CallBack(ButtonType type);

	[SerializeField]
	private ButtonType btnType;

	public static event CallBack OnButtonPress;

	private void OnEnable()
	{
		KeyListener.OnKeyPressed += ProcessKey;
	}

	private void OnDisable()
	{
		KeyListener.OnKeyPressed -= ProcessKey;
	}

	public void ProcessKey(KeyCode key)
	{
		// The null check matters because raising an event that has no subscribers would throw.
		if (key == KeyCode.Escape && PauseManagerMy.OnButtonPress != null)
		{
			PauseManagerMy.OnButtonPress(btnType);
		}
	}

	public void ButtonPress()
	{
		if (PauseManagerMy.OnButtonPress != null)
		{
			PauseManagerMy.OnButtonPress(btnType);
		}
	}

	private void Update()
	{
	}
}
