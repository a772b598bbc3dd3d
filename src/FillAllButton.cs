/*
 * Calls Refresh on click and on enable; enabling also starts a Blink loop that waits half a second
 * per pass until the GameObject is deactivated.
 */
using UnityEngine;
using System.Collections;

public class FillAllButton : MonoBehaviour {
	public UILabel		priceLabel;
	
	public GameObject	price;
	public GameObject	text;

	void OnClick() {
		this.Refresh();
	}
	
	void OnEnable() {
		this.Refresh();
		StartCoroutine("Blink");
	}
	
	public void Refresh() {
	}
	
	IEnumerator Blink() {
		while(true) {
			yield return new WaitForSeconds(0.5f);
		}
	}
}
