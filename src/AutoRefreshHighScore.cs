/*
 * On enable, shows the stored top score in this object's NumberLabel.
 */
using UnityEngine;

public class AutoRefreshHighScore : MonoBehaviour {
	NumberLabel _label = null;
	public NumberLabel label {
		get {
			if (_label == null) {
				_label = GetComponent<NumberLabel>();
			}
			return _label;
		}
	}
	
	void OnEnable () {
		label.Number = UserData.instance.GetTopScore();
	}
}
