using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.ADS
{
	/// <summary>
	/// Small banner rules: hides the banner on the listed scenes and moves it on others.
	/// </summary>
	public class SmallBannerLifecycle : SmallBannerAdLifecycle
	{
		readonly HashSet<string> not_allowed_scenes;

		readonly Dictionary<string, AdPosition> position_override_scenes;

		public SmallBannerLifecycle() {
			HashSet<string> hashSet = new HashSet<string>();
			OBTAVEL.Utils.Add(hashSet, Scenes.MainMenu);
			OBTAVEL.Utils.Add(hashSet, Scenes.PurchaseMeNew);
			OBTAVEL.Utils.Add(hashSet, Scenes.RateMeScene);
			OBTAVEL.Utils.Add(hashSet, Scenes.HomeADSBox);
			// LevelSelectScene also has a position override below, but that has no effect because
			// this set hides the banner there.
			OBTAVEL.Utils.Add(hashSet, Scenes.LevelSelectScene);
			OBTAVEL.Utils.Add(hashSet, Scenes.MainScene);
			OBTAVEL.Utils.Add(hashSet, Scenes.RunnerTutorial);
			OBTAVEL.Utils.Add(hashSet, Scenes.Shop);
			not_allowed_scenes = hashSet;
			Dictionary<string, AdPosition> dictionary = new Dictionary<string, AdPosition>();
			// The final battle shows the banner centred on screen instead of at the base position.
			dictionary.Add(Scenes.FinalBattle.ToString(), AdPosition.MiddleCenter);
			dictionary.Add(Scenes.LevelSelectScene.ToString(), AdPosition.MiddleCenter);
			position_override_scenes = dictionary;
		}

		/// <summary>
		/// Registers one instance as a fade receiver when the static awake runs.
		/// </summary>
		[AwakeStatic(false)]
		public static new void StaticAwake() {
			AwakeStatic.Done(typeof(SmallBannerLifecycle));
			ServiceFade.AddReceiver(new SmallBannerLifecycle());
		}

		protected override bool IsVisibleOnScene(string scene_name) {
			// The local deny list is checked first; the base rules apply only to scenes not in it.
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
