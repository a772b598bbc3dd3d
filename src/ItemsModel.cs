using UnityEngine;
using Lanroro;

/// <summary>
/// Coins and stars are the store's consumable products "coins" and "stars", so a bought pack counts at once.
/// </summary>
public class ItemsModel : MonoBehaviour {
	public static ItemsModel instance;

	public GameObject shopPanel;

	void Awake() {
		instance = this;
	}

	public int GetCoins() {
		return StoreManager.GetProductCount("coins");
	}

	public int GetStars() {
		return StoreManager.GetProductCount("stars");
	}

	public void AddCoins(int count) {
		Add("coins", count);
	}

	public void AddStars(int count) {
		Add("stars", count);
	}

	void Add(string identifier, int count) {
		if (count >= 0) {
			StoreManager.BonuseProduct(identifier, count);
		} else {
			StoreManager.ConsumeProduct(identifier, -count);
		}
	}

	public void BuyCoins() {
		shopPanel.SetActive(true);
	}

	public void BuyStars() {
		shopPanel.SetActive(true);
	}

	public void ClearFillTimes() {
		PlayerPrefs.SetInt("fill_times", 0);
	}

	public void IncMainMenuTimes() {
		PlayerPrefs.SetInt("main_menu_times", GetMainMenuTimes() + 1);
	}

	public int GetMainMenuTimes() {
		return PlayerPrefs.GetInt("main_menu_times");
	}

	/// <summary>
	/// True the first time it is asked on each day of Pacific time.
	/// </summary>
	public bool HasNewReward() {
		string day = PJUtils.GetPSTTime().Substring(0, 10);
		if (PlayerPrefs.GetString("reward_day") == day) {
			return false;
		}
		PlayerPrefs.SetString("reward_day", day);
		return true;
	}
}
