/*
 * Model for one upgrade cell, built by the adapter from a shop item. currency is null when the
 * item has no positive price.
 */
using frame8.ScrollRectItemsAdapter.Util;
using SIS;
using UnityEngine;

public class UpgradeSlot 
{
    public int itemIndex;      // index in model data
    public string upgradeID;
    public IAPCurrency currency;
    public Sprite icon;
    public string name;
    public string description;
    
}
