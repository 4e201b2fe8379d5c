using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Common base of the offers the scene loader applies. An offer with a scene of its own
	/// (OfferScene) is shown after the scenes of its list, before the scene that was asked for;
	/// one without is shown on the scenes of its list themselves and closed on any other.
	/// </summary>
	public abstract class SceneOffer
	{
		float lastShowTime = float.NegativeInfinity;

		/// <summary>
		/// Raised when the offer's own scene has been closed by the player.
		/// </summary>
		public event Action SceneClosed;

		public abstract HashSet<string> ScenesList();

		public virtual string OfferScene() {
			return null;
		}

		/// <summary>
		/// Seconds that must pass between two shows.
		/// </summary>
		public virtual float Interval(string current_scene) {
			return 0f;
		}

		public virtual bool CanBeShown(string current_scene) {
			return ScenesList().Contains(current_scene) && Time.realtimeSinceStartup - lastShowTime >= Interval(current_scene);
		}

		public virtual OfferReply OnShow(string current_scene) {
			lastShowTime = Time.realtimeSinceStartup;
			return OfferReply.Proceed;
		}

		public virtual OfferReply OnClose() {
			return OfferReply.Proceed;
		}

		protected void RaiseSceneClosed() {
			if (SceneClosed != null) SceneClosed();
		}
	}
}
