/*
 * Only in test builds, a click grants 10000 coins and 10 stars, then sends OnPurchaseSuccess with
 * an empty identifier to the object named by the store's target name.
 */
using UnityEngine;

public class DebugCoins : MonoBehaviour {

	public DebugCoins() {
	}

	void OnClick() {
		if (PJUtils.TestVersion()) {
			ItemsModel.instance.AddCoins(10000);
			ItemsModel.instance.AddStars(10);
			GameObject.Find(Lanroro.StoreManager.targetName).SendMessage("OnPurchaseSuccess", string.Empty);
		}
	}
}
