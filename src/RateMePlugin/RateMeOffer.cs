/*
 * Rate-me offer tied to the FinalBattle scene, with RateMeScene as its offer scene. CanBeShown
 * adds a static switch on top of the base check. Interval, OnShow and OnClose simply return the
 * base results.
 */
using OBTAVEL.SceneManagement;
using System.Collections.Generic;
using RateMePlugin;
using OBTAVEL;
using UnityEngine;

namespace RateMePlugin
{
	[InitializeSceneOfferAttribute]
	public class RateMeOffer : RataMeBaseOffer
	{
		readonly HashSet<string> rate_me_after_end;

		public RateMeOffer() {
			rate_me_after_end = new HashSet<string>();
			Utils.Add(rate_me_after_end, Scenes.FinalBattle);
		}

		public override HashSet<string> ScenesList() {
			return rate_me_after_end;
		}

		public override string OfferScene() {
			return Scenes.RateMeScene.ToString();
		}

		public override float Interval(string current_scene) {
			return base.Interval(current_scene);
		}
		/// <summary>
		/// Static, so ShowRateUsEnable affects every instance. It starts true on each run and is
		/// not saved.
		/// </summary>
		private static bool isCanShow = true;

		public static void ShowRateUsEnable(bool enable) {
			isCanShow = enable;
		}

		/// <summary>
		/// The base check runs first, and isCanShow is read only when the base check allows the
		/// offer.
		/// </summary>
		public override bool CanBeShown(string current_scene) {
			return base.CanBeShown(current_scene) && isCanShow;
		}

		public override OBTAVEL.OfferReply OnShow(string current_scene) {
			return base.OnShow(current_scene);
		}

		public override OBTAVEL.OfferReply OnClose() {
			return base.OnClose();
		}
	}
}
