/*
 * Experience is one float in PlayerPrefs under "exp"; level, progress and award title are derived
 * from it on every read. Every five levels earn the next title, and the last title holds for all
 * higher levels.
 */
using UnityEngine;

/// <summary>
/// The player's experience: level L needs 100 x L exp to reach level L+1.
/// </summary>
public class ExpModel {
	static ExpModel _instance;
	public static ExpModel instance {
		get {
			if (_instance == null) {
				_instance = new ExpModel();
			}
			return _instance;
		}
	}

	static string[] awards = { "Recruit", "Private", "Corporal", "Sergeant", "Lieutenant", "Captain", "Major", "Colonel", "General" };

	public float Exp {
		get {
			return PlayerPrefs.GetFloat("exp");
		}
		set {
			PlayerPrefs.SetFloat("exp", value);
		}
	}

	public int Level {
		get {
			int level = 1;
			float exp = Exp;
			// Exp 250: level 1 takes 100, leaving 150, which is under 200, so the level is 2.
			while (exp >= 100 * level) {
				exp -= 100 * level;
				level++;
			}
			return level;
		}
	}

	public float GetProgress() {
		float exp = Exp;
		int level = Level;
		for (int i = 1; i < level; i++) {
			exp -= 100 * i;
		}
		// With exp 250, 150 of the 200 needed for level 2 gives 0.75.
		return exp / (100 * level);
	}

	public int GetAwardIndex() {
		return Mathf.Min((Level - 1) / 5, awards.Length - 1);
	}

	public string GetAward() {
		return awards[GetAwardIndex()];
	}
}
