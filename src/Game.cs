/*
 * Runs one play session: NewGame resets the counters and calls NewLevel, which derives the level's
 * color count, coin count and score target and rebuilds the board. AddScore and AddBonus raise the
 * score, save state to PlayerPrefs and start CheckClear, which shows a clear banner once per
 * level. When play stops, SettleGame either advances a level, offers a revive, or calls
 * DoSettleGame, which turns the score into experience and coins and ends the game. The static
 * instance set in Awake lets other components reach the current game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour {
	
	public int				score;
	public int				level;
	public int 				combo;
	public int				target;
	public int 				bubbles;
	public int 				startCoins;
	public int 				coins;
	public int 				factor;

	public int				totalScore;
	public int 				bonusScore;
	public float			bonusExp;
	public int 				bonusCoins;

	public bool 			gameOver;
	private float			lastRemTime;

	public int				chains = 0;
	public int 				baseScore;

	public int				oldLevel;
	public int				newLevel;
	public float			oldPercentage;
	public float			newPercentage;

	public GameObject 		revive;
	public GameObject		newheal;
	
	public bool				doubleCoins;

	public Board			board;

	public NumberLabel 		scoreLabel;
	public NumberLabel 		comboLabel;
	public UILabel 			levelLabel;
	public UISlider			progressSlider;
	public UIFilledSprite 	reviveCountDown;

	public GameObject 		clear;
	public bool				cleared;

	public Transform		levelUpPrefab;

	public GameObject		gameOverPanel;

	public GameObject		saveNode;

	public UISprite			kitty;

	public AudioClip 		startClip;
	public AudioClip		reviveClip;
	public AudioClip		gameOverClip;

	private bool 		mStarted = false;

	public static Game instance;
	
	private HUD _hud;
	/// <summary>
	/// Finds the HUD in the scene on first use and caches it; if none exists the lookup yields null
	/// and the calls below would fail.
	/// </summary>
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

	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// OnEnable is skipped until Start sets mStarted, because Unity calls OnEnable before Start;
	/// calling it here runs the first setup once.
	/// </summary>
	void Start() {
		mStarted = true;

		OnEnable();		
	}
	

	void OnEnable() {
		if (!mStarted) {
			return;
		}

		// Every enable starts a fresh game, so reactivating this object discards the current run.
		hud.levelInfo.SetActive(false);
		hud.starsDock.SetActive(true);
		this.hud.starsButton.collider.enabled = true;		
		NewGame();
	}

	public void NewGame() {
		level = 0;
		score = 0;
		combo = 0;
		target = 0;
		cleared = false;
		gameOver = false;
		coins = 0;
		bubbles = 0;
		baseScore = 0;
		ItemsModel.instance.ClearFillTimes();

		ItemManager.instance.ClearCounts();

		NewLevel();
	}

	/// <summary>
	/// Restarting by name resets the 3-second smile timer instead of stacking several runs.
	/// </summary>
	public void Smile() {
		StopCoroutine("DoSmile");
		StartCoroutine("DoSmile");
	}
	
	public IEnumerator DoSmile() {
		kitty.spriteName = "kitty-01";
		kitty.MakePixelPerfect();
		yield return new WaitForSeconds(3f);
		kitty.spriteName = "kitty-02";
		kitty.MakePixelPerfect();
	}
	
	public void NewLevel() {
		level++;
		
		kitty.spriteName = "kitty-02";
		kitty.MakePixelPerfect();

		ItemManager.instance.Clear();

		// Levels 1 to 10 use 4 colors and level 11 onward 5: at level 11, (10/10) + 4 = 5, and the
		// Min caps it there.
		board.colors = Mathf.Min(5, (int)((level-1)/10f) + 4);
		// Score multiplier: 1 with 4 colors, 3 with 5 colors.
		factor = (board.colors - 4)*2 + 1;
		// Level 1 gives 1 coin, level 4 gives (int)1.2 + 1 = 2, level 6 gives 2 + 1 = 3.
		board.coins = (int)((level-1)/2.5f)+1;
		cleared = false;
		chains = 0;
		// The target is relative to the current score: level 1 needs 1400 + 100 - 0 - 500 = 1000
		// more points, level 11 needs (1400 + 1100 - 700 - 0) * 3 = 5400 more.
		target = score + (1400 + level*100 - (board.colors - 4)*700 - Mathf.Max(0, 600-level*100))*factor;
		// Recording the score at level start lets SyncProgress show progress within this level
		// only.
		baseScore = score;
		board.ClearBoard();
		board.NewBoard();
		progressSlider.sliderValue = 0;
		Refresh(false);
		Save();		
		// Started without a name, so each call runs its own copy: yellow for 1 second, three red,
		// yellow and white cycles of 0.2 seconds each, then yellow.
		StartCoroutine(BlinkTarget());
	}

	public IEnumerator BlinkTarget() {
		UILabel l1 = comboLabel.GetComponent<UILabel>();
		UILabel l2 = levelLabel.GetComponent<UILabel>();
		
		l1.color = Color.yellow;
		l2.color = Color.yellow;
		yield return new WaitForSeconds(1f);
		
		for (int i=0; i<3; i++) {
			l1.color = Color.red;
			l2.color = Color.red;
			yield return new WaitForSeconds(0.2f);
			l1.color = Color.yellow;
			l2.color = Color.yellow;
			yield return new WaitForSeconds(0.2f);
			l1.color = Color.white;
			l2.color = Color.white;
			yield return new WaitForSeconds(0.2f);
		}
		
		l1.color = Color.yellow;
		l2.color = Color.yellow;
	}

	/// <summary>
	/// Logs END_GAME with each item's use count under item_1, item_2 and so on, plus the coins
	/// earned in this game.
	/// </summary>
	public void GameOver() {
		UserData.instance.SetGameUnfinished(false);
		NGUITools.SetActive(gameOverPanel, true);
		gameOver = true;
		ItemManager manager = ItemManager.instance;
		Dictionary<string, string> logData = new Dictionary<string, string>();
		for (int i=0; i < manager.usedCounts.Length; i++) {
			logData["item_"+(i+1)] = manager.usedCounts[i].ToString();
		}
		logData["coins"] = coins.ToString();
		Lanroro.FlurryManager.LogEvent("END_GAME", logData);
	}

	public void Refresh(bool tween = false) {
		levelLabel.text = level.ToString();

		if (tween) {
			TweenNumber.Begin(scoreLabel.gameObject, 0.5f, score);
		} else {
			TweenNumber.Begin(scoreLabel.gameObject, 0, score);
		}
		// The combo label shows the level's target score, not the combo count.
		comboLabel.Number = target;
		
		hud.Refresh();

		// Restarting by name keeps only one progress animation running.
		StopCoroutine("SyncProgress");
		StartCoroutine("SyncProgress");
	}

	private IEnumerator SyncProgress() {
		float from = progressSlider.sliderValue;
		// With baseScore 1000, target 2000 and score 1500 this is 0.5; once the score passes the
		// target the value exceeds 1.
		float to = (score-baseScore)*1f/(target-baseScore);
		if (Mathf.Approximately(from, to)) yield break;

		float duration = 0.5f;
		float elapsed = 0f;

		while (elapsed < duration) {
			progressSlider.sliderValue = Mathf.Lerp(from, to, elapsed/duration);
			yield return null;
			elapsed += Time.deltaTime;
		}
		
		// The last frame stops short of the end value, so it is set exactly here.
		progressSlider.sliderValue = to;
	}
	
	/// <summary>
	/// A level counts as won only when the target is reached and the board has no moves left.
	/// </summary>
	public bool CheckWin() {
		return score >= target && !board.CheckMoves();
	}
	
	public void GameWin() {
		Transform winMessage = Instantiate(levelUpPrefab) as Transform;
		winMessage.position = new Vector3(0,0,100);
	}
	
	/// <summary>
	/// The hundreds of count are paid as coins and the remainder scores as bubbles: 305 with ads
	/// shown gives 3 * 5 = 15 coins and 5 * 5 * 5 * factor = 125 * factor points; without ads the
	/// coins become 24.
	/// </summary>
	public int AddScore(int count) {
		int c = count/100;
		int unit = 5;
		if (!autoads.ShouldShowAds()) {
			unit = 8;
		}
		
		coins += c*unit;
		ItemsModel.instance.AddCoins(c*unit);

		count %= 100;

		bubbles += count;
		// Lifetime bubble total kept across games; HighScore displays it.
		int t = PlayerPrefs.GetInt("total_bubbles")+count;
		PlayerPrefs.SetInt("total_bubbles", t);		

		int s = Mathf.RoundToInt(count*count*5*factor); 

		score += s;
		
		Refresh(true);

		Save();
		StartCoroutine("CheckClear");
		
		return s;
	}

	public void AddBonus(int s) {
		score += s;
		// Negative bonuses cannot push the score below zero.
		score = Mathf.Max(0, score);
		Refresh(true);
		Save();
		StartCoroutine("CheckClear");
	}	
	
	IEnumerator CheckClear() {
		if (cleared) yield break;
		
		if (score >= target) {
			// Set before the wait, so overlapping runs exit early and the banner appears once per
			// level.
			cleared = true;
			clear.SetActive(true);
			yield return new WaitForSeconds(2.5f);
			clear.SetActive(false);
		}
	}
	
	public void Save(bool withBoard=false) {
		PlayerPrefs.SetInt("score", score);
		PlayerPrefs.SetInt("level", level);
		PlayerPrefs.SetInt("combo", combo);
		PlayerPrefs.SetInt("target", target);
		PlayerPrefs.SetInt("bubbles", bubbles);
		PlayerPrefs.SetInt("game_coins", coins);
		PlayerPrefs.SetInt("game_over", gameOver ? 1:0);
		PlayerPrefs.SetInt("base_score", baseScore);
	}
	
	/// <summary>
	/// Missing keys read back as 0; the counters are restored before the board is restored and made
	/// to fall.
	/// </summary>
	public void Load() {
		score = PlayerPrefs.GetInt("score");
		level = PlayerPrefs.GetInt("level");
		combo = PlayerPrefs.GetInt("combo");
		target = PlayerPrefs.GetInt("target");
		bubbles = PlayerPrefs.GetInt("bubbles");
		coins = PlayerPrefs.GetInt("game_coins");
		gameOver = PlayerPrefs.GetInt("game_over") == 1;
		baseScore = PlayerPrefs.GetInt("base_score");
		Refresh();
		board.Restore();
		board.Fall();
	}

	/// <summary>
	/// Waits on fixed delays for the sounds, then until the Revive animation ends; setting the
	/// score to the target and calling NewLevel moves the revived player to the next level.
	/// </summary>
	public IEnumerator Revive() {
		saveNode.SetActive(false);
		StopCoroutine("SettleGame");
		AM.bgm.Pause();

		revive.SetActive(true);
		newheal.SetActive(false);
		revive.animation.Play("Revive");
		AM.sfx.PlayOneShot(reviveClip);
		yield return new WaitForSeconds(0.7f);
		newheal.SetActive(true);
		yield return new WaitForSeconds(0.9f);
		AM.sfx.PlayOneShot(startClip);

		while (revive.animation.isPlaying) {
			yield return null;
		}

		revive.SetActive(false);

		Game.instance.score = Game.instance.target;
		NewLevel();
		AM.bgm.Play();
	}

	public void DoSettleGame()
	{
		revive.SetActive(false);

		// One percent of the score per experience level: level 12 with 50000 points gives 6000.
		bonusScore = (int)(ExpModel.instance.Level*0.01f*score);		

		totalScore = bonusScore + score;
		
		bonusExp = totalScore*0.01f;
		// Experience is 1% of the total, raised by 30% only when the item ratio equals 1.3.
		if (Mathf.Approximately(ItemManager.instance.ratio, 1.3f)) {
			bonusExp *= ItemManager.instance.ratio;
		}
		
		// Level and progress are captured before and after adding experience so GameOver can
		// animate between them.
		oldLevel = ExpModel.instance.Level;
		oldPercentage = ExpModel.instance.GetProgress();
		ExpModel.instance.Exp += bonusExp;
		
		newLevel = ExpModel.instance.Level;
		newPercentage = ExpModel.instance.GetProgress();
		// Taken before the level-up and bonus coins are added, so the result screen counts up from
		// it.
		startCoins = ItemsModel.instance.GetCoins();

		int upCoins = 0;
		// Each level gained pays 50 times that level: going from 3 to 5 gives 200 + 250 = 450
		// coins.
		for(int i=oldLevel+1; i<=newLevel; i++) {
			upCoins += 50*i;
		}

		ItemsModel.instance.AddCoins(upCoins);

		// Ten coins per full 10000 points, at least 200: a total of 2345678 gives 2340, doubled
		// when ads are not shown.
		bonusCoins = Mathf.Max(200, totalScore/10000*10);
		
		if (!autoads.ShouldShowAds()) {
			bonusCoins *= 2;
		}
		
		ItemsModel.instance.AddCoins(bonusCoins);

		Refresh();
		UserData.instance.SaveScore(level, totalScore);

		GameOver();
	}

	/// <summary>
	/// The revive branch only shows the Lost animation and the save node; the outcome then waits
	/// for Revive or DoSettleGame to be called.
	/// </summary>
	public IEnumerator SettleGame() {
		if (instance.CheckWin()) {
			GameWin();
			NewLevel();
		}
		else if (ItemManager.instance.CanRevive()) {
			revive.SetActive(true);
			saveNode.SetActive(true);

			revive.animation.Play("Lost");
			newheal.SetActive(false);

			AM.sfx.PlayOneShot(gameOverClip);
		}
		else 
		{			
			DoSettleGame();
		}
		yield break;
	}
}
