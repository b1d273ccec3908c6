using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using SIS;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;

/// <summary>
/// Grid of HATSHOP hats that have a coin price, read from virtualPrice[0].
/// </summary>
public class UIHatCoinsShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>, ILazyListSimpleDataManager<HatSlot>
{
    private List<IAPObject> coinHat = new List<IAPObject>();
    private IAPGroup hatGroup;
    public LazyList<HatSlot> Data { get; private set; }

    protected override void Awake()
    {
        // Data is created before base.Awake so it exists before the base class starts using it.
        Data = new LazyList<HatSlot>(CreateNewModel);
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // InitShop runs after base.Start so the adapter is set up before items are added.
        InitShop();
    }

    /// You should call Refresh in 2 cases:
    ///  1. Items are inserted/removed <see cref="ISimpleDataManagerAndIterable{T}.Insert(int, int)"/> and <see cref="ISimpleDataManagerAndIterable{T}.Remove(int, int)"/>
    ///  2. Items are inserted/removed, and items might have different sizes and we want their positions to be recalculated
    /// 
    /// Otherwise (only item updates), call <see cref="RefreshOrRebind(bool)"/>
    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        _CellsCount = Data.Count; // crucial - the base class uses _CellsCount to know how many items should be populated
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }

    protected override void UpdateCellViewsHolder(HatSlotViewHolder viewsHolder)
    {
        // in this example, we don't care about what index we're currently at - the items are populated in order
        HatSlot newModel = Data [viewsHolder.ItemIndex];
        viewsHolder.UpdateHat (newModel);
    }

    /// Called by <see cref="LazyList{T}"/> when needed. If you don't need <see cref="LazyList{T}"/>, you could 
    /// call <see cref="CreateNewModel(int)"/> in <see cref="UpdateCellViewsHolder(HatSlotViewHolder)"/> directly
    HatSlot CreateNewModel(int index)
    {
        SIS.IAPCurrency currency = coinHat[index].virtualPrice[0];
        // This is the index in the whole HATSHOP group, not in coinHat, so a hat keeps the same
        // hatIndex in both grids.
        int hatIndex = hatGroup.items.IndexOf (coinHat[index]);

        var model = new HatSlot() {
            currency = currency,
            hatSprite = coinHat[index].icon,
            hatID = coinHat[index].id,
            hatIndex = hatIndex
            
        };
        return model;
    }

    void InitShop() {
        List<IAPGroup> groups = SIS.IAPManager.GetInstance().IAPs; 
        // A group named HATSHOP must exist. List.Find returns null otherwise, and the next line
        // throws.
        hatGroup = groups.Find(group => group.name == "HATSHOP");
        
        // Every item needs at least one virtualPrice entry. Only positive amounts count as coin
        // hats.
        coinHat.AddRange (hatGroup.items.FindAll(item => item.virtualPrice[0].amount > 0));
        
        // With no coin hats the grid stays empty.
        if (coinHat.Count > 0) {
            this.LazyAddItems (coinHat.Count);
        }
    }
}
