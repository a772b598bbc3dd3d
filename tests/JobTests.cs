/*
 * Drives the whole game through the Play harness, one test per feature: each test scripts commands
 * such as click, tap, wait and show, then checks label texts, board rows, the log and saved data.
 * Layout takes a starting score, level and target, then board rows from top to bottom. In those
 * rows a digit is a block's colour and a letter is a block of colour letter − 'a'; every test that
 * clears the letter expects 5 coins. Taps count x from the left and y from the bottom row. Rows
 * reads the board top row first, after blocks fall, empty columns close leftwards and empty top
 * rows drop.
 */
using System.Collections.Generic;
using System.Linq;
using Lanroro;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job the game offers.</summary>
public class JobTests {
	[Fact]
	public void StartOpensTheMainMenu() {
		using (Play p = new Play()) {
			// show returns the screen as lines of object path, colon and label text, so the
			// Contains checks include the trailing newline.
			string screen = p.Do("show");
			Assert.Contains("LevelInfo/Level: 1\n", screen);
			Assert.Contains("HUD/Coins: 0\n", screen);
			Assert.Equal("no rank", p.Text("Rank"));
			Assert.Equal("no rank", p.Text("RankLabel"));
			Assert.Equal("0", p.Text("Best"));
			Assert.False(Engine.quit);
		}
	}

	[Fact]
	public void PlayDealsAFullBoard() {
		using (Play p = new Play()) {
			p.Do("click Play");
			string[] rows = p.Rows();
			Assert.Equal(8, rows.Length);
			Assert.All(rows, r => Assert.Equal(8, r.Length));
			string cells = string.Concat(rows);
			Assert.Equal(1, cells.Count(char.IsLetter));
			// Mapping the one letter to its colour digit lets the distinct set show that all four
			// colours 0–3 are dealt.
			Assert.Equal("0123", new string(cells.Select(c => char.IsLetter(c) ? (char)(c - 'a' + '0') : c).Distinct().OrderBy(c => c).ToArray()));
			Assert.Equal("1", p.Text("Level"));
			Assert.Equal("1,000", p.Text("Target"));
		}
	}

	[Fact]
	public void AGroupClearsScoresAndFalls() {
		using (Play p = new Play()) {
			p.Layout(0, 1, 1000,
				"1.....",
				"000a2.",
				"000002",
				"000333");
			// Tap 0 0 hits the bottom-left 0, which is in a group of all twelve colour-0 cells, a
			// included. The 1 then drops to the bottom of column 0, the emptied columns 1 and 2
			// close up, and the rest settles as ..22 over 1333. 720 matches 5 × 12².
			string screen = p.Do("tap 0 0");
			Assert.Equal(new[] { "..22", "1333" }, p.Rows());
			Assert.Contains("Game/Score: 720\n", screen);
			Assert.Contains("Game/Excellent: Excellent!\n", screen);
			Assert.Equal("5", p.Text("Coins"));
		}
	}

	[Fact]
	public void ALoneBlockCostsPoints() {
		using (Play p = new Play()) {
			p.Layout(300, 1, 1000, "0112");
			p.Do("tap 0 0");
			Assert.Equal("200", p.Text("Score"));
			Assert.Equal(new[] { "0112" }, p.Rows());
		}
	}

	[Fact]
	public void AWonLevelGoesOnToTheNext() {
		using (Play p = new Play()) {
			p.Layout(990, 1, 1000, "1200");
			// The pair of 0s is worth 20, as the lost-level test's final score shows, so 990
			// reaches the 1,000 target and a full board is dealt for level 2.
			string screen = p.Do("tap 2 0");
			Assert.Contains("Game/Clear: Clear!\n", screen);
			Assert.Contains("LevelUp(Clone): Level up!\n", screen);
			Assert.Equal("2", p.Text("Level"));
			Assert.Equal("2,210", p.Text("Target"));
			Assert.Equal(8, p.Rows().Length);
		}
	}

