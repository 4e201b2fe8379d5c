using UnityEngine;
using UnityEngine.UI;

namespace FenveFen
{
	/// <summary>
	/// A switch on a UI Toggle: the toggle's changes come to OnValueChanged.
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public abstract class ToggleButton : MonoBehaviour
	{
		protected Toggle toggle;

		protected virtual void Awake()
		{
			toggle = GetComponent<Toggle>();
			toggle.onValueChanged.AddListener(OnValueChanged);
		}

		protected void SetToggle(bool isOn)
		{
			toggle.isOn = isOn;
		}

		protected abstract void OnValueChanged(bool isOn);
	}
}
