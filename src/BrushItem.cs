/*
 * Handles one brush choice in the popup. Start names its two sprites from type. When the item is
 * checked, a click sets the board's targetType and DestroyOneMode so the next confirmed tap paints
 * that type. When it is unchecked, a click returns the board to NormalMode if it is still in brush
 * mode.
 */
using UnityEngine;

public class BrushItem : MonoBehaviour
{

    public int type;
    BoardController _boardController;
    ItemManager _itemManager;
    UICheckbox _checkbox;

    public UISprite bgSprite;
    public UISprite frontSprite;
    /// <summary>
    /// Found by scene search on first use and cached.
    /// </summary>
    public BoardController boardController
    {
        get
        {
            if (_boardController == null)
            {
                _boardController = FindObjectOfType(typeof(BoardController)) as BoardController;
            }
            return _boardController;
        }
    }
    public ItemManager itemManager
    {
        get
        {
            if (_itemManager == null)
            {
                _itemManager = FindObjectOfType(typeof(ItemManager)) as ItemManager;
            }
            return _itemManager;
        }
    }
    public UICheckbox checkbox
    {
        get
        {
            if (_checkbox == null)
            {
                _checkbox = GetComponent<UICheckbox>();
            }
            return _checkbox;
        }
    }
    void Start()
    {
        // With type 2 the sprites are "magic-brush-ico2" and "magic-brush-ico2-selected".
        bgSprite.spriteName = string.Format("magic-brush-ico{0}", type);
        frontSprite.spriteName = string.Format("magic-brush-ico{0}-selected", type);
    }
    public void OnClick()
    {
        if (checkbox.isChecked)
        {
            boardController.targetType = type;
            boardController.mode = BoardMode.DestroyOneMode;
            boardController.ClearCursors();
        }
        else
        {
            // Only DestroyOneMode is cancelled, so unchecking never clears a different item mode.
            if (boardController.mode == BoardMode.DestroyOneMode)
            {
                boardController.mode = BoardMode.NormalMode;
                boardController.ClearCursors();
            }
        }
    }
}
