using UnityEngine;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Keeps the screen awake on the scenes of the list, and gives the sleep timeout back to the
	/// system on every other scene.
	/// </summary>
	public abstract class SleeplessSceneBaseOffer : SceneOffer
	{
		public override OfferReply OnShow(string current_scene) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			return base.OnShow(current_scene);
		}

		public override OfferReply OnClose() {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			return base.OnClose();
		}
	}
}
