using UnityEngine;

/// <summary>
/// Counts the tools used in a game; each use takes a star.
/// </summary>
public class ItemManager : MonoBehaviour {
	public static ItemManager instance;

	public int[] 	usedCounts = new int[5];
	public float 	ratio = 1f;

	void Awake() {
		instance = this;
	}

	public void ClearCounts() {
		for (int i = 0; i < usedCounts.Length; i++) {
			usedCounts[i] = 0;
		}
	}

	public void ApplyMode(BoardMode mode) {
		usedCounts[(int)mode - 1]++;
		ItemsModel.instance.AddStars(-1);
		Game.instance.hud.Refresh();
	}

	public bool CanRevive() {
		return ItemsModel.instance.GetStars() > 0;
	}

	public void Clear() {
		BoardController.instance.mode = BoardMode.NormalMode;
		BoardController.instance.ClearCursors();
	}
}
