/*
 * Fills a fixed set of score slots with the saved top scores and their levels on every enable,
 * then shows the lifetime bubble count written by Game.AddScore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HighScore : MonoBehaviour {

	public Transform[]	scoreSlots;
	public UILabel		coinLabel;
	public UILabel		bubbleLabel;

	void OnEnable() {
		List<int> scores = UserData.instance.LoadScore();
		List<int> levels = UserData.instance.LoadLevels();
		for (int i=0; i < scoreSlots.Length; i++) {
			// Slots beyond the saved scores are blanked so text from an earlier showing does not
			// remain.
			if (i >= scores.Count) {
				// Each slot needs Score, No and Level children with a UILabel, or the lookup
				// fails.
				scoreSlots[i].Find("Score").GetComponent<UILabel>().text = string.Empty;
				scoreSlots[i].Find("No").GetComponent<UILabel>().text = string.Empty;
				scoreSlots[i].Find("Level").GetComponent<UILabel>().text = string.Empty;
			}
			else {
				scoreSlots[i].Find("Score").GetComponent<UILabel>().text = scores[i].ToString();
				scoreSlots[i].Find("No").GetComponent<UILabel>().text = (i+1)+".";
				// The levels list may be shorter than the scores; those slots get a blank level.
				if (levels.Count > i) {
					scoreSlots[i].Find("Level").GetComponent<UILabel>().text = "Level "+levels[i];
				}
				else {
					scoreSlots[i].Find("Level").GetComponent<UILabel>().text = string.Empty;
				}
			}
		}

		this.bubbleLabel.text = PlayerPrefs.GetInt("total_bubbles").ToString();
	}

}