	[Fact]
	public void ALostLevelOffersARevive() {
		using (Play p = new Play()) {
			p.Paid("stars_pack");
			p.Layout(0, 1, 1000, "1200");
			// Only two lone blocks remain at 20 of 1,000, so the level is lost. With stars bought,
			// the Save panel offers a revive, which moves on to level 2 with the score raised to
			// 1,000.
			p.Do("tap 2 0");
			Assert.True(p.Showing("Save"));
			Assert.Equal("Lost", p.scene.game.revive.animation.lastPlayed);
			p.Do("click Revive", "wait 1");
			Assert.False(p.Showing("ReviveAnim"));
			Assert.Equal("2", p.Text("Level"));
			Assert.Equal("1,000", p.Text("Score"));
		}
	}

	[Fact]
	public void ALostLevelWithoutStarsSettlesTheGame() {
		using (Play p = new Play()) {
			p.Layout(0, 1, 1000, "1200");
			// Without stars the loss goes past the revive offer, and within 4 simulated seconds
			// GameOver settles score, coins, experience, saved scores and reports.
			p.Do("tap 2 0", "wait 4");
			Assert.True(p.Showing("GameOver"));
			Assert.Equal("20", p.Text("FinalScore"));
			Assert.Equal("+200", p.Text("CoinsBonus"));
			Assert.Equal("200", p.Text("TotalCoins"));
			Assert.Equal(0.2f, ExpModel.instance.Exp, 3);
			Assert.Equal(new List<int> { 20 }, UserData.instance.LoadScore());
			Assert.True(p.Logged("Social: report score 20 to leaderboard.score"));
			Assert.True(p.Logged("Flurry: END_GAME item_1=0, item_2=0, item_3=0, item_4=0, item_5=0, coins=0"));
			p.Do("click Back");
			Assert.False(p.Showing("Game"));
			Assert.Equal("20", p.Text("Best"));
			Assert.Equal("200", p.Text("Coins"));
		}
	}

	[Fact]
	public void TheBrushRecoloursABlockForAStar() {
		using (Play p = new Play()) {
			p.Layout(0, 1, 1000, "01233");
			p.Do("click Brush");
			Assert.True(p.Showing("ShopPanel"));
			p.Do("click CloseShop");
			p.Paid("stars_pack");
			// Without stars the brush only opened the shop. Once paid, Brush2 picks colour 2 and
			// the tap only aims the cursor, so the board changes only when Cursor(Clone) confirms.
			p.Do("click Brush", "click Brush2", "tap 0 0");
			Assert.Equal(new[] { "01233" }, p.Rows());
			p.Do("click Cursor(Clone)");
			Assert.Equal(new[] { "21233" }, p.Rows());
			Assert.Equal("9", p.Text("Stars"));
			Assert.Equal(1, ItemManager.instance.usedCounts[0]);
		}
	}

	/// <summary>
	/// Shared setup for the tool tests: buys stars and lays a 4 × 3 board with a at x 1 of the top
	/// row. It then uses the tool at x, y, confirms, and checks the score and that one star was
	/// spent. The caller disposes the returned Play.
	/// </summary>
	static Play Tool(string tool, int x, int y, int score) {
		Play p = new Play();
		p.Paid("stars_pack");
		p.Layout(0, 1, 1000,
			"0a23",
			"1230",
			"2301");
		string screen = p.Do("click " + tool, "tap " + x + " " + y, "click Cursor(Clone)");
		Assert.Contains("Game/Score: " + score + "\n", screen);
		Assert.Equal("9", p.Text("Stars"));
		return p;
	}

	[Fact]
	public void TheRowToolClearsARow() {
		using (Play p = Tool("RowTool", 2, 1, 80)) {
			// y 1 is the middle row, 1230; its four blocks give 80, again 5 × 4².
			Assert.Equal(new[] { "0a23", "2301" }, p.Rows());
		}
	}

	[Fact]
	public void TheColumnToolClearsAColumn() {
		using (Play p = Tool("ColumnTool", 1, 0, 45)) {
			Assert.Equal(new[] { "023", "130", "201" }, p.Rows());
			Assert.Equal("5", p.Text("Coins"));
		}
	}

	[Fact]
	public void TheAreaToolClearsASquare() {
		using (Play p = Tool("AreaTool", 1, 1, 405)) {
			// The square around 1 1 covers columns 0 to 2 of all three rows, nine blocks (405 = 5
			// × 9²), and leaves column 3.
			Assert.Equal(new[] { "3", "0", "1" }, p.Rows());
		}
	}

