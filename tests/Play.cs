using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanroro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game built by the player's Scene in a persistent data folder of its own, driven by the player's
/// commands and the messages the device sends.
/// </summary>
public class Play : IDisposable {
	public Scene scene;
	public string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public Play(int seed = 1) {
		Start(seed);
	}

	// The scripts keep their state in statics, as in Unity, where each run is a new process: each game
	// starts from the values they had before the first, with new collections and objects of the game's own.
	static Dictionary<FieldInfo, object> pristine;

	static void ResetStatics() {
		if (pristine == null) {
			pristine = new Dictionary<FieldInfo, object>();
			foreach (Assembly a in new[] { typeof(Game).Assembly, typeof(UnityEngine.Object).Assembly, typeof(Scene).Assembly }) {
				foreach (Type t in a.GetTypes()) {
					if (t.IsGenericTypeDefinition) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
						if (!f.IsLiteral && !f.IsInitOnly) pristine[f] = f.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> p in pristine) {
			object v = p.Value;
			bool fresh = v is IEnumerable && !(v is string) && !(v is Array) || v != null && !(v is ValueType) && v.GetType().Assembly == typeof(UnityEngine.Object).Assembly;
			p.Key.SetValue(null, fresh ? Activator.CreateInstance(v.GetType()) : v);
		}
	}

	public void Start(int seed = 1) {
		ResetStatics();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		UnityEngine.Random.seed = seed;
		scene = Scene.Build();
		scene.Frames(30);
	}

	public string Do(params string[] commands) {
		foreach (string c in commands) Assert.Null(scene.Command(c));
		return scene.Screen();
	}

	public string Text(string name) {
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	public bool Showing(string name) {
		return GameObject.Find(name) != null;
	}

	/// <summary>The device's answer to a purchase that was paid.</summary>
	public void Paid(string identifier) {
		GameObject.Find(StoreManager.targetName).SendMessage("OnPurchaseSuccess", identifier);
		scene.Frames(30);
	}

	/// <summary>Starts a game if none is showing, then resumes it from a saved board: rows from the top, a digit a block
	/// of that colour, a letter a coin block (a = 0), '.' empty.</summary>
	public void Layout(int score, int level, int target, params string[] rows) {
		if (Showing("Menu")) Do("click Play");
		string[] cells = new string[64];
		for (int x = 0; x < 8; x++) {
			for (int y = 0; y < 8; y++) {
				int r = rows.Length - 1 - y;
				char c = r >= 0 && x < rows[r].Length ? rows[r][x] : '.';
				cells[x * 8 + y] = c == '.' ? "-1" : char.IsDigit(c) ? (c - '0').ToString() : (c - 'a' + 100).ToString();
			}
		}
		PlayerPrefs.SetString("board", string.Join(",", cells));
		PlayerPrefs.SetInt("score", score);
		PlayerPrefs.SetInt("level", level);
		PlayerPrefs.SetInt("target", target);
		Do("click PauseButton", "click Resume");
	}

	/// <summary>The board's rows from the top, as Layout takes them, without trailing empty cells or rows.</summary>
	public string[] Rows() {
		Board board = scene.board;
		return Enumerable.Range(0, 8).Reverse().Select(y => new string(Enumerable.Range(0, 8).Select(x => {
			Block b = board.blocks[x, y];
			return b == null ? '.' : b.IsCoin ? (char)('a' + b.Type) : (char)('0' + b.Type);
		}).ToArray()).TrimEnd('.')).SkipWhile(r => r.Length == 0).ToArray();
	}

	/// <summary>Runs frames until what the network answers has arrived.</summary>
	public void Until(Func<bool> done) {
		for (int i = 0; i < 500 && !done(); i++) {
			System.Threading.Thread.Sleep(10);
			scene.Frames(1);
		}
		Assert.True(done());
	}

	public bool Logged(string text) {
		return Engine.log.Any(l => l.Contains(text));
	}

	public void Dispose() {
		Assert.True(Engine.errors == 0, string.Join("\n", Engine.log));
		Directory.Delete(dir, true);
	}
}
