/*
 * Sizes a clickable box to one of four shapes chosen by Type, keeping the collider and the sprite
 * the same size, and forwards every click on it to the board's confirm action.
 */
using UnityEngine;
using System;

public class Cursor : MonoBehaviour {
	public UISlicedSprite sprite;

	private int type = 0;

	public int Type {
		get {
			return type;
		}
		set {
			type = value;
			// Values outside 0 to 3 are stored but leave the collider and sprite at their previous
			// size; for example, 1 gives a 640 by 75 horizontal strip and 2 the matching vertical
			// one.
			switch(type) {
			case 0:
				((BoxCollider)this.collider).size = new Vector3(75, 75, -3);
				sprite.transform.localScale = new Vector3(75, 75, 0);
				break;
			case 1:
				((BoxCollider)this.collider).size = new Vector3(640, 75, -3);
				sprite.transform.localScale = new Vector3(640, 75, 0);
				break;
			case 2:
				((BoxCollider)this.collider).size = new Vector3(75, 640, -3);
				sprite.transform.localScale = new Vector3(75, 640, 0);
				break;
			case 3:
				((BoxCollider)this.collider).size = new Vector3(225, 225, -3);
				sprite.transform.localScale = new Vector3(225, 225, 0);
				break;
			}
		}
	}

	void OnClick() {
		BoardController.instance.PressConfirm();
	}
	

}
