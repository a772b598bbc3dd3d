/*
 * One tile in the clothes picker, indexed into ClothesManager.clothes. Refresh draws its icon, its
 * coin or star price and a lock overlay. A click on a locked tile first reveals the price and a
 * second click tries to buy, while a click on an unlocked tile checks it. Checking a tile makes it
 * the worn outfit through OnActivate, and every click folds away any other tile's open price.
 */
using UnityEngine;

public class ClothesButton : MonoBehaviour
{

    public int index;
    public bool showingPrice = false;

    public UISprite background;
    public GameObject lockObject;
    public GameObject priceNode1;
    public GameObject priceNode2;
    public GameObject priceBackground;
    public UILabel priceLabel1;
    public UILabel priceLabel2;

    public UICheckbox checkbox;

    public Transform t1;
    public Transform t2;

    bool mStarted;

    ClothesManager _cm;
    public ClothesManager cm
    {
        get
        {
            if (_cm == null)
            {
                _cm = FindObjectOfType(typeof(ClothesManager)) as ClothesManager;
            }
            return _cm;
        }
    }
    void Start()
    {
        mStarted = true;
        // Start does the first refresh and sets mStarted, because OnEnable runs before Start on
        // the first enable and is skipped then.
        OnEnable();
    }
    void OnEnable()
    {
        if (!mStarted)
        {
            return;
        }
        ResetState();
        Refresh();
    }
    void ResetState()
    {
        showingPrice = false;
        t1.localScale = Vector3.one;
        // Along with clearing showingPrice, t1 is set to full scale and t2 is squashed to zero
        // width.
        t2.localScale = new Vector3(0f, 1f, 1f);
    }
    public void Refresh()
    {
        // Icons are numbered from 1 in two digits: index 0 uses "hk-clothes-ico-01".
        background.spriteName = string.Format("hk-clothes-ico-{0:00}", index + 1);
        // A nonzero coin price shows the coin node; otherwise the star price node is shown.
        if (cm.clothes[index].coins != 0)
        {
            priceNode2.SetActive(false);
            priceNode1.SetActive(true);
        }
        else
        {
            priceNode1.SetActive(false);
            priceNode2.SetActive(true);
        }
        priceLabel1.text = cm.clothes[index].coins.ToString();
        priceLabel2.text = cm.clothes[index].stars.ToString();
        if (cm.IsClothesUnlocked(index))
        {
            lockObject.SetActive(false);
            background.alpha = 1f;
        }
        else
        {
            lockObject.SetActive(true);
            background.alpha = 0.5f;
        }
    }
    void OnClick()
    {
        if (!cm.IsClothesUnlocked(index))
        {
            if (showingPrice)
            {
                // If the purchase fails, the price stays open and the tile stays unchecked.
                if (cm.BuyClothes(this))
                {
                    Refresh();
                    ActiveAnimation.Play(animation, "ShowPrice", AnimationOrTween.Direction.Reverse);
                    showingPrice = false;
                    checkbox.isChecked = true;
                }
            }
            else
            {
                ActiveAnimation.Play(animation, "ShowPrice", AnimationOrTween.Direction.Forward);
                showingPrice = true;
            }
        }
        else
        {
            checkbox.isChecked = true;

        }
        // Any other tile still showing its price is folded back, so after a click at most this
        // tile's price is open.
        ClothesButton[] cbs = FindObjectsOfType(typeof(ClothesButton)) as ClothesButton[];
        foreach (ClothesButton b in cbs)
        {
            if (b != this && b.showingPrice)
            {
                ActiveAnimation.Play(b.animation, "ShowPrice", AnimationOrTween.Direction.Reverse);
                b.showingPrice = false;
            }
        }
    }
    void OnActivate(bool check)
    {
        if (check)
        {
            cm.currentClothes = index;
            cm.RefreshMainKitty();
        }
    }

}
