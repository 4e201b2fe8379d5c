using UnityEngine;

/// <summary>
/// Base of the UI that follows the small banner: while enabled it is told the banner's size (zero
/// when hidden) and anchor at once and on every change.
/// </summary>
public abstract class BannerListener : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		ManagerGoogle.OnBannerChanged += UpdateBannerPanel;
		UpdateBannerPanel();
	}

	protected virtual void OnDisable()
	{
		ManagerGoogle.OnBannerChanged -= UpdateBannerPanel;
	}

	protected void UpdateBannerPanel()
	{
		ManagerGoogle manager = ManagerGoogle.Instance;
		if(manager != null)
			BannerUpdated(manager.BannerSize, manager.BannerAnchor);
		else
			BannerUpdated(Vector2.zero, Vector2.zero);
	}

	protected abstract void BannerUpdated(Vector2 sz, Vector2 anchor);
}
