using frame8.ScrollRectItemsAdapter.Util.GridView;
using System;
using UnityEngine;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter.Util;
using TMPro;
using System.Collections.Generic;
using SIS;

/// <summary>
/// Same grid as the token shop but filters and prices on virtualPrice slot 2, the ads-count slot.
/// </summary>
public class UIHatVideoShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>, ILazyListSimpleDataManager<HatSlot>
{

    //Data:
    IAPGroup hatGroup;
    List<IAPObject> videosHat = new List<IAPObject>();
    /// <summary>We can keep the data in a LazyList for efficient processing. Whether you would load them from disk when needed or
    /// use a ready array, this list class will hide the implementation details</summary>
    public LazyList<HatSlot> Data { get; private set; }


    protected override void Awake()
    {
        Data = new LazyList<HatSlot>(CreateNewModel);

        base.Awake(); // After Setup() was called Data.Count will equal pendingItemsToAddCount
    }

    protected override void Start()
    {
        base.Start();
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
        // Slot 2's amount is the number of videos needed to unlock the hat.
        IAPCurrency virtualPrice = videosHat[index].virtualPrice[2];
        // Index in the whole group so ownership arrays line up across both shops.
        int hatIndex = hatGroup.items.IndexOf(videosHat[index]);
        var newModel = new HatSlot
        {
            currency = virtualPrice,
            hatSprite = videosHat[index].icon,
            hatID = videosHat[index].id,
            hatIndex = hatIndex,
        };
        return newModel;
    }

    void InitShop()
    {
        var groups = IAPManager.GetInstance().IAPs;
        hatGroup = groups.Find(group => group.name == "HATSHOP");
        // Only hats with a positive slot 2 amount appear; an empty result adds nothing.
        videosHat.AddRange(hatGroup.items.FindAll(item => item.virtualPrice[2].amount > 0));
        if (videosHat.Count > 0)
        {
            this.LazyAddItems(videosHat.Count);
        }
    }
}
