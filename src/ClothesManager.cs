/*
 * Runs the clothes picker. It builds one ClothesButton per Clothes entry in a grid whose
 * checkboxes share one radio root, and keeps the worn outfit and the unlock flags in Security
 * storage. It sells locked outfits for coins or stars. Buttons call back into it to check unlock
 * state, to buy, and to redraw the main kitty sprite. leftClothes counts the tiles scrolled off
 * and drives the two arrow buttons.
 */
using UnityEngine;

[System.Serializable]
public class Clothes
{
    /// <summary>
    /// Prices; an entry with both set to zero is free and always unlocked.
    /// </summary>
    public int coins;
    public int stars;
}
public class ClothesManager : MonoBehaviour
{
    /// <summary>
    /// Number of tiles visible at once, used here only to decide when the left arrow hides.
    /// </summary>
    public int showingClothes = 5;
    public Clothes[] clothes;
    public ClothesButton[] buttons;

    public UISprite kitty;

    public UIGrid buttonRoot;
    public ClothesButton buttonPrefab;

    public GameObject leftButton;
    public GameObject rightButton;

    public int leftClothes = 0;

    /// <summary>
    /// Kept in Security under "current_clothes" so the choice persists; the getter reads storage on
    /// every access.
    /// </summary>
    public int currentClothes
    {
        get
        {
            return Security.instance.GetInt("current_clothes");
        }
        set
        {
            Security.instance.SetValue("current_clothes", value);
        }
    }

    public int currentPage = 0;

    ItemsModel _itemsModel;
    public bool IsClothesUnlocked(int index)
    {
        if (clothes[index].coins == 0 && clothes[index].stars == 0)
        {
            return true;
        }
        // Paid entries count as unlocked only when "clothes_" + index holds 1, which BuyClothes
        // writes.
        return Security.instance.GetInt("clothes_" + index) == 1;
    }
    public ItemsModel itemsModel
    {
        get
        {
            if (_itemsModel == null)
            {
                _itemsModel = FindObjectOfType(typeof(ItemsModel)) as ItemsModel;
            }
            return _itemsModel;
        }
    }
    ItemManager _im;
    public ItemManager im
    {
        get
        {
            if (_im == null)
            {
                _im = FindObjectOfType(typeof(ItemManager)) as ItemManager;
            }
            return _im;
        }
    }

    HUD _hud;
    public HUD hud
    {
        get
        {
            if (_hud == null)
            {
                _hud = FindObjectOfType(typeof(HUD)) as HUD;
            }
            return _hud;
        }
    }
    Shop _shop;
    public Shop shop
    {
        get
        {
            if (_shop == null)
            {
                _shop = FindObjectOfType(typeof(Shop)) as Shop;
            }
            return _shop;
        }
    }
    void Start()
    {
        buttons = new ClothesButton[clothes.Length];
        for (int i = 0; i < clothes.Length; i++)
        {
            ClothesButton button = Instantiate(buttonPrefab) as ClothesButton;
            button.transform.parent = buttonRoot.transform;
            button.transform.localPosition = Vector3.zero;
            button.name = string.Format("button-{0:00}", i);
            // Every checkbox gets the same radioButtonRoot, which makes them one radio group:
            // checking one tile unchecks the rest.
            button.checkbox.radioButtonRoot = buttonRoot.transform;
            button.index = i;
            buttons[i] = button;
        }
        // The grid is laid out after all buttons are parented, and Refresh then checks the worn
        // outfit's tile.
        buttonRoot.Reposition();
        Refresh();
    }
    public void RefreshMainKitty()
    {
        kitty.spriteName = string.Format("hk-clothes-{0:00}", currentClothes + 1);
    }
    public void Refresh()
    {
        RefreshMainKitty();
        foreach (ClothesButton t in buttons)
        {
            // Checking a tile fires its OnActivate, which writes currentClothes again and redraws
            // the kitty.
            t.checkbox.isChecked = currentClothes == t.index;
        }
        RefreshButtons();
    }
    void RefreshButtons()
    {
        // With 8 clothes and 5 shown, the right arrow hides at leftClothes 0, and at 3 the sum 3 +
        // 5 >= 8 hides the left arrow.
        if (leftClothes <= 0)
        {
            rightButton.SetActive(false);
        }
        else
        {
            rightButton.SetActive(true);
        }
        if (leftClothes + showingClothes >= clothes.Length)
        {
            leftButton.SetActive(false);
        }
        else
        {
            leftButton.SetActive(true);
        }
    }
    /// <summary>
    /// Coins are tried first. A coin price is paid when it is set and affordable; otherwise a star
    /// price is paid when it is set and affordable. For an item costing 500 coins or 3 stars, a
    /// player with 200 coins and 5 stars pays 3 stars. If neither price can be paid, it opens the
    /// coin purchase when a coin price exists and the star purchase otherwise, then returns false.
    /// </summary>
    public bool BuyClothes(ClothesButton button)
    {
        if (clothes[button.index].coins != 0 && itemsModel.GetCoins() >= clothes[button.index].coins)
        {
            itemsModel.AddCoins(-clothes[button.index].coins);
            Security.instance.SetValue("clothes_" + button.index, 1);
            AM.sfx.BuySound();
            button.Refresh();
            hud.Refresh();
            return true;
        }
        else if (clothes[button.index].stars != 0 && itemsModel.GetStars() >= clothes[button.index].stars)
        {
            itemsModel.AddStars(-clothes[button.index].stars);
            Security.instance.SetValue("clothes_" + button.index, 1);
            AM.sfx.BuySound();
            button.Refresh();
            hud.Refresh();
            return true;
        }
        else
        {
            if (clothes[button.index].coins != 0)
            {
                ItemsModel.instance.BuyCoins();
            }
            else
            {
                ItemsModel.instance.BuyStars();
            }
        }
        return false;
    }
    void LeftPage()
    {
        leftClothes++;
        RefreshButtons();
        // The grid slides to x = -leftClothes * cellWidth, so at leftClothes 2 it sits two cells
        // to the left.
        TweenPosition.Begin(buttonRoot.gameObject, 0.5f, new Vector3(-leftClothes * buttonRoot.cellWidth, 0f, 0f));
    }
    void RightPage()
    {
        leftClothes--;
        RefreshButtons();
        TweenPosition.Begin(buttonRoot.gameObject, 0.5f, new Vector3(-leftClothes * buttonRoot.cellWidth, 0f, 0f));
    }
}
