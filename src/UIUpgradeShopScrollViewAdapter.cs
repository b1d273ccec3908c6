/*
 * Lists the items of the "UPGRADESHOP" purchase group in a grid and drives a shared info panel for
 * the selected cell. Start calls InitShop, which filters the group's items into filterIAPItem and
 * adds that many lazy items. The lazy list then builds each UpgradeSlot on first access through
 * CreateNewModel, which reads filterIAPItem, so that list must be filled first.
 * UpdateCellViewsHolder hands each model to its view holder. A click on a cell comes back through
 * ShowUpgradeInfo, which records the selection. Every upgrade button then buys whatever slot is
 * current through BuyUpgrade.
 */
using System;
using UnityEngine;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;
using UnityEngine.UI;
using System.Collections.Generic;
using DoozyUI;
using SIS;
using TMPro;
using System.Globalization;
using Gamelogic.Extensions;
using Simple_Utility_Template;

public class UIUpgradeShopScrollViewAdapter : GridAdapter<GridParams, UpgradeSlotViewHolder>, ILazyListSimpleDataManager<UpgradeSlot>
{
    /// <summary>
    /// Models are created on demand by CreateNewModel, keyed by their position in filterIAPItem.
    /// </summary>
    public LazyList<UpgradeSlot> Data { get; private set; }
    [System.Serializable]
    public class Upgrade_Element
    {
        public TextMeshProUGUI txtPrice;
        public GameObject iconCoin;
        public GameObject iconToken;
        public TextMeshProUGUI txtDescription;
        public Button upgradeButton;
        public GameObject conditionRequire;
        public GameObject titleRequire;
        public Sprite disableButtonSprite;
        public Sprite activeButtonSprite;
        public UpgradeViewType viewType;
        public GameObject view;
    }
    public UIElement panelUpgradeInfo;
    public Upgrade_Element[] upgradeElement;
    public ShopView shopView;
    SIS.IAPGroup upgradeGroup;
    private float lastScreenHeight;
    public UpgradeSlotViewHolder prevSelectedSlot;
    public UpgradeSlotViewHolder currentSelectedSlot;
    /// <summary>
    /// Positions in Data map to positions in this list, not to positions in upgradeGroup.items.
    /// </summary>
    List<IAPObject> filterIAPItem = new List<IAPObject>();
    /// <summary>
    /// This holds the model itemIndex of the selection and is -1 until the first click. Recycled
    /// holders compare against it to restore their border.
    /// </summary>
    public int currentSelectIndx = -1;
    protected override void Awake()
    {
        Singleton<BackBtnManager>.Instance.shopPanelInfo = this.panelUpgradeInfo;
        // The list starts empty; InitShop adds the real count once the group is read.
        Data = new LazyList<UpgradeSlot>(CreateNewModel, 0);
        base.Awake();
        LoggerUtils.Log("AAAA:" + GetComponent<RectTransform>().sizeDelta);
        LoggerUtils.Log(GetComponent<RectTransform>().sizeDelta);
    }
    protected override void Start()
    {
        base.Start();
        InitShop();
        // Every panel's button buys the slot in currentSelectedSlot, so a slot must be selected
        // before a button is pressed.
        for (int i = 0; i < upgradeElement.Length; i++)
            upgradeElement[i].upgradeButton.onClick.AddListener(BuyUpgrade);
    }
    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        // The cell count is synced from the model count before the base class lays out the cells.
        _CellsCount = Data.Count;
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }

    protected override void UpdateCellViewsHolder(UpgradeSlotViewHolder viewsHolder)
    {

        if (Data.Count == 0)
            return;
        var model = Data[viewsHolder.ItemIndex];
        viewsHolder.UpdateUpgradeItem(model, this);
    }
    UpgradeSlot CreateNewModel(int index)
    {
        // The currency is the first virtual price with a positive amount, or null if there is
        // none. Holders treat a null currency as already bought.
        var currency = filterIAPItem[index].virtualPrice.Find((price) => price.amount > 0);
        // itemIndex is the position in the full group, not in the filtered list. It keys
        // boughtSkillUpgrades and marketUpgradeInfos. For example, if item 2 is filtered out,
        // filtered position 2 gets itemIndex 3.
        int itemIndex = upgradeGroup.items.IndexOf(filterIAPItem[index]);
        UpgradeSlot model = new UpgradeSlot
        {
            itemIndex = itemIndex,
            currency = currency,
            icon = filterIAPItem[index].icon,
            upgradeID = filterIAPItem[index].id,
            name = filterIAPItem[index].title,
            description = filterIAPItem[index].description
        };

        return model;
    }
    private void InitShop()
    {
        this.LazyAddItems(0);
        List<SIS.IAPGroup> groups = SIS.IAPManager.GetInstance().IAPs;
        upgradeGroup = groups.Find((group) => { return group.name == "UPGRADESHOP"; });
        filterIAPItem.Clear();
        if (upgradeGroup != null)
        {
            // Items whose first virtual price is negative are dropped, so each item needs at least
            // one virtual price.
            filterIAPItem.AddRange(upgradeGroup.items.FindAll((item) => item.virtualPrice[0].amount >= 0));
            // Items are added only after filterIAPItem is filled, because model creation indexes
            // it.
            this.LazyAddItems(filterIAPItem.Count);
        }
    }
    public UpgradeSlotViewHolder GetPrevSiblingViewHolder(int index)
    {
        // The first cell and indexes past the data have no previous sibling.
        if (index == 0 || index >= Data.Count)
        {
            return null;
        }
        return GetCellViewsHolder(index - 1);
    }
    public void ShowUpgradeInfo(UpgradeSlotViewHolder selectSlot)
    {
        // The old selection loses its border and the panel is hidden before it is shown again for
        // the new slot.
        if (prevSelectedSlot != null)
        {
            prevSelectedSlot.ShowSelectBorder(false);
            panelUpgradeInfo.Hide(true);
        }
        selectSlot.ShowSelectBorder(true);
        currentSelectedSlot = selectSlot;
        prevSelectedSlot = selectSlot;
        currentSelectIndx = selectSlot.Data.itemIndex;
        panelUpgradeInfo.Show(false);
        for (int i = 0; i < upgradeElement.Length; i++)
        {
            upgradeElement[i].txtDescription.text = selectSlot.Data.description;
            // A bought slot hides the button, the price group (the coin icon's parent) and both
            // requirement markers.
            if (selectSlot.HasBoughtItem)
            {
                upgradeElement[i].upgradeButton.gameObject.SetActive(false);
                upgradeElement[i].iconCoin.transform.parent.gameObject.SetActive(false);
                upgradeElement[i].conditionRequire.SetActive(false);
                upgradeElement[i].titleRequire.SetActive(false);
            }
            else
            {
                upgradeElement[i].upgradeButton.gameObject.SetActive(true);
                upgradeElement[i].conditionRequire.SetActive(true);
                // A slot can be bought only when the previous upgrade in its group is owned and
                // its own conditions are met. The button sprite mirrors this.
                bool canBuy = !selectSlot.HasBlock && selectSlot.CanUpgrade;
                upgradeElement[i].upgradeButton.interactable = canBuy;
                if (canBuy)
                {
                    upgradeElement[i].upgradeButton.GetComponent<Image>().sprite = upgradeElement[i].activeButtonSprite;
                }
                else
                {
                    upgradeElement[i].upgradeButton.GetComponent<Image>().sprite = upgradeElement[i].disableButtonSprite;
                }
                upgradeElement[i].iconCoin.transform.parent.gameObject.SetActive(true);
                // A slot without a price stops here, before the currency icon, the price and the
                // view selection are set.
                if (selectSlot.Data.currency == null) return;
                // Any currency name other than "coins" shows the token icon.
                if (selectSlot.Data.currency.name == "coins")
                {
                    upgradeElement[i].iconCoin.SetActive(true);
                    upgradeElement[i].iconToken.SetActive(false);
                }
                else
                {
                    upgradeElement[i].iconCoin.SetActive(false);
                    upgradeElement[i].iconToken.SetActive(true);
                }
                if (selectSlot.HasBlock)
                {
                    upgradeElement[i].titleRequire.SetActive(true);
                }
                else
                {
                    upgradeElement[i].titleRequire.SetActive(false);
                    
                }
                // For example, an amount of 12500 is shown as "12,500".
                upgradeElement[i].txtPrice.text = selectSlot.Data.currency.amount.ToString("N0", new CultureInfo("en-US"));
            }
            // The slot sets its viewType before it calls this method, which picks the panel
            // variant.
            if (upgradeElement[i].viewType == selectSlot.viewType)
            {
                upgradeElement[i].view.SetActive(true);
            }
            else
            {
                upgradeElement[i].view.SetActive(false);
            }
        }
    }
    private void BuyUpgrade()
    {
        // Stats and the sound follow only when the slot reports a completed purchase. That
        // purchase has already deducted currency and marked the item bought.
        if (currentSelectedSlot.BuyUpgrade())
        {
            Gameplay.Instance.UpdateBonusLevel(currentSelectedSlot.Data.itemIndex);
            Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_UPGRADE_MONSTER, null, BonusType.None);
            // Spending is tracked by currency name; names other than "coins" and "token" are not
            // counted.
            if (currentSelectedSlot.Data.currency.name == "coins")
            {
                Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.shopData.amountConsumeGold += currentSelectedSlot.Data.currency.amount;
            }
            else if (currentSelectedSlot.Data.currency.name == "token")
            {
                Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.shopData.amountConsumeToken += currentSelectedSlot.Data.currency.amount;
            }
            SFXManager.instance.PlaySound(TypeSound.Purchase_Button);
        }
    }
}
