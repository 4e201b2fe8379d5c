namespace OBTAVEL
{
	/// <summary>
	/// What an offer tells the scene loader: go on (show the offer's scene from OnShow, hand on
	/// to the scene that was asked for from OnClose), or hold back.
	/// </summary>
	public enum OfferReply
	{
		Proceed,
		Cancel
	}
}
