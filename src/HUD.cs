/*
 * Top bar showing experience level, progress and coin and star balances; Refresh reads them from
 * ExpModel and ItemsModel and is called by the game, shop and menu screens and after every store
 * purchase.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	public NumberLabel	levelLabel;
	public NumberLabel	expLabel;
	public NumberLabel	coinLabel;
	public NumberLabel 	starsLabel;
	public UISlider		expSlider;

	public GameObject	popup;

	public GameObject	levelInfo;
	public GameObject	coinsButton;

	public GameObject	starsButton;
	public GameObject	starsDock;

	private System.Action<string> purchaseHandler;

	void Start() {
		// The handler is kept in a field so OnDestroy removes the same delegate from the static
		// event.
		Lanroro.StoreManager.onPurchaseComplete += purchaseHandler = (obj) => {
			Refresh();
		};
	}

	void OnDestroy() {
		Lanroro.StoreManager.onPurchaseComplete -= purchaseHandler;
	}

	public void Refresh() {
		levelLabel.Number = ExpModel.instance.Level;
		// Both the label and the slider show the fractional progress within the current level.
		expLabel.Number = ExpModel.instance.GetProgress();
		expSlider.sliderValue = ExpModel.instance.GetProgress();

		coinLabel.Number = ItemsModel.instance.GetCoins();
		starsLabel.Number = ItemsModel.instance.GetStars();
	}

	public void ShowPopup() {
		popup.SetActive(true);
		popup.animation.Play("ShowPopup");
	}

	public void HidePopup() {
		popup.SetActive(false);
	}

	public void ShowEXP() {
		PJUtils.ShowMessage(string.Format("Score Bonus +{0}%", ExpModel.instance.Level), string.Empty, "OK");
	}
}
