using System.Collections.Generic;

namespace OBTAVEL
{
	public static class Utils
	{
		/// <summary>
		/// Adds the scene by its name, the form the offers' scene lists are kept and looked up in.
		/// </summary>
		public static void Add(HashSet<string> set, Scenes scene) {
			set.Add(scene.ToString());
		}
	}
}
