using frame8.ScrollRectItemsAdapter.Util.GridView;
using System;
using UnityEngine;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter.Util;
using TMPro;
using System.Collections.Generic;
using SIS;
using DoozyUI;

/// <summary>
/// Grid of hats from the "HATSHOP" group whose second virtual price is above zero; each cell's
/// model is built on demand from that filtered list.
/// </summary>
public class UIHatTokenShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>, ILazyListSimpleDataManager<HatSlot>
{


    //Data:
    IAPGroup hatGroup;
    List<IAPObject> tokenHat = new List<IAPObject>();

    /// <summary>We can keep the data in a LazyList for efficient processing. Whether you would load them from disk when needed or
    /// use a ready array, this list class will hide the implementation details</summary>
    public LazyList<HatSlot> Data { get; private set; }


    protected override void Awake()
    {
        // The list must exist before base.Awake, since setup reads Data.Count through this
        // manager.
        Data = new LazyList<HatSlot>(CreateNewModel);

        base.Awake(); // After Setup() was called Data.Count will equal pendingItemsToAddCount
    }

    protected override void Start()
    {
        base.Start();
        // Runs after base.Start so the adapter is initialized before items are queued; the IAP
        // catalog must already be loaded here.
        InitShop();
    }

    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        // The grid's cell count is kept equal to the lazy list so every visible cell has a model.
        _CellsCount = Data.Count;
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }

    protected override void UpdateCellViewsHolder(HatSlotViewHolder viewsHolder)
    {
        HatSlot model = Data[viewsHolder.ItemIndex];
        viewsHolder.UpdateHat(model);
    }

    HatSlot CreateNewModel(int index)
    {
        // Index 1 of virtualPrice is this shop's price slot; its currency name later picks the
        // unlock rule in the view holder.
        IAPCurrency virtualPrice = tokenHat[index].virtualPrice[1];
        // hatIndex is the position in the whole group, not in the filtered list, so it lines up
        // with ownedHats and equippedHats.
        int hatIndex = hatGroup.items.IndexOf(tokenHat[index]);
        var newModel = new HatSlot
        {
            currency = virtualPrice,
            hatSprite = tokenHat[index].icon,
            hatID = tokenHat[index].id,
            hatIndex = hatIndex,
        };
        return newModel;
    }

    void InitShop()
    {
        var groups = IAPManager.GetInstance().IAPs;
        hatGroup = groups.Find(group => group.name == "HATSHOP");
        // Only items with a positive amount in price slot 1 are shown; an empty result leaves the
        // grid empty.
        tokenHat.AddRange(hatGroup.items.FindAll(item => item.virtualPrice[1].amount > 0));
        if(tokenHat.Count > 0)
        {
            this.LazyAddItems(tokenHat.Count);
        }
    }
}
