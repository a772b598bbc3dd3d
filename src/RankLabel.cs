/*
 * Shows the "score" leaderboard rank with thousands separators each time it is enabled, or "no
 * rank" when there is no record or the rank is 0.
 */
using UnityEngine;

public class RankLabel : MonoBehaviour {
	private UILabel		_label;

	private UILabel label {
		get {
			if (_label == null) {
				_label = GetComponent<UILabel>();
			}

			return _label;
		}
	}

	void OnEnable() {
		Refresh();
	}

	protected void Refresh() {
		Lanroro.GameCenterRecord record = Lanroro.GameCenter.GetGameCenterRecord("score", 0, 0);
		if (record == null || record.rank == 0) {
			label.text = "no rank";
		}
		else {
			label.text = string.Format("{0:N0}", record.rank);
		}
	}
}
