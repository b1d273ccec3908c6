using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using SIS;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;

/// <summary>
/// Grid of HATSHOP hats priced through virtualPrice[3].
/// </summary>
public class UIHatMissionShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>, ILazyListSimpleDataManager<HatSlot>
{
    private List<IAPObject> missionsHat = new List<IAPObject>();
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
        // Index 3 must stay in step with the filter in InitShop.
        SIS.IAPCurrency currency = missionsHat[index].virtualPrice[3];
        // This is the position in the full HATSHOP list, shared with the coin grid.
        int hatIndex = hatGroup.items.IndexOf (missionsHat[index]);

        var model = new HatSlot() {
            currency = currency,
            hatSprite = missionsHat[index].icon,
            hatID = missionsHat[index].id,
            hatIndex = hatIndex
            
        };
        return model;
    }

    void InitShop() {
        List<IAPGroup> groups = SIS.IAPManager.GetInstance().IAPs; 
        hatGroup = groups.Find(group => group.name == "HATSHOP");

        // Every item needs at least four virtualPrice entries. Only positive amounts (a quest group)
        // count as mission hats.
        missionsHat.AddRange (hatGroup.items.FindAll(item => item.virtualPrice[3].amount > 0));

        if (missionsHat.Count > 0) {
            this.LazyAddItems (missionsHat.Count);
        }
    }
}
