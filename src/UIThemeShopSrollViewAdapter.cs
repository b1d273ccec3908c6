/*
 * Shows a recycled scroll list of the themes in the IAP group named "THEMESHOP". Start installs
 * the model creator, then InitShop sizes the data to the group's item count. CreateNewModel builds
 * each ThemeSlot from the item at its index. UpdateViewsHolder binds a model to a holder each time
 * one is shown and remembers the holder of the selected theme, so ShowVisibleBorder can move the
 * border.
 */
using DoozyUI;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyScrollView;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util.CellViewsHolderBehaviours;
using SIS;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;

using frame8.ScrollRectItemsAdapter.Util;
using TMPro;

/// <summary>
/// Parameters whose data list holds ThemeSlot models. The type adds nothing of its own.
/// </summary>
[System.Serializable]
public class ThemeParams : BaseParamsWithPrefabAndLazyData<ThemeSlot>
{

}
public class UIThemeShopSrollViewAdapter : SRIA<ThemeParams, ThemeSlotViewHolder>
{

    private IAPGroup themeGroup;

    public ThemeSlotViewHolder  prevSelectedSlot;

    protected override void Start()
    {
        // The creator is set before base.Start so the data can build models once it is sized.
        _Params.NewModelCreator = index => CreateNewModel(index);
        base.Start();
        InitShop();
    }

    protected override ThemeSlotViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ThemeSlotViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true,
        true);
        return instance;
    }

    protected override void UpdateViewsHolder(ThemeSlotViewHolder
    newOrRecycled)
    {
        // The holder's ItemIndex picks the model, and UpdateViews then sets themeIndex from it.
        ThemeSlot model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateViews(model,this);

        //remember the slot of the currently selected theme
        if(newOrRecycled.themeIndex == LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect) {
            prevSelectedSlot = newOrRecycled;
        }

    }

    ThemeSlot CreateNewModel(int index) {
        // Takes the second virtual price entry, so every theme item needs at least two.
        IAPCurrency currency = themeGroup.items[index].virtualPrice[1];
        // IndexOf returns the first matching entry, which is index itself unless the same item
        // object appears earlier.
        int realIndex = themeGroup.items.IndexOf(themeGroup.items[index]);
        ThemeSlot model = new ThemeSlot() {

            index = realIndex,
            currency = currency,
            icon = themeGroup.items[index].icon,
            themeID = themeGroup.items[index].id,
            price = currency.amount,
            name = themeGroup.items[index].title
        };
        return model;
    }

    public void InitShop() {
        List<SIS.IAPGroup> iAPGroups = IAPManager.GetInstance().IAPs;
        // If no group has this name, themeGroup is null and the list is left as it was.
        themeGroup = iAPGroups.Find(group => {
            return group.name == "THEMESHOP";
        });
        // Cleared before rebuilding, because UpdateViewsHolder sets it again when the selected
        // theme's holder is bound.
        prevSelectedSlot = null;

        if (themeGroup != null)
        {
            _Params.Data.Clear();
            _Params.Data.InitWithNewCount(themeGroup.items.Count);
            ResetItems(_Params.Data.Count);
        }
    }

    /// <summary>
    /// The old border is turned off before the new one is shown, so only one border stays visible.
    /// </summary>
    public void ShowVisibleBorder(ThemeSlotViewHolder selectSlot) {
            if(prevSelectedSlot != null) {
                prevSelectedSlot.ShowSelectBorder(false);
            }
            selectSlot.ShowSelectBorder(true);
            prevSelectedSlot = selectSlot;


    }
}
