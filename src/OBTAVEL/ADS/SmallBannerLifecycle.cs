/*
 * Small banner lifecycle that decides, per scene, whether the banner shows and where it sits.
 * StaticAwake, marked with AwakeStatic, reports itself done and then registers a new instance with
 * ServiceFade as a receiver. The constructor builds a set of scenes that always hide the banner
 * and a map of scenes that put it at MiddleCenter. Scenes in neither fall back to the base class
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.ADS
{
	public class SmallBannerLifecycle : SmallBannerAdLifecycle
	{
		readonly HashSet<string> not_allowed_scenes;

		readonly Dictionary<string, AdPosition> position_override_scenes;

		public SmallBannerLifecycle() {
			not_allowed_scenes = new HashSet<string>();
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.MainMenu);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.PurchaseMeNew);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.RateMeScene);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.HomeADSBox);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.LevelSelectScene);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.MainScene);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.RunnerTutorial);
			OBTAVEL.Utils.Add(not_allowed_scenes, Scenes.Shop);
			position_override_scenes = new Dictionary<string, AdPosition>();
			// Map keys come from the enum's ToString, so scene_name must equal the Scenes member
			// name exactly to match.
			position_override_scenes.Add(Scenes.FinalBattle.ToString(), AdPosition.MiddleCenter);
			position_override_scenes.Add(Scenes.LevelSelectScene.ToString(), AdPosition.MiddleCenter);
		}

		[AwakeStatic(false)]
		public static new void StaticAwake() {
			AwakeStatic.Done(typeof(SmallBannerLifecycle));
			ServiceFade.AddReceiver(new SmallBannerLifecycle());
		}

		/// <summary>
		/// Membership in the exclusion set decides first; the base visibility check runs only for
		/// scenes outside it.
		/// </summary>
		protected override bool IsVisibleOnScene(string scene_name) {
			if(not_allowed_scenes.Contains(scene_name)) {
				return false;
			}
			return base.IsVisibleOnScene(scene_name);
		}

		protected override AdPosition GetPositionOnScene(string scene_name) {
			if(position_override_scenes.ContainsKey(scene_name)) {
				return position_override_scenes[scene_name];
			}
			return base.GetPositionOnScene(scene_name);
		}
	}
}
