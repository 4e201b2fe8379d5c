using System.Collections.Generic;

namespace OBTAVEL.SceneManagement
{
	[InitializeSceneOfferAttribute]
	public class SleeplessSceneOffer : SleeplessSceneBaseOffer
	{
		/// <summary>
		/// Scenes listed in this set are passed to the base offer as sleepless scenes.
		/// </summary>
		readonly HashSet<string> slepless_scenes;

		public SleeplessSceneOffer() {
			HashSet<string> hashSet = new HashSet<string>();
            Utils.Add(hashSet, Scenes.LevelSelectScene);
			slepless_scenes = hashSet;
		}

		public override HashSet<string> ScenesList() {
			return slepless_scenes;
		}
	}
}
