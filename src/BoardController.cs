/*
 * Turns taps on the puzzle board into block removals and item effects. OnPress maps the hit point
 * to a grid cell. In NormalMode it removes the tapped block's group at once through FloodRem. In
 * an item mode it stores the cell in pressX and pressY and draws preview cursors, and PressConfirm
 * later starts the matching removal coroutine. Each coroutine sets board.locked while it animates,
 * then removes blocks, scores one per block plus 100 per coin, shows the score, calls board.Fall
 * and clears the cursors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoardController : MonoBehaviour
{

    public Board board;
    /// <summary>
    /// Cursor objects currently drawn on the board; ClearCursors destroys every one of them and
    /// empties the list.
    /// </summary>
    public List<Transform> cursors = new List<Transform>();
    /// <summary>
    /// Current input mode; BrushItem sets it to DestroyOneMode, and PressConfirm and OnEnable put
    /// it back to NormalMode.
    /// </summary>
    public BoardMode mode;

    public Transform forkPrefab;
    public Transform beePrefab;
    public Transform skimmerPrefab;
    public Transform bomberPrefab;
    public Transform fishPrefab;
    public Transform bombPrefab;
    public Transform cursorPrefab;

    public AudioClip failClip;

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened BoardController.
    /// </summary>
    public static BoardController instance;
    public AudioClip popSound;
    public AudioClip fishSound;
    public AudioClip brushSound;
    /// <summary>
    /// Cell stored by OnPress in item modes and read back by PressConfirm, which fetches the block
    /// there again and does nothing if the cell is empty.
    /// </summary>
    public int pressX;
    public int pressY;
    public GameObject amazing;
    public GameObject exellent;
    public GameObject fantasic;
    /// <summary>
    /// Block type that OneRem paints onto the chosen block; BrushItem sets it.
    /// </summary>
    public int targetType;
    public AudioClip[] popSounds;
    /// <summary>
    /// Index into popSounds for the next clip; DoPlayPopSound resets it to 0 each time it starts.
    /// </summary>
    public int soundIndex;
    /// <summary>
    /// Number of clips the next DoPlayPopSound run plays, set just before it starts.
    /// </summary>
    int soundCount;
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Read in Start, which Unity runs after all Awake calls, so a Board.instance assigned
        // during Awake is already present.
        board = Board.instance;
    }
    void OnPress(bool isDown)
    {
        // Input is ignored while an effect holds the lock, and only the press-down edge is
        // handled.
        if (board.locked) return;
        if (!isDown) return;
        ClearCursors();

        // Converts the last UI camera hit into board space before it is mapped to a column and
        // row.
        Vector3 p = board.TranslatePosition(UICamera.lastHit.point);
        int x = board.GetGridX(p.x);
        int y = board.GetGridY(p.y);
        Block block = board.GetBlock(x, y);
        if (block != null)
        {
            if (mode == BoardMode.NormalMode)
            {
                FloodRem(block);
            }
            else
            {
                // In item modes a press only selects: the cell is kept for PressConfirm and the
                // mode's preview is drawn.
                pressX = x;
                pressY = y;
                ShowCursors(block);
            }

        }
    }
    public void PressConfirm()
    {
        // Same lock check as OnPress, so confirming during an animation does nothing and leaves
        // the mode as it is.
        if (board.locked) return;
        int x = pressX;
        int y = pressY;
        Block block = board.GetBlock(x, y);
        if (block != null)
        {
            // Each item case starts a coroutine and returns at once; the lock the coroutine sets,
            // not this method, holds off further input.
            switch (mode)
            {
                case BoardMode.NormalMode:
                    FloodRem(block);
                    break;
                case BoardMode.DestroyOneMode:
                    StartCoroutine(OneRem(block));
                    break;
                case BoardMode.DestroyRowMode:
                    StartCoroutine(RowRem(block));
                    break;
                case BoardMode.DestroyColumnMode:
                    StartCoroutine(ColumnRem(block));
                    break;
                case BoardMode.DestroyAreaMode:
                    StartCoroutine(AreaRem(block));
                    break;
                case BoardMode.DestroyColorMode:
                    StartCoroutine(ColorRem(block));
                    break;

            }
            if (mode != BoardMode.NormalMode)
            {
                // Only item modes are reported to ItemManager.ApplyMode.
                ItemManager.instance.ApplyMode(mode);
            }
            // Reset right away, so the next press is a normal one even while the started effect is
            // still animating.
            mode = BoardMode.NormalMode;
        }
    }
    public void FloodRem(Block block)
    {
        int x = block.x;
        int y = block.y;
        // A group of fewer than two blocks counts as a failed tap.
        List<Block> blocks = board.BfsCheck(block);
        if (blocks.Count < 2)
        {
            // The penalty scales with Game.factor: for factor 3, t = -10 * 3 * 10 = -300, added as
            // a bonus and shown at the tapped cell.
            int t = -10 * Game.instance.factor * 10;
            Game.instance.AddBonus(t);
            board.ShowScoreHUD(x, y, t);
            AM.sfx.PlayOneShot(failClip);
        }
        else
        {
            int gold = 0;
            foreach (Block b in blocks)
            {
                if (b.IsCoin) gold++;
                board.RemoveBlock(b, false);
            }
            if (blocks.Count != 0)
            {
                PlayPopSound(blocks.Count);
            }
            // A 6-block group holding 2 coins sends 2 * 100 + 6 = 206 to AddScore, and the HUD
            // shows AddScore's return value.
            int score = Game.instance.AddScore(gold * 100 + blocks.Count);
            // Thresholds drop by one every 7 levels through integer division. At level 14 they are
            // 13, 10 and 6 blocks, and only the highest one reached is shown.
            if (blocks.Count >= 15 - Game.instance.level / 7)
            {
                fantasic.SetActive(true);
            }
            else if (blocks.Count >= 12 - Game.instance.level / 7)
            {
                exellent.SetActive(true);
            }
            else if (blocks.Count >= 8 - Game.instance.level / 7)
            {
                amazing.SetActive(true);
            }
            board.ShowScoreHUD(x, y, score);
            // Fall runs once, after the whole group has been removed.
            board.Fall();
        }
    }
    // 播放泡泡音效
    public void PlayPopSound(int count = 1)
    {
        // Stopping by name cuts off any sequence still playing, so the new one restarts from the
        // first clip with the new count. The string form of StartCoroutine is what makes a stop by
        // name possible.
        StopCoroutine("DoPlayPopSound");
        soundCount = count;
        StartCoroutine("DoPlayPopSound");
    }
    IEnumerator DoPlayPopSound()
    {
        soundIndex = 0;
        // Plays one clip per step, 0.1 s apart, cycling through popSounds: a count of 5 with 3
        // clips plays indices 0, 1, 2, 0, 1.
        for (int i = 0; i < soundCount; i++)
        {
            AM.sfx.PlayOneShot(popSounds[soundIndex]);
            soundIndex = (soundIndex + 1) % popSounds.Length;
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// The brush recolors the block instead of removing it. It holds the lock for one second while
    /// the fork is shown, then sets the block's Type to targetType.
    /// </summary>
    public IEnumerator OneRem(Block block)
    {
        board.locked = true;
        Transform fork = Instantiate(forkPrefab) as Transform;
        fork.parent = board.anchor;
        fork.localPosition = board.GetPosition(block.x, block.y);
        yield return new WaitForSeconds(1);
        Destroy(fork.gameObject);
        board.locked = false;
        AM.sfx.PlayOneShot(brushSound);
        block.Type = targetType;
        ClearCursors();
    }
    public IEnumerator RowRem(Block block)
    {
        int x = block.x;
        int y = block.y;

        board.locked = true;
        int count = 0;
        int c = 0;
        Transform bee = Instantiate(beePrefab) as Transform;
        bee.parent = board.anchor;
        float duration = 0.1f;
        // The bee sweeps from column board.columns down to -2, one cell per 0.1 s step, so it
        // starts and ends beyond both edges; GetBlock is also called for those off-board columns.
        for (int i = board.columns; i >= -2; i--)
        {
            Vector3 p1 = board.GetPosition(i + 1, y);
            // p2 is the offset from p1 to the next cell, not the cell's position, and is passed to
            // unclampedVector3Lerp in that form.
            Vector3 p2 = board.GetPosition(i, y) - p1;
            // t is checked after the position is set, so the last frame of each step uses a t at
            // or past duration.
            for (float t = 0f; true; t += Time.deltaTime)
            {
                bee.localPosition = TweenUtils.unclampedVector3Lerp(p1, p2, Linear.EaseNone(t, 0f, 1f, duration));
                if (t >= duration) break;
                yield return null;
            }

            // Each cell is cleared as the bee reaches it, and each removal plays its own pop.
            Block b = board.GetBlock(i, y);
            if (b != null)
            {
                if (b.IsCoin) c++;
                count += 1;
                board.RemoveBlock(b, false);
                PlayPopSound();
            }
        }
        Destroy(bee.gameObject);
        board.locked = false;
        // Same scoring as FloodRem, shown at the chosen cell.
        int score = Game.instance.AddScore(count + c * 100);
        board.ShowScoreHUD(x, y, score);
        board.Fall();
        ClearCursors();
    }
    public IEnumerator ColumnRem(Block block)
    {
        int x = block.x;
        int y = block.y;
        board.locked = true;
        int count = 0;
        int c = 0;
        Transform skimmer = Instantiate(skimmerPrefab) as Transform;
        skimmer.parent = board.anchor;
        float duration = 0.1f;
        // The skimmer starts from row -1 and visits rows 0 through board.rows inclusive, taking
        // 0.1 s per cell.
        for (int i = 0; i <= board.rows; i++)
        {
            Vector3 p1 = board.GetPosition(x, i - 1);
            Vector3 p2 = board.GetPosition(x, i) - p1;
            for (float t = 0f; true; t += Time.deltaTime)
            {
                skimmer.localPosition = TweenUtils.unclampedVector3Lerp(p1, p2, Linear.EaseNone(t, 0f, 1f, duration));
                if (t >= duration) break;
                yield return null;
            }
            Block b = board.GetBlock(x, i);
            if (b != null)
            {
                count += 1;
                if (b.IsCoin) c++;
                board.RemoveBlock(b, false);
                PlayPopSound();
            }
        }
        Destroy(skimmer.gameObject);
        board.locked = false;
        int score = Game.instance.AddScore(count + c * 100);
        board.ShowScoreHUD(x, y, score);
        board.Fall();
        ClearCursors();
    }
    public IEnumerator AreaRem(Block block)
    {
        int xx = block.x;
        int yy = block.y;
        board.locked = true;
        Transform bomb = Instantiate(bombPrefab) as Transform;
        bomb.parent = board.anchor;
        bomb.localPosition = board.GetPosition(xx, yy);
        // Removal starts only after the bomb's legacy Animation has stopped playing.
        Animation bombAnim = bomb.animation;
        while (bombAnim.isPlaying)
        {
            yield return null;
        }
        Destroy(bomb.gameObject);
        int c = 0;
        List<Block> bs = new List<Block>();
        // Collects the 3x3 square around the chosen cell and skips cells off the board: a corner
        // block at (0, 0) yields at most 4 blocks.
        for (int x = -1; x <= 1; x++)
            for (int y = -1; y <= 1; y++)
            {
                int i = xx + x;
                int j = yy + y;
                if (i >= board.columns || i < 0) continue;
                if (j >= board.rows || j < 0) continue;
                Block b = board.blocks[i, j];
                if (b != null)
                {
                    bs.Add(b);
                    // A bomber effect is placed on each collected block before any block is
                    // removed.
                    Transform bomber = Instantiate(bomberPrefab) as Transform;
                    bomber.parent = board.anchor;
                    bomber.localPosition = b.transform.localPosition;
                }
            }
        PlayPopSound();
        foreach (Block b in bs)
        {
            if (b.IsCoin) c++;
            board.RemoveBlock(b, false);
        }
        board.locked = false;
        int score = Game.instance.AddScore(bs.Count + c * 100);
        board.ShowScoreHUD(xx, yy, score);
        board.Fall();
        ClearCursors();
    }
    public IEnumerator ColorRem(Block block)
    {
        int x = block.x;
        int y = block.y;
        // The target is every block whose Type equals the tapped block's Type, found by a full
        // scan of the board.
        int t = block.Type;
        List<Block> bs = new List<Block>();
        List<Transform> fishes = new List<Transform>();
        board.locked = true;
        AM.sfx.PlayOneShot(fishSound);
        for (int i = 0; i < board.columns; i++)
            for (int j = 0; j < board.rows; j++)
            {
                Block b = board.blocks[i, j];
                if (b != null && b.Type == t)
                {
                    bs.Add(b);
                    // fishes and bs grow together, so fishes[i] always belongs to bs[i] in the
                    // tweens below; each fish starts in column board.columns of its block's row.
                    Transform fish = Instantiate(fishPrefab) as Transform;
                    fish.parent = board.anchor;
                    fish.localPosition = board.GetPosition(board.columns, b.y);
                    fishes.Add(fish);
                }
            }
        // 小鱼飞过去
        for (float elapsed = 0f, duration = 0.5f; true; )
        {
            yield return null;
            elapsed += Time.deltaTime;
            for (int i = 0, count = fishes.Count; i < count; i++)
            {
                Block b = bs[i];
                fishes[i].localPosition = TweenUtils.unclampedVector3Lerp(board.GetPosition(board.columns, b.y), b.transform.localPosition - board.GetPosition(board.columns, b.y), Mathf.Clamp01(Linear.EaseNone(elapsed, 0f, 1f, duration)));
            }
            if (elapsed >= duration) break;
        }
        // 小鱼拜动
        for (int k = 0; k < 4; k++)
        {
            // Four swings of 0.25 s each: even k turns from 0 to 15 degrees and odd k turns back
            // from 15 to 0, one second in all.
            for (float elapsed = 0f, duration = 0.25f, start = 0, end = 15F; true; )
            {
                yield return null;
                elapsed += Time.deltaTime;
                float angle = Mathf.Clamp(Linear.EaseNone(elapsed, start, end, duration), start, end);
                if (k % 2 == 1)
                    angle = end - angle;
                for (int i = 0, count = fishes.Count; i < count; i++)
                {
                    fishes[i].localRotation = Quaternion.Euler(0, 0, angle);
                }
                if (elapsed >= duration) break;
            }
        }
        int c = 0;
        // Positions and rows are copied before RemoveBlock, so the exit tween needs nothing from
        // the removed blocks.
        Vector3[] fishPoses = new Vector3[bs.Count];
        int[] ys = new int[bs.Count];
        int ii = 0;
        foreach (Block b in bs)
        {
            fishPoses[ii] = b.transform.localPosition;
            ys[ii] = b.y;
            ii++;
            if (b.IsCoin) c++;
            board.RemoveBlock(b, false);
        }
        PlayPopSound();
        // 小鱼飞往那头
        for (float elapsed = 0f, duration = 0.7f; true; )
        {
            yield return null;
            elapsed += Time.deltaTime;
            for (int i = 0, count = fishes.Count; i < count; i++)
            {
                // The exit tween lasts 0.7 s, heads toward column -4 in each fish's row and is not
                // clamped.
                fishes[i].localPosition = TweenUtils.unclampedVector3Lerp(fishPoses[i], board.GetPosition(-4, ys[i]) - fishPoses[i], Linear.EaseNone(elapsed, 0f, 1f, duration));
            }
            if (elapsed >= duration) break;
        }
        foreach (Transform fish in fishes)
        {
            Destroy(fish.gameObject);
        }
        board.locked = false;
        int score = Game.instance.AddScore(bs.Count + c * 100);
        board.ShowScoreHUD(x, y, score);
        board.Fall();
        ClearCursors();
    }
    /// <summary>
    /// Re-enabling drops leftover cursors and any pending item mode, so a selection never carries
    /// over.
    /// </summary>
    void OnEnable()
    {
        ClearCursors();
        mode = BoardMode.NormalMode;
        soundIndex = 0;
    }
    /// <summary>
    /// Called at the start of each new selection and at the end of each item effect.
    /// </summary>
    public void ClearCursors()
    {
        foreach (Transform t in cursors)
        {
            Destroy(t.gameObject);
        }
        cursors.Clear();
    }
    /// <summary>
    /// NormalMode matches no case, so it draws nothing.
    /// </summary>
    void ShowCursors(Block block)
    {
        ClearCursors();
        switch (mode)
        {
            case BoardMode.DestroyOneMode:
                OneCursor(block);
                break;
            case BoardMode.DestroyRowMode:
                RowCursor(block);
                break;
            case BoardMode.DestroyColumnMode:
                ColumnCursor(block);
                break;
            case BoardMode.DestroyAreaMode:
                AreaCursor(block);
                break;
            case BoardMode.DestroyColorMode:
                ColorCursor(block);
                break;
        }
    }
    void OneCursor(Block block)
    {
        Transform t = Instantiate(cursorPrefab) as Transform;
        t.parent = board.anchor;
        t.localPosition = block.transform.localPosition;
        Cursor c = t.GetComponent<Cursor>();
        // Cursor.Type values used here: 0 for single cells (also used per block by ColorCursor), 1
        // for a row, 2 for a column and 3 for an area.
        c.Type = 0;
        cursors.Add(t);
    }
    void RowCursor(Block block)
    {
        Transform t = Instantiate(cursorPrefab) as Transform;
        t.parent = board.anchor;
        // One cursor centered on the row; with 8 columns it sits at column 4, by integer division.
        t.localPosition = board.GetPosition(board.columns / 2, block.y);
        Cursor c = t.GetComponent<Cursor>();
        c.Type = 1;
        cursors.Add(t);
    }
    void ColumnCursor(Block block)
    {
        Transform t = Instantiate(cursorPrefab) as Transform;
        t.parent = board.anchor;
        t.localPosition = board.GetPosition(block.x, board.rows / 2);
        Cursor c = t.GetComponent<Cursor>();
        c.Type = 2;
        cursors.Add(t);
    }
    void AreaCursor(Block block)
    {
        Transform t = Instantiate(cursorPrefab) as Transform;
        t.parent = board.anchor;
        t.localPosition = board.GetPosition(block.x, block.y);
        Cursor c = t.GetComponent<Cursor>();
        c.Type = 3;
        cursors.Add(t);
    }
    void ColorCursor(Block block)
    {
        for (int x = 0; x < board.columns; x++)
        {
            for (int y = 0; y < board.rows; y++)
            {
                // blocks[x, y] is tested with Unity's object-to-bool conversion, which is false
                // for null or destroyed objects; one cursor is added for each matching block.
                if (board.blocks[x, y] && board.blocks[x, y].Type == block.Type)
                {
                    Transform t = Instantiate(cursorPrefab) as Transform;
                    t.parent = board.anchor;
                    t.localPosition = board.GetPosition(x, y);
                    Cursor c = t.GetComponent<Cursor>();
                    c.Type = 0;
                    cursors.Add(t);
                }
            }
        }
    }
}
