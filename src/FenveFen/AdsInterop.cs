namespace FenveFen.AdsInterop
{
	/// <summary>
	/// Where the small banner sits on the screen.
	/// </summary>
	public enum AdPosition
	{
		Bottom_Left,
	}

	/// <summary>
	/// The banner sizes, named with their size in screen units.
	/// </summary>
	public enum AdSize
	{
		Standard_banner_320x50,
	}
}