	[Fact]
	public void TheColourToolClearsAColour() {
		using (Play p = Tool("ColorTool", 3, 1, 80)) {
			// 3 1 is the 0 ending the middle row. Every colour-0 cell, a included, goes (four
			// blocks, 80), and the rest falls as in the group test.
			Assert.Equal(new[] { "1223", "2331" }, p.Rows());
			Assert.Equal("5", p.Text("Coins"));
		}
	}

	[Fact]
	public void HighScoresListScoresWithLevels() {
		using (Play p = new Play()) {
			// SaveScore takes the level first and the score second; the list orders entries by
			// score, highest first.
			UserData.instance.SaveScore(3, 500);
			UserData.instance.SaveScore(1, 900);
			PlayerPrefs.SetInt("total_bubbles", 42);
			string screen = p.Do("click HighScores");
			Assert.Contains("Slot0/No: 1.\nSlot0/Score: 900\nSlot0/Level: Level 1\nSlot1/No: 2.\nSlot1/Score: 500\nSlot1/Level: Level 3\n", screen);
			Assert.DoesNotContain("Slot2/", screen);
			Assert.Equal("42", p.Text("Bubbles"));
		}
	}

	[Fact]
	public void TheShopSellsOnlyWhatIsPaid() {
		using (Play p = new Play()) {
			string screen = p.Do("click Shop");
			Assert.Contains("coins_pack/Price: $0.99\nstars_pack/Price: $0.99\nremove_ads/Price: $1.99\n", screen);
			p.Do("click coins_pack");
			Assert.True(p.Logged("Store: purchase of coins_pack not paid"));
			Assert.Equal("0", p.Text("Coins"));
			p.Paid("coins_pack");
			Assert.Equal("1,000", p.Text("Coins"));
			Assert.Equal("buy", AM.sfx.audio.lastShot.name);
			p.Paid("remove_ads");
			Assert.False(p.Showing("remove_ads"));
			Assert.True(p.Logged("Ads: banner removed"));
		}
	}

	[Fact]
	public void OutfitsAreBoughtWornAndKept() {
		using (Play p = new Play()) {
			p.Paid("coins_pack");
			p.Do("click Clothes", "click button-01");
			Assert.Equal("ShowPrice", GameObject.Find("button-01").animation.lastPlayed);
			Assert.Equal("1,000", p.Text("Coins"));
			p.Do("click button-01");
			Assert.Equal("500", p.Text("Coins"));
			Assert.Equal("hk-clothes-02", GameObject.Find("Outfit").GetComponent<UISprite>().spriteName);
			p.Do("click button-05", "click button-05");
			Assert.True(p.Showing("ShopPanel"));
			p.Do("click CloseShop");
			Assert.False(p.Showing("Right"));
			p.Do("click Left");
			Assert.True(p.Showing("Right"));
			Assert.Equal(-120f, GameObject.Find("Buttons").transform.localPosition.x);
			p.Start();
			p.Do("click Clothes");
			Assert.Equal("hk-clothes-02", GameObject.Find("Outfit").GetComponent<UISprite>().spriteName);
			Assert.False(GameObject.Find("button-01").transform.Find("Lock").gameObject.activeSelf);
			Assert.True(GameObject.Find("button-02").transform.Find("Lock").gameObject.activeSelf);
		}
	}

	[Fact]
	public void ResumeBringsBackTheSavedGame() {
		using (Play p = new Play(7)) {
			p.Do("click Play", "tap 3 3");
			string[] rows = p.Rows();
			int score = p.scene.game.score;
			Assert.True(score > 0);
			// Zeroing the live score and clearing the board before Resume proves that Resume
			// restores the saved game, not the live state.
			p.scene.game.score = 0;
			p.scene.board.ClearBoard();
			p.Do("click PauseButton", "click Resume");
			Assert.Equal(rows, p.Rows());
			Assert.Equal(score, p.scene.game.score);
			// past level one the progress counts from the score the level began with
			p.Layout(990, 1, 1000, "1200");
			p.Do("tap 2 0");
			p.scene.game.baseScore = 0;
			Assert.Contains("Game/Progress: [0.00]\n", p.Do("click PauseButton", "click Resume"));
		}
	}

