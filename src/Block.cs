/*
 * A grid cell at x, y. Type picks its star sprite, and IsCoin can attach a coin child.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	public UISprite sprite;
	public Transform coinPrefab;

	public int x;
	public int y;


	
	private int type;

	public int Type {
		get {
			return type;
		}
		set {
			type = value;
			// Example: Type 3 selects sprite star3. MakePixelPerfect then sizes it to that sprite.
			sprite.spriteName = string.Format("star{0}", type);
			sprite.MakePixelPerfect();
		}
	}
	
	private bool isCoin;
	
	public bool IsCoin {
		get {
			return isCoin;
		}
		set {
			isCoin = value;
			// Only setting true spawns a coin, and each such set adds one more child.
			if (isCoin) {
				Transform go = Instantiate(coinPrefab) as Transform;
				go.name = "Coin";
				go.parent = transform;
				go.localPosition = new Vector3 (0, 0, -15);
			}
		}
	}	
}
