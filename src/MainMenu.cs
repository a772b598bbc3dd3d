/*
 * Main menu: each enable switches the HUD to menu mode, requests the leaderboard record, may show
 * an interstitial ad, refreshes the rank and award display, counts the visit and shows the reward
 * and second-visit objects. Refresh runs again whenever a leaderboard record is fetched, through
 * the handler subscribed in Start.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public NumberLabel		rankLabel;
	public NumberLabel		scoreLabel;
	public NumberLabel		descLabel;
	public UILabel			awardLabel;
	public UISprite			awardSprite;
	public Transform		infoNode;
	public GameObject		topScore;
	public GameObject		reward;

	public GameObject[]		secondShowObjects;

	private HUD _hud;
	public HUD hud {
		get {
			if (_hud == null) {
				_hud = FindObjectOfType(typeof(HUD)) as HUD;
			}

			return _hud;
		}
	}

	private Lanroro.AutoAds	_autoads = null;
	public Lanroro.AutoAds autoads 
	{
		get
		{
			if (_autoads == null) _autoads = FindObjectOfType(typeof(Lanroro.AutoAds)) as Lanroro.AutoAds;
			return _autoads;
		}
	}

	private bool 		mStarted = false;

	private System.Action<Lanroro.GameCenterRecord> recordHandler;

	void Start() {

		// The handler is kept in a field so OnDestroy removes the same delegate from the static
		// event.
		Lanroro.GameCenter.onGameCenterRecordFetched += recordHandler = (record) => {
			this.Refresh();
		};

		Lanroro.StoreManager.FetchProducts();

		// The first OnEnable ran before Start and returned early, so it is called here once the
		// handler is in place.
		mStarted = true;
		OnEnable();
	}

	void OnDestroy() {
		Lanroro.GameCenter.onGameCenterRecordFetched -= recordHandler;
	}

	void OnEnable() {
		if (!mStarted) return;

		hud.levelInfo.SetActive(true);
		hud.starsDock.SetActive(false);
		hud.starsButton.collider.enabled = false;
		hud.Refresh();
		hud.HidePopup();

		// Refresh below reads whatever record is available now; the fetched event refreshes again
		// later.
		Lanroro.GameCenter.FetchGameCenterRecords("score", 0, 0);

		if (autoads.ShouldShowAds()) {
			Lanroro.ChartBoostManager.ShowInterstitialImmediate();
		}

		Refresh();
		topScore.SetActive(false);

		ItemsModel.instance.IncMainMenuTimes();

		if (ItemsModel.instance.HasNewReward()) {
			reward.SetActive(true);
		}
		
		// The visit count was just incremented, so the first visit reads 1 and hides these
		// objects; from the second visit on they are shown.
		if (ItemsModel.instance.GetMainMenuTimes() <= 1) {
			foreach (GameObject o in secondShowObjects) {
				o.SetActive(false);
			}
		}
		else {
			foreach (GameObject o in secondShowObjects) {
				o.SetActive(true);
			}
		}

	}

	private void Refresh() {
		Lanroro.GameCenterRecord record = Lanroro.GameCenter.GetGameCenterRecord("score", 0, 0);
		// No record or a rank of 0 shows "no rank" and hides the description.
		if (record == null || record.rank == 0) {
			rankLabel.SetText("no rank");
			descLabel.gameObject.SetActive(false);
		}
		else {
			rankLabel.Number = record.rank;
			descLabel.gameObject.SetActive(true);
			// Share of players at or below this rank: rank 1 of 100 gives 1.0, rank 51 of 100
			// gives 1 - 50/100 = 0.5.
			descLabel.Number = 1f - (record.rank-1f)/record.totalplayers;
		}

		awardLabel.text = string.Format("{0}(lv.{1})", ExpModel.instance.GetAward(), ExpModel.instance.Level);
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(infoNode, awardLabel.transform);
		scoreLabel.Number = UserData.instance.GetTopScore();

		awardSprite.spriteName = "soldier"+ExpModel.instance.GetAwardIndex();
		// Center minus extents.x is the label's left edge, so the sprite sits 6 units to the left
		// of the award text.
		awardSprite.transform.localPosition = b.center - new Vector3(b.extents.x+6, 0f, 0f);
		awardSprite.MakePixelPerfect();
	}

}
