using UnityEngine;

/// <summary>
/// Shows a number on the UILabel beside it through format.
/// </summary>
public class NumberLabel : MonoBehaviour {
	public string format = "{0:N0}";

	float number;
	UILabel _label;
	UILabel label {
		get {
			if (_label == null) {
				_label = GetComponent<UILabel>();
			}
			return _label;
		}
	}

	public float Number {
		get {
			return number;
		}
		set {
			number = value;
			label.text = string.Format(format, value);
		}
	}

	public void SetText(string text) {
		label.text = text;
	}
}
