/*
 * Keeps the ten best scores and their levels as two comma lists in PlayerPrefs, aligned by index
 * and sorted high to low. Each save also reports the score to GameCenter.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ten best scores, each with its level.
/// </summary>
public class UserData {
	static UserData _instance;
	public static UserData instance {
		get {
			if (_instance == null) {
				_instance = new UserData();
			}
			return _instance;
		}
	}

	public void SaveScore(int level, int score) {
		List<int> scores = LoadScore();
		List<int> levels = LoadLevels();
		int i = 0;
		// A new score goes after equal ones: saving 50 into 80,50,20 inserts it at index 2.
		while (i < scores.Count && scores[i] >= score) {
			i++;
		}
		scores.Insert(i, score);
		levels.Insert(i, level);
		// Both lists are cut together, so an eleventh score drops the lowest pair.
		if (scores.Count > 10) {
			scores.RemoveRange(10, scores.Count - 10);
			levels.RemoveRange(10, levels.Count - 10);
		}
		PlayerPrefs.SetString("scores", string.Join(",", scores));
		PlayerPrefs.SetString("levels", string.Join(",", levels));
		Lanroro.GameCenter.ReportAscScore("score", score);
	}

	public int GetTopScore() {
		List<int> scores = LoadScore();
		return scores.Count > 0 ? scores[0] : 0;
	}

	public List<int> LoadScore() {
		return Load("scores");
	}

	public List<int> LoadLevels() {
		return Load("levels");
	}

	List<int> Load(string key) {
		List<int> list = new List<int>();
		foreach (string s in PlayerPrefs.GetString(key).Split(',')) {
			// An unset key splits into one empty string, which is skipped, so the list comes back
			// empty.
			if (s.Length > 0) list.Add(int.Parse(s));
		}
		return list;
	}

	public void SetGameUnfinished(bool unfinished) {
		PlayerPrefs.SetInt("game_unfinished", unfinished ? 1 : 0);
	}
}
