/*
 * Base for button scripts. Awake caches the Button and RectTransform and routes clicks to the
 * virtual OnButtonClick for subclasses. It also sets any Animator to unscaled time, so it still
 * animates when Time.timeScale is 0, and centres the pivot when center_pivot is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FenveFen
{
	[RequireComponent(typeof(Button))]
	public class ButtonClickHandler : MonoBehaviour
	{
		protected Button button;
		protected RectTransform rectTransform;
		public bool center_pivot = true;

		/// <summary>
		/// Subclasses that override this must call base.Awake, or clicks never reach OnButtonClick.
		/// </summary>
		protected virtual void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			button = GetComponent<Button>();
			button.onClick.AddListener(OnButtonClick);

			Animator anim = GetComponent<Animator>();
			if(anim != null)
				anim.updateMode = AnimatorUpdateMode.UnscaledTime;

			if(center_pivot)
				RectTransformUtils.CenterPivot(rectTransform);
		}

		protected virtual void OnButtonClick()
		{
		}
	}
}
