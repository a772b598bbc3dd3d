/*
 * Each test drives a Play harness, which is disposed at the end of its using block: it lays out a
 * board, runs scripted taps, clicks and waits, then checks what is showing, on-screen texts and
 * model singletons such as ItemsModel, ExpModel, UserData and GameCenter. Paid grants a purchase
 * before play begins. In Layout the second and third arguments set the level and the target, and
 * each later string is one row of cell colours.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Lanroro;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests {
	[Fact]
	public void PraiseThresholdsDropEverySevenLevels() {
		using (Play p = new Play()) {
			// A run of seven zeros earns no "Amazing" at level 1, but eight do.
			p.Layout(0, 1, 1000, "11", "0000000");
			p.Do("tap 0 0");
			Assert.False(p.Showing("Amazing"));
			p.Do("wait 2");
			p.Layout(0, 1, 1000, "11", "00000000");
			p.Do("tap 0 0");
			Assert.True(p.Showing("Amazing"));
			p.Do("wait 2");
			// At level 14, six zeros already earn "Amazing", and not the higher "Excellent".
			p.Layout(0, 14, 99999, "11", "000000");
			p.Do("tap 0 0");
			Assert.True(p.Showing("Amazing"));
			Assert.False(p.Showing("Excellent"));
		}
	}

	[Fact]
	public void PassingTheTargetShowsTheClearBannerAndPlayGoesOn() {
		using (Play p = new Play()) {
			p.Layout(990, 1, 1000, "00", "1122");
			// This tap crosses the target. The Clear banner shows while the level stays at 1, and
			// it is gone after "wait 3".
			p.Do("tap 0 1");
			Assert.True(p.Showing("Clear"));
			Assert.Equal("1", p.Text("Level"));
			p.Do("wait 3");
			Assert.False(p.Showing("Clear"));
		}
	}

	[Fact]
	public void TheAreaToolIsCutAtTheEdges() {
		using (Play p = new Play()) {
			p.Paid("stars_pack");
			p.Layout(0, 1, 1000, "0a23", "1230", "2301");
			// The area is placed on the corner cell, so only its in-board part is cleared ('.'
			// marks an empty cell) and the score is 80.
			p.Do("click AreaTool", "tap 0 0", "click Cursor(Clone)");
			Assert.Equal(new[] { "..23", "..30", "0a01" }, p.Rows());
			Assert.Equal(80, p.scene.game.score);
		}
	}

	[Fact]
	public void FromLevelElevenFiveColoursTripleTheScores() {
		using (Play p = new Play()) {
			// Meeting the target at level 10 moves play on to level 11, where the target reads
			// "10,420".
			p.Layout(5000, 10, 5000, "1200");
			p.Do("tap 2 0");
			Assert.Equal("11", p.Text("Level"));
			Assert.Equal("10,420", p.Text("Target"));
			string cells = string.Concat(p.Rows());
			Assert.Equal(5, cells.Count(char.IsLetter));
			// Letter cells are mapped back to colour digits by offsetting from 'a', so the highest
			// colour is 4, which means five colours (0 to 4).
			Assert.Equal('4', cells.Select(c => char.IsLetter(c) ? (char)(c - 'a' + '0') : c).Max());
			p.Layout(1000, 11, 10420, "0112");
			p.Do("tap 0 0");
			// The first tap scores 700 and the next adds 60.
			Assert.Equal(700, p.scene.game.score);
			p.Do("tap 1 0");
			Assert.Equal(760, p.scene.game.score);
		}
	}

	[Fact]
	public void DecliningTheReviveSettlesTheGame() {
		using (Play p = new Play()) {
			p.Paid("stars_pack");
			p.Layout(0, 1, 1000, "1200");
			// Choosing GiveUp at the revive prompt goes straight to GameOver, with 10 stars left.
			p.Do("tap 2 0", "click GiveUp");
			Assert.False(p.Showing("ReviveAnim"));
			Assert.True(p.Showing("GameOver"));
			Assert.Equal(10, ItemsModel.instance.GetStars());
		}
	}

	[Fact]
	public void ExpLevelsPayLevelUpCoins() {
		using (Play p = new Play()) {
			p.Layout(20000, 1, 100000, "1200");
			// The experience level rises to 2 at 102.2 of 200, LevelUp shows and the coins reach
			// 300.
			p.Do("tap 2 0", "wait 4");
			Assert.Equal("200(1%)", p.Text("Bonus"));
			Assert.Equal(2, ExpModel.instance.Level);
			Assert.Equal(102.2f / 200, ExpModel.instance.GetProgress(), 3);
			Assert.True(p.Showing("LevelUp"));
			Assert.Equal(300, ItemsModel.instance.GetCoins());
			Assert.Equal("2", p.Text("Level"));
		}
	}

	[Fact]
	public void WithAdsRemovedCoinsCountDouble() {
		using (Play p = new Play()) {
			p.Paid("remove_ads");
			p.Layout(0, 1, 1000, "0a3");
			// The 200 coins earned count twice, giving 400 on top of the 8 already held, and the
			// DoubleCoins offer is not shown.
			p.Do("tap 0 0", "wait 4");
			Assert.Equal("+200 x 200%", p.Text("CoinsBonus"));
			Assert.False(p.Showing("DoubleCoins"));
			Assert.Equal(8 + 400, ItemsModel.instance.GetCoins());
		}
	}

	[Fact]
	public void OutfitsPricedInStarsTakeStars() {
		using (Play p = new Play()) {
			p.Paid("stars_pack");
			// Item 4 costs stars, so buying it takes all of them and equips it. Item 6 cannot be
			// paid for, so it opens the shop and stays unowned.
			p.Do("click Clothes", "click button-04", "click button-04");
			Assert.Equal(0, ItemsModel.instance.GetStars());
			Assert.Equal(4, Security.instance.GetInt("current_clothes"));
			p.Do("click button-06", "click button-06");
			Assert.True(p.Showing("ShopPanel"));
			Assert.Equal(0, Security.instance.GetInt("clothes_6"));
		}
	}

	[Fact]
	public void TheTopTenAreKeptBestFirst() {
		using (Play p = new Play()) {
			int[] scores = { 300, 1100, 100, 700, 500, 900, 200, 1000, 600, 800, 400, 700 };
			// Of twelve saved scores, 100 (level 3) and 200 (level 7) drop out. The two 700s keep
			// their save order, so level 4 comes before level 12.
			for (int i = 0; i < scores.Length; i++) UserData.instance.SaveScore(i + 1, scores[i]);
			Assert.Equal(new List<int> { 1100, 1000, 900, 800, 700, 700, 600, 500, 400, 300 }, UserData.instance.LoadScore());
			Assert.Equal(new List<int> { 2, 8, 6, 10, 4, 12, 9, 5, 11, 1 }, UserData.instance.LoadLevels());
		}
	}

	[Fact]
	public void GameCenterKeepsTheBestScoreUntilItIsReported() {
		using (Play p = new Play()) {
			// Only the best of the scores saved before a report goes out is pooled, and the pool
			// is cleared once it has been reported.
			UserData.instance.SaveScore(1, 500);
			UserData.instance.SaveScore(1, 300);
			UserData.instance.SaveScore(1, 700);
			Assert.Equal(700, GameCenter.GetPoolScore("score").score);
			p.scene.Frames(5);
			Assert.True(p.Logged("report score 700"));
			Assert.Null(GameCenter.GetPoolScore("score"));
			Assert.False(GameCenter.reporting);
		}
	}

	[Fact]
	public void AFailedReportIsSentAgain() {
		using (Play p = new Play()) {
			UserData.instance.SaveScore(1, 100);
			// After a failure the pooled 100 is kept, and the next save sends it again even though
			// that save scores only 50.
			GameObject.Find(GameCenter.targetName).SendMessage("OnScoreReportFailed");
			Assert.False(GameCenter.reporting);
			UserData.instance.SaveScore(1, 50);
			Assert.Equal(2, Engine.log.Count(l => l.Contains("report score 100")));
			p.scene.Frames(5);
			Assert.Null(GameCenter.GetPoolScore("score"));
		}
	}

	[Fact]
	public void ARemoteConfigIsPersistedAndWins() {
		using (HttpListener server = new HttpListener())
		using (Play p = new Play()) {
			// The stub answers ads.json and paths that start with /game/common with status 200,
			// and any other path with 404 and an empty body.
			server.Prefixes.Add(Common.config.server);
			server.Start();
			Task.Run(() => {
				while (server.IsListening) {
					HttpListenerContext c = server.GetContext();
					string path = c.Request.Url.AbsolutePath;
					byte[] body = Encoding.UTF8.GetBytes(path == "/game/common_ios.json" ? "{ \"platform\": 1 }" : "{ \"banner\": \"remote-unit-id\" }");
					c.Response.StatusCode = path == "/game/ads.json" || path.StartsWith("/game/common") ? 200 : 404;
					c.Response.OutputStream.Write(body, 0, c.Response.StatusCode == 200 ? body.Length : 0);
					c.Response.Close();
				}
			});
			// The first start still reads the bundled banner id. The test then waits until both
			// downloaded configs are written as .bin files under configs.
			p.Start();
			Assert.Equal("banner-unit-id", AdsManager.config["banner"]);
			p.Until(() => File.Exists(Path.Combine(p.dir, "configs", "ads.bin")) && File.Exists(Path.Combine(p.dir, "configs", "common_ios.bin")));
			server.Stop();
			// The server is stopped, so this second start can only use the saved files.
			p.Start();
			Assert.Equal("remote-unit-id", AdsManager.config["banner"]);
			Assert.Equal(3, StoreManager.GetProducts().Count);
			// the shared config and the device's own are both merged
			Assert.Equal(new[] { "banner", "platform" }, GameObject.Find("Config").GetComponent<LanroroPlugin>().configs.Keys);
		}
	}

	[Fact]
	public void APlatformTableAnswersTheDevicesValue() {
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
		PlatformTable table = ScriptableObject.CreateInstance<PlatformTable>();
		table.strings = new PlatformString[] {
			new PlatformString { name = "count", ios = "7", android = "8", editor = "9" },
			new PlatformString { name = "speed", ios = "2.5", android = "1.5", editor = "0.5" },
		};
		// The ios column answers here. A missing name gives null, or the default that was passed
		// in.
		Assert.Equal("7", table.GetString("count"));
		Assert.Equal(7, table.GetInt("count"));
		Assert.Equal(2.5f, table.GetFloat("speed"));
		Assert.Null(table.GetString("missing"));
		Assert.Equal(3, table.GetInt("missing", 3));
		Assert.Equal(1.5f, table.GetFloat("missing", 1.5f));
		// a device whose locale writes a decimal comma reads the table's dots all the same
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
		Assert.Equal(2.5f, table.GetFloat("speed"));
	}
}
