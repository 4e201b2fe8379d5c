/*
 * Plays a click sound each time this object's Button is clicked or, with no Button, each time its
 * Toggle changes value. It also vibrates when GameSettings allows it.
 */
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL;

public class ButtonClickSound : MonoBehaviour
{
	private string ClickSound = "Button - Click";
	/// <summary>
	/// Clearing this field silences clicks. It is a separate field that hides the component's own
	/// enabled state.
	/// </summary>
	[HideInInspector]
	public bool enabled = true;

	void Awake()
	{
		Button btn = GetComponent<Button>();
		if(btn)
		{
			btn.onClick.AddListener(PlayOnCLick);
		}
		else
		{
			Toggle tgl = GetComponent<Toggle>();
			if(tgl)
			{
				// The new toggle value is ignored, so switching on and switching off both give
				// feedback.
				tgl.onValueChanged.AddListener(
					(bool param) =>
					{
						PlayOnCLick();
					}
				);
			}
		}
	}

	private void PlayOnCLick()
	{
		if(enabled)
		{
			AudioController.PlaySound(ClickSound);
			if(GameSettings.IsVibroEnabled())
				Vibration.Vibrate(10);
		}
	}
}
