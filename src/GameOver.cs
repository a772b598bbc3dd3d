/*
 * Result screen shown after a game: each enable resets the coin and star icons to their sources,
 * fills labels from the values Game computed in DoSettleGame, and starts two coroutines.
 * ShowHighScore reveals the high-score banner after 3 seconds when this game's total equals the
 * stored top score. ExpBonus flies the icons to their targets, counts up the coin total and
 * animates the experience bar, including a level-up. A store-purchase handler updates the coin
 * total and the double-coins button, and BackAction returns to the menu.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour {
	public NumberLabel	finalScoreLabel;
	public NumberLabel	scoreLabel;
	public UILabel		coinsLabel;
	public UILabel		starsLabel;
	public UILabel		bonusLabel;
	public UISlider		expSlider;
	public UILabel		percentLabel;
	public UILabel		levelLabel;
	public GameObject	levelUp;
	public GameObject 	linkPrefab;
	public Transform	levelInfo;
	public AudioClip	countClip;
	public AudioClip	starClip;
	public GameObject	menu;

	public NumberLabel 	totalCoinsLabel;
	public GameObject 	doubleCoinsButton;

	public Game 		game;
	public UserData		userData;

	public GameObject 	highscore;
	public GameObject 	highScoreLabel;
	public AudioClip	highscoreClip;

	public GameObject[]	coins;
	public GameObject[]	stars;
	
	public Transform 	coinTarget;
	public Transform 	starTarget;
	
	public Transform 	coinSource;
	public Transform 	starSource;

	private HUD 		_hud;

	public HUD hud {
		get {
			if (_hud == null) {
				_hud = FindObjectOfType(typeof(HUD)) as HUD;
			}

			return _hud;
		}
	}

	private bool 		mStarted = false;
	private Lanroro.AutoAds	_autoads = null;
	public Lanroro.AutoAds autoads 
	{
		get
		{
			if (_autoads == null) _autoads = FindObjectOfType(typeof(Lanroro.AutoAds)) as Lanroro.AutoAds;
			return _autoads;
		}
	}

	private System.Action<string> purchaseHandler;

	void Start() {
		mStarted = true;

		// The handler is kept in a field so OnDestroy removes the same delegate from the static
		// event.
		Lanroro.StoreManager.onPurchaseComplete += purchaseHandler = (identifier) => {
			totalCoinsLabel.Number = ItemsModel.instance.GetCoins();
			if (!autoads.ShouldShowAds()) {
				doubleCoinsButton.SetActive(false);
			}
			else {
				doubleCoinsButton.SetActive(true);
			}
		};

		OnEnable();
	}

	void OnDestroy() {
		Lanroro.StoreManager.onPurchaseComplete -= purchaseHandler;
	}

	void OnEnable() {
		// Skipped until Start has run, since Start calls OnEnable itself after subscribing.
		if (!mStarted) return;
		highscore.SetActive(false);
		hud.levelInfo.SetActive(true);

		// Tweens are disabled and icons moved back to their source so every showing replays the
		// flight from the start.
		foreach (GameObject coin in coins) {
			UITweener t = coin.GetComponent<UITweener>();
			if (t != null) t.enabled = false;
			coin.transform.localPosition = coinSource.localPosition;			
		}

		foreach (GameObject star in stars) {
			UITweener t = star.GetComponent<UITweener>();
			if (t != null) t.enabled = false;
			star.transform.localPosition = starSource.localPosition;			
		}

		// This screen's audio follows the mute state of the background music.
		audio.mute = AM.bgm.audio.mute;
		AM.sfx.PlayOneShot(countClip);

		highScoreLabel.SetActive(false);
		totalCoinsLabel.Number = game.startCoins;

		finalScoreLabel.Number = game.score;
		scoreLabel.Number = game.score;
		// The percentage shown is the old experience level, matching the 1% per level used to
		// compute bonusScore.
		bonusLabel.text = string.Format("{0:N0}({1}%)", game.bonusScore, game.oldLevel);
		TweenNumber.Begin(finalScoreLabel.gameObject, 3f, game.totalScore);
		if (!autoads.ShouldShowAds()) {
			// bonusCoins was already doubled when ads are off, so it is halved here and shown with
			// x 200%.
			this.coinsLabel.text = string.Format("+{0:N0} x 200%", game.bonusCoins/2);
			doubleCoinsButton.SetActive(false);
		}
		else {
			this.coinsLabel.text = string.Format("+{0:N0}", game.bonusCoins);
			doubleCoinsButton.SetActive(true);
		}
		this.starsLabel.text = string.Format("+{0:N0}", game.bonusExp);
		expSlider.sliderValue = game.oldPercentage;
		levelLabel.text = game.oldLevel.ToString();
		percentLabel.text = string.Format("{0:P0}", game.oldPercentage);

		StartCoroutine(ShowHighScore());
		StartCoroutine("ExpBonus");

	}

	IEnumerator ShowHighScore() {
		yield return new WaitForSeconds(3f);
		// Equality test: the banner shows whenever the stored top score equals this game's total.
		if (UserData.instance.GetTopScore() == game.totalScore) {
			AM.sfx.PlayOneShot(highscoreClip);
			highscore.SetActive(true);
		}
		else {
			highscore.SetActive(false);
		}
		highScoreLabel.SetActive(true);
	}

	IEnumerator ExpBonus() {
		yield return new WaitForSeconds(1f);

		// Target world positions are converted into this screen's local space and flattened, since
		// TweenPosition moves local positions.
		Vector3 coinT = transform.InverseTransformPoint(coinTarget.position);
		coinT.z = 0;

		Vector3 starT = transform.InverseTransformPoint(starTarget.position);
		starT.z = 0;

		// Coins and stars launch in pairs 0.17777 seconds apart; when one array is shorter, only
		// the longer keeps launching.
		for(int i = 0; i < Mathf.Max(coins.Length, stars.Length); i++) {
			if (i < coins.Length) TweenPosition.Begin(coins[i], 0.67777f, coinT);
			if (i < stars.Length) TweenPosition.Begin(stars[i], 0.67777f, starT);
			yield return new WaitForSeconds(0.17777f);
		}

		AM.sfx.PlayOneShot(starClip);

		yield return new WaitForSeconds(0.6f);

		// Counts up to the start plus bonus coins; the last line of this method then shows the
		// real balance, which includes level-up coins.
		TweenNumber.Begin(totalCoinsLabel.gameObject, 0.5f, game.startCoins+game.bonusCoins);

		float from = game.oldPercentage;
		float to = game.newPercentage;
		// On a level-up the bar fills to 100% first, then the level-up view appears and the bar
		// jumps to the new progress; several levels gained still show one fill.
		if (game.oldLevel != game.newLevel) to = 1f;
		float duration = 1f;
		float elapsed = 0f;
		while (elapsed < duration) {
			// Elapsed is advanced before the lerp, and the clamp keeps the value within 0 to 1
			// when the last frame overshoots.
			elapsed += Time.deltaTime;
			float p = Mathf.Clamp01(Mathf.Lerp(from, to, elapsed/duration));
			percentLabel.text = string.Format("{0:P0}", p);
			expSlider.sliderValue = p;
			yield return null;
		}

		if (game.oldLevel != game.newLevel) {
			levelUp.SetActive(true);
			yield return new WaitForSeconds(1f);
		}

		levelLabel.text = game.newLevel.ToString();
		percentLabel.text = string.Format("{0:P0}", game.newPercentage);
		expSlider.sliderValue = game.newPercentage;
		totalCoinsLabel.Number = ItemsModel.instance.GetCoins();
	}

	public void BackAction() {
		ChartBoostDone();
	}

	/// <summary>
	/// Shows the menu and deactivates both the game and this screen.
	/// </summary>
	private void ChartBoostDone() {
		menu.SetActive(true);
		game.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void ShowEXP() {
		PJUtils.ShowMessage(string.Format("Score Bonus +{0}%", ExpModel.instance.Level), string.Empty, "OK");
	}

}
