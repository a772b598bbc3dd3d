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
				"0a2...",
				"002333");
			p.Do("tap 0 0");
			Assert.Equal(new[] { ".2", "12333" }, p.Rows());
			Assert.Equal("80", p.Text("Score"));
			Assert.Equal("5", p.Text("Coins"));
		}
	}
}
