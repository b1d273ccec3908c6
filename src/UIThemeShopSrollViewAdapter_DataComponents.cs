/*
 * Holds the theme model and the view holder for one scroll item. CollectViews finds the child
 * widgets and wires the buy and equip buttons once per holder. UpdateViews runs each time a holder
 * is bound and sets the lock, buy button and border from ownThemes and the selected theme index.
 * BuyTheme spends gems to unlock a theme. Equip saves the selection, asks the adapter to move the
 * border and applies the theme.
 */
using System.Globalization;
using DoozyUI;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyScrollView;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util.CellViewsHolderBehaviours;
using Simple_Utility_Template;
using SIS;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Model for one theme. index is the item's position in the group, and themeID holds the item id
/// string.
/// </summary>
public class ThemeSlot
{
    public int index;
    public Sprite icon;
    public string themeID;

    public string name;
    /// <summary>
    /// Copy of currency.amount used for display. BuyTheme charges currency.amount.
    /// </summary>
    public int price;
    public IAPCurrency currency;
}

public class ThemeSlotViewHolder : BaseItemViewsHolder
{
    Image themeBG;
    TextMeshProUGUI price;
    GameObject  iconCoin, iconToken;
    Button btnSelectTheme;
    GameObject lockIcon;
    GameObject selectBorder;
    Button btnBuy;
    TextMeshProUGUI lbName;

    public bool HasBoughtItem;
    ThemeSlot Data;

    /// <summary>
    /// Indexes ownThemes and is compared with indexCurrentThemeSelect. It is set from the model in
    /// UpdateViews.
    /// </summary>
    public int themeIndex;

    UIThemeShopSrollViewAdapter themeShopAdapter;

    override public void CollectViews()
    {
        base.CollectViews();
        themeBG = root.Find("icon").GetComponent<Image>();
        btnSelectTheme = root.Find("SelectBtn").GetComponent<Button>();
        lockIcon = root.Find("lock").gameObject;
        selectBorder = root.Find("select").gameObject;
        btnBuy = root.Find("btn_buy").GetComponent<Button>();
        price = btnBuy.GetComponentInChildren<TextMeshProUGUI>();
        lbName = root.Find("lblName").GetComponent<TextMeshProUGUI>();

        // Clearing first leaves each button with a single handler.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(BuyTheme);
        btnSelectTheme.onClick.RemoveAllListeners();
        btnSelectTheme.onClick.AddListener(Equip);
    }

    /// <summary>
    /// ShowSelectBorder runs before the selection is saved, so a newly chosen theme still differs
    /// from the saved index and blinks. The adapter's second ShowSelectBorder call then finds them
    /// equal and skips the blink.
    /// </summary>
    private void Equip() {
        ShowSelectBorder(true);
        LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect = themeIndex;
        themeShopAdapter.ShowVisibleBorder(this);
        LocalPlayerProfile.Instance.SaveCommonData(false);
         Gameplay.Instance.GetTheme(true);
    }
    private void BuyTheme()
    {
      
        // Buying a theme already owned does nothing.
        if (LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex])
            return;
      

        // Not enough gems opens the token dialog and nothing is charged.
        if (LocalPlayerProfile.Instance.gameData.gem < Data.currency.amount)
        {
            DialogManager.Instance.ShowDialog(DialogIndex.Trigger_Token);
            return;
        }

        // Gems are taken and the theme is marked owned in memory before one save writes both.
        LocalPlayerProfile.Instance.gameData.gem -= Data.currency.amount;
        LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex] = true;
        lockIcon.gameObject.SetActive(false);
        btnBuy.gameObject.SetActive(false);


        LocalPlayerProfile.Instance.SaveCommonData(false);
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_THEME, Data.currency.amount);
    }

    public void UpdateViews(ThemeSlot model, UIThemeShopSrollViewAdapter adapter)
    {

        themeIndex = model.index;
        lbName.text = model.name;
        // N0 in en-US adds commas, so 1500 shows as "1,500".
        price.text = model.price.ToString("N0", new System.Globalization.CultureInfo("en-US"));
        themeBG.sprite = model.icon;
        //check to see if player unlock theme

        CheckUnlockTheme(model);
        // CheckUnlockTheme reads themeIndex and the saved profile rather than its argument, so
        // storing the model after it is fine.
        Data = model;
        themeShopAdapter = adapter;
    }

    public void ShowSelectBorder(bool visible)
    {

        selectBorder.gameObject.SetActive(visible);
        // The border blinks only when it is shown on a theme other than the saved selection: alpha
        // goes to 0, then back to 1, over 0.3 s each, with the loop count set to 2.
        if (visible && themeIndex != LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect)
        {
            RectTransform rect = selectBorder.GetComponent<RectTransform>();
            Image img = selectBorder.GetComponent<Image>();
            Color color = img.color;
            color.a = 1;
            img.color = color;
            
            LeanTween.alpha(rect, 0, 0.3f).setOnComplete(() =>
            {
                LeanTween.alpha(rect, 1, 0.3f);
            }).setLoopCount(2);
        }

    }

    private void CheckUnlockTheme(ThemeSlot slot)
    {

        // The lock is shown exactly when the theme is not owned, and the branches below read that
        // state.
        lockIcon.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex]);
        if (lockIcon.activeSelf == true)
        {
            ShowSelectBorder(false);
            btnBuy.gameObject.SetActive(true);
            lockIcon.SetActive(true);

        }
        else
        {
            // Owned and selected: the border shows without blinking, since themeIndex equals the
            // saved selection.
            if (themeIndex == LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect)
            {
                lockIcon.SetActive(false);
                ShowSelectBorder(true);
                btnBuy.gameObject.SetActive(false);
            }
            else if (LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex])
            {
                lockIcon.SetActive(false);
                ShowSelectBorder(false);
                btnBuy.gameObject.SetActive(false);
            }
            else
            {
                lockIcon.SetActive(true);
                ShowSelectBorder(false);
                btnBuy.gameObject.SetActive(true);
            }


        }
    }
}
