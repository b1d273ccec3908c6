/*
 * Holds one hat's ID, list index, price currency and sprite.
 */
using UnityEngine;

public class HatSlot {
    public string hatID;
    public int hatIndex;
    public SIS.IAPCurrency currency;
    public Sprite hatSprite;
}
