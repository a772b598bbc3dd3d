/*
 * Shop entry holding an index and a label that calls Refresh when enabled and when clicked.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour {

	public int 		index;

	public UILabel	label;

	void Awake () {
	}

	void OnClick() {
		this.Refresh();
	}

	void OnEnable() {
		this.Refresh();
	}

	public void Refresh() {
	}

}
