/*
 * Keeps the grid of Block components indexed by column and row, places them under the anchor, and
 * finds groups of the same type. Removed blocks are compacted downward and empty columns leftward.
 * After each new board and each fall the grid is written to PlayerPrefs under "board", and Restore
 * reads it back. When a fall leaves no adjacent pair, it starts the SettleGame coroutine on
 * Game.instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The grid of blocks under anchor, cells of 75 units centred on it, (0,0) at the bottom left.
/// </summary>
public class Board : MonoBehaviour {
	public const float CellSize = 75f;

	/// <summary>
	/// Set in Awake; the last board to wake is the one held here.
	/// </summary>
	public static Board instance;

	public int 			columns = 8;
	public int 			rows = 8;
	/// <summary>
	/// Block types are drawn from 0 to colors - 1.
	/// </summary>
	public int 			colors;
	public int 			coins;
	/// <summary>
	/// Not set here; Scene.Command waits on it after each command.
	/// </summary>
	public bool 		locked;

	public Transform 	anchor;
	public Transform 	blockPrefab;
	public Transform 	scorePrefab;

	/// <summary>
	/// A null entry is an empty cell.
	/// </summary>
	public Block[,] 	blocks;

	void Awake() {
		instance = this;
		blocks = new Block[columns, rows];
	}

	/// <summary>
	/// Cell centres are symmetric about the anchor: with 8 columns, x = 0 gives (0 - 3.5) * 75 =
	/// -262.5 and x = 7 gives 262.5.
	/// </summary>
	public Vector3 GetPosition(int x, int y) {
		return new Vector3((x - (columns - 1) / 2f) * CellSize, (y - (rows - 1) / 2f) * CellSize, 0f);
	}

	public Vector3 TranslatePosition(Vector3 worldPosition) {
		return anchor.InverseTransformPoint(worldPosition);
	}

	/// <summary>
	/// Inverse of GetPosition: -262.5 / 75 + 4 = 0.5, which floors to cell 0, and the left edge at
	/// -300 is still 0.
	/// </summary>
	public int GetGridX(float x) {
		return Mathf.FloorToInt(x / CellSize + columns / 2f);
	}

	public int GetGridY(float y) {
		return Mathf.FloorToInt(y / CellSize + rows / 2f);
	}

	public Block GetBlock(int x, int y) {
		// Out-of-range cells read as empty, so neighbour checks at the edges need no bounds test
		// of their own.
		if (x < 0 || x >= columns || y < 0 || y >= rows) return null;
		return blocks[x, y];
	}

	public void ClearBoard() {
		foreach (Block b in blocks) {
			if (b != null) Destroy(b.gameObject);
		}
		blocks = new Block[columns, rows];
	}

	/// <summary>
	/// Old blocks are not destroyed here; AddBlock overwrites the array entries, so ClearBoard must
	/// come first when a board already exists.
	/// </summary>
	public void NewBoard() {
		for (int x = 0; x < columns; x++) {
			for (int y = 0; y < rows; y++) {
				AddBlock(x, y, Random.Range(0, colors), false);
			}
		}
		// Draws cells until that many distinct blocks carry coins. The Min cap lets the loop end:
		// 100 coins on 64 cells places 64.
		for (int placed = 0; placed < Mathf.Min(coins, columns * rows); ) {
			Block b = blocks[Random.Range(0, columns), Random.Range(0, rows)];
			if (b.IsCoin) continue;
			b.IsCoin = true;
			placed++;
		}
		SaveBoard();
	}

	Block AddBlock(int x, int y, int type, bool coin) {
		Transform t = Instantiate(blockPrefab) as Transform;
		t.parent = anchor;
		t.localPosition = GetPosition(x, y);
		Block b = t.GetComponent<Block>();
		b.x = x;
		b.y = y;
		b.Type = type;
		if (coin) b.IsCoin = true;
		blocks[x, y] = b;
		return b;
	}

	/// <summary>
	/// The 4-connected group of blocks of the same type as block, block included.
	/// </summary>
	public List<Block> BfsCheck(Block block) {
		List<Block> group = new List<Block>();
		Queue<Block> queue = new Queue<Block>();
		group.Add(block);
		queue.Enqueue(block);
		while (queue.Count > 0) {
			Block b = queue.Dequeue();
			Block[] next = { GetBlock(b.x - 1, b.y), GetBlock(b.x + 1, b.y), GetBlock(b.x, b.y - 1), GetBlock(b.x, b.y + 1) };
			foreach (Block n in next) {
				if (n != null && n.Type == block.Type && !group.Contains(n)) {
					group.Add(n);
					queue.Enqueue(n);
				}
			}
		}
		return group;
	}

	/// <summary>
	/// Passing false lets a caller remove several blocks and run Fall once.
	/// </summary>
	public void RemoveBlock(Block block, bool fall) {
		blocks[block.x, block.y] = null;
		Destroy(block.gameObject);
		if (fall) Fall();
	}

	public void ShowScoreHUD(int x, int y, int score) {
		Transform hud = Instantiate(scorePrefab) as Transform;
		hud.parent = anchor;
		hud.localPosition = GetPosition(x, y);
		hud.GetComponent<UILabel>().text = score.ToString();
		Destroy(hud.gameObject, 1f);
	}

	/// <summary>
	/// Drops blocks into the empty cells below them and closes empty columns to the left; the level is
	/// settled when no group of two is left.
	/// </summary>
	public void Fall() {
		Block[,] moved = new Block[columns, rows];
		int nx = 0;
		for (int x = 0; x < columns; x++) {
			int ny = 0;
			for (int y = 0; y < rows; y++) {
				Block b = blocks[x, y];
				if (b == null) continue;
				b.x = nx;
				b.y = ny;
				b.transform.localPosition = GetPosition(nx, ny);
				moved[nx, ny++] = b;
			}
			if (ny > 0) nx++;
		}
		blocks = moved;
		SaveBoard();
		if (!CheckMoves()) {
			Game.instance.StartCoroutine("SettleGame");
		}
	}

	/// <summary>
	/// Checking only right and up is enough, since every adjacent pair is seen from its lower or
	/// left block.
	/// </summary>
	public bool CheckMoves() {
		for (int x = 0; x < columns; x++) {
			for (int y = 0; y < rows; y++) {
				Block b = blocks[x, y];
				if (b == null) continue;
				Block right = GetBlock(x + 1, y);
				Block up = GetBlock(x, y + 1);
				if ((right != null && right.Type == b.Type) || (up != null && up.Type == b.Type)) return true;
			}
		}
		return false;
	}

	void SaveBoard() {
		string[] cells = new string[columns * rows];
		for (int x = 0; x < columns; x++) {
			for (int y = 0; y < rows; y++) {
				Block b = blocks[x, y];
				// Cells go column by column at x * rows + y, with -1 for empty and type plus 100
				// for a coin block: a type-3 coin block saves as 103.
				cells[x * rows + y] = b == null ? "-1" : (b.Type + (b.IsCoin ? 100 : 0)).ToString();
			}
		}
		PlayerPrefs.SetString("board", string.Join(",", cells));
	}

	/// <summary>
	/// Rebuilds the grid that Fall saved.
	/// </summary>
	public void Restore() {
		ClearBoard();
		string saved = PlayerPrefs.GetString("board");
		// With nothing saved, the board is left cleared and empty.
		if (string.IsNullOrEmpty(saved)) return;
		string[] cells = saved.Split(',');
		for (int x = 0; x < columns; x++) {
			for (int y = 0; y < rows; y++) {
				int cell = int.Parse(cells[x * rows + y]);
				// 103 decodes to type 3 with a coin; -1 cells stay empty.
				if (cell >= 0) AddBlock(x, y, cell % 100, cell >= 100);
			}
		}
	}
}
