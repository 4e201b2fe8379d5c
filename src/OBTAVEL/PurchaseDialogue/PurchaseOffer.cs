/*
 * Scene offer marked with InitializeSceneOfferAttribute whose offer scene is PurchaseMeNew. Its
 * scene list is created empty, and nothing here ever adds to it.
 */
using System.Collections.Generic;
using OBTAVEL.SceneManagement;

namespace OBTAVEL.PurchaseDialogue
{
	[InitializeSceneOfferAttribute]
	public class PurchaseOffer : PurchaseBaseOffer
	{
		readonly HashSet<string> purchase_dialogue_after = new HashSet<string>();

		public PurchaseOffer()
		{
		}

		public override HashSet<string> ScenesList() {
			return purchase_dialogue_after;
		}

		public override string OfferScene() {
			return Scenes.PurchaseMeNew.ToString();
		}
	}
}
