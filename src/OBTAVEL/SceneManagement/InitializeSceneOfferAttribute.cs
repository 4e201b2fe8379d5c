using System;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Marks an offer class for the scene loader: every class carrying it is created once and
	/// applied on each scene switch.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class InitializeSceneOfferAttribute : Attribute
	{
	}
}