	[Fact]
	public void AFetchedGameCenterRecordShowsTheRank() {
		using (Play p = new Play()) {
			// A Game Center answer arrives as a JSON message to the object named
			// GameCenter.targetName. The rank shows on Rank at once but on RankLabel only after
			// p.Start().
			GameObject.Find(GameCenter.targetName).SendMessage("OnGameCenterRecordFetched",
				"{\"rank\":3,\"totalplayers\":101,\"score\":500,\"leaderboard\":\"score\",\"timescope\":0,\"playerscope\":0}");
			Assert.Equal("3", p.Text("Rank"));
			Assert.Equal("98%", p.Text("Share"));
			p.Start();
			Assert.Equal("3", p.Text("RankLabel"));
		}
	}

	[Fact]
	public void AdsShowUntilTheyAreRemoved() {
		using (Play p = new Play()) {
			Assert.True(p.Logged("Ads: banner shown at 0.5, 1.0"));
			Assert.True(p.Logged("Chartboost: interstitial shown"));
			Assert.True(p.Logged("Revmob: interstitial cached"));
			Assert.True(ChartBoostPluginIOS.ChartBoostHasCachedInterstitial());
			Assert.True(RevmobManager.instance.ShowInterstitial2());
			Assert.True(p.Logged("Revmob: interstitial shown"));
			p.Paid("remove_ads");
			// Cleared so that the Logged checks after the restart see only what the restart wrote.
			Engine.log.Clear();
			p.Start();
			Assert.False(p.Logged("Ads: banner shown"));
			Assert.False(p.Logged("Chartboost: interstitial shown"));
			Application.platform = RuntimePlatform.Android;
			AdsManager.ShowAds(0.5f, 1f);
			Assert.True(p.Logged("Show Ads"));
		}
	}

	[Fact]
	public void TheManagersLoadTheirConfigs() {
		using (Play p = new Play()) {
			Assert.Equal(new[] { "coins_pack", "stars_pack", "remove_ads" }, StoreManager.GetProducts().Keys);
			Assert.Equal("leaderboard.score", GameCenterIOS.config.leaderboards["score"]);
			Assert.Equal(3, ShareManager.config["notify_days"]);
			Assert.Equal("chartboost-app-id", ChartBoostManager.config["app_id"]);
			Assert.Equal("banner-unit-id", AdsManager.config["banner"]);
			Assert.Equal("flurry-api-key", FlurryManager.apiKey);
			Assert.StartsWith("http://127.0.0.1:", Common.config.server);
			p.Until(() => p.Logged("Get Remote Config Fail"));
			Assert.False(Engine.quit);
		}
	}

	[Fact]
	public void ShareAndRateAnswerDone() {
		using (Play p = new Play()) {
			List<string> done = new List<string>();
			ShareManager.onShareDone += () => done.Add("share");
			ShareManager.onRateDone += () => done.Add("rate");
			Assert.False(p.Showing("Rate"));
			// Rate is reached only after a game is started, paused and quit, and the callbacks
			// fire in the order share, rate.
			p.Do("click ShareGame", "click Play", "click PauseButton", "click Quit", "click Rate");
			Assert.Equal(new[] { "share", "rate" }, done);
			Assert.True(p.Logged("Share: Can you beat my best score? http://127.0.0.1:8931/share"));
		}
	}

	[Fact]
	public void TheSmallButtonsDoWhatTheySay() {
		using (Play p = new Play()) {
			Assert.True(AM.bgm.audio.isPlaying);
			p.Do("click MusicToggle");
			Assert.False(AM.bgm.audio.isPlaying);
			p.Do("click MusicToggle");
			Assert.True(AM.bgm.audio.isPlaying);
			p.Do("click Info", "click ScoreBonus");
			Assert.True(p.Logged("Message: Score Bonus +1%"));
			p.Do("click ClosePopup");
			Assert.False(p.Showing("Popup"));
			p.Do("click Play", "click Kitty");
			Assert.Equal("kitty-01", p.scene.game.kitty.spriteName);
			p.Do("wait 3");
			Assert.Equal("kitty-02", p.scene.game.kitty.spriteName);
		}
	}
}
