/*
 * Toggles the brush item popup. A click flips the checkbox only when no shop, pause or game over
 * panel is active and the player has stars; otherwise it opens the star purchase. The checkbox's
 * OnActivate then shows the popup, which plays its animation and unchecks every BrushItem, or
 * hides it.
 */
using UnityEngine;

public class BrushButton : MonoBehaviour
{
    public GameObject popupPanel;
    public BrushItem[] items;
    public UICheckbox checkbox;

    public GameObject pausePanel;
    public GameObject gameoverPanel;
    public GameObject shopPanel;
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
    public int count = 0;
    public void ShowPopup()
    {
        popupPanel.SetActive(true);
        popupPanel.animation.Play("ShowPopup");
        ClearSelection();
    }
    public void HidePopup()
    {
        // Unchecks the toggle as well, so hiding the popup from code keeps the checkbox matched to
        // the panel.
        checkbox.isChecked = false;
        popupPanel.SetActive(false);
    }
    public void ClearSelection()
    {
        foreach (BrushItem t in items)
        {
            t.checkbox.isChecked = false;
        }
    }
    void OnActivate(bool check)
    {
        if (checkbox.isChecked)
        {
            ShowPopup();
        }
        else
        {
            HidePopup();
        }
    }
    public void OnClick()
    {
        if (!shopPanel.activeSelf && !pausePanel.activeSelf && !gameoverPanel.activeSelf)
        {
            if (ItemsModel.instance.GetStars() > 0)
            {
                checkbox.isChecked = !checkbox.isChecked;
            }
            else
            {
                ItemsModel.instance.BuyStars();
            }
        }
    }
}
