/*
 * Opens and closes a dialogue panel together with its blocker object, and closes it when any
 * CanvasBlocker is clicked. Showing turns both objects on and then scales the panel to 1. Hiding
 * scales it to 0 and turns the objects off when the tween completes, while the no-tween path sets
 * scale and activity at once. With contains_external_links set, the panel is registered with
 * ExternalLinksManager while shown and removed when hidden or disabled.
 */
using UnityEngine;
using DG.Tweening;

namespace FenveFen
{
	public class DialoguePanel : MonoBehaviour,IExternalLink
	{
		public bool contains_external_links;

		public RectTransform pannel;
		public GameObject blocker;
		public float anim_duration = 0.2f;
		public Ease easing = Ease.InCubic;
		protected bool pannel_shown;


		protected virtual void OnEnable()
		{
			// Each enable starts hidden without animation. This also calls DestroyLink, so no
			// stale registration survives.
			ShowPannel(false,false);
			CanvasBlocker.OnClick += OnBlockerClick;
		}

		protected virtual void OnDisable()
		{
			CanvasBlocker.OnClick -= OnBlockerClick;
			// The link exists only while shown, so it is removed only in that case.
			if(pannel_shown)
				DestroyLink();
		}

		protected virtual void OnBlockerClick()
		{
			ShowPannel(false);
		}

		protected virtual void ShowPannel(bool show, bool use_tween = true)
		{
			pannel_shown = show;
			AnimatePanel(show,use_tween);
			if(pannel_shown) CreateLink();
			else DestroyLink();
		}

		protected virtual void AnimatePanel(bool show, bool use_tween)
		{
			if(use_tween)
			{
				if(show)
					ActivatePanelObjects(show);

				// SetUpdate(true) runs the tween on unscaled time, so it plays even when
				// Time.timeScale is 0.
				TweenParams p_tween = new TweenParams().SetEase(easing).SetUpdate(true).OnComplete(() =>
				{
					// Deactivation waits for the shrink to finish so the closing animation stays
					// visible.
					if(!show)
						ActivatePanelObjects(show);
				});

				TweenAnimation(show,p_tween);
			}
			else
			{
				NoTweenAction(show);
				ActivatePanelObjects(show);
			}
		}

		protected virtual Tweener TweenAnimation(bool show, TweenParams tParams)
		{
			// Scales uniformly to 1 or 0 over anim_duration seconds, taking easing, update mode
			// and callback from tParams.
			return pannel.DOScale(show ? 1 : 0,anim_duration).SetAs(tParams);
		}

		protected virtual void NoTweenAction(bool show)
		{
			pannel.localScale = show ? Vector3.one : Vector3.zero;
		}

		protected virtual void ActivatePanelObjects(bool active)
		{
			pannel.gameObject.SetActive(active);
			blocker.SetActive(active);
		}

		#region External links

		public bool IsStatic
		{
			get { return false; }
		}

		/// <summary>
		/// Outside callers can only close the panel, instantly; Show(true) does nothing.
		/// </summary>
		public void Show(bool param)
		{
			if(!param) ShowPannel(false, false);
		}

		public void CreateLink()
		{
			if(contains_external_links)
				ExternalLinksManager.Instance.AddLink(this);
		}

		public void DestroyLink()
		{
			if(contains_external_links)
				ExternalLinksManager.Instance.DeleteLink(this);
		}
		#endregion
	}
}
