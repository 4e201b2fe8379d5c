namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Offers the purchase dialogue scene after the scenes of the list.
	/// </summary>
	public abstract class PurchaseBaseOffer : SceneOffer
	{
	}
}
