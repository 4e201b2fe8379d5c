/*
 * Gives SleeplessSceneBaseOffer, through ScenesList, a set holding only LevelSelectScene; it is
 * built once and returned as the same instance on each call.
 */
using System.Collections.Generic;

namespace OBTAVEL.SceneManagement
{
	[InitializeSceneOfferAttribute]
	public class SleeplessSceneOffer : SleeplessSceneBaseOffer
	{
		readonly HashSet<string> slepless_scenes;

		public SleeplessSceneOffer() {
			slepless_scenes = new HashSet<string>();
			Utils.Add(slepless_scenes, Scenes.LevelSelectScene);
		}

		public override HashSet<string> ScenesList() {
			return slepless_scenes;
		}
	}
}
