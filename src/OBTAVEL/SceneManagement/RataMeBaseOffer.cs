namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Offers the rate-me plugin's scene; the plugin tells when the player has closed it.
	/// </summary>
	public abstract class RataMeBaseOffer : SceneOffer
	{
		protected RataMeBaseOffer() {
			RateMePlugin.RateMeScene.Closed += RaiseSceneClosed;
		}
	}
}
