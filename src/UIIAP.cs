/*
 * Builds the coin-shop dialog from SIS IAP items and turns purchases into rewards. Awake wires the
 * close button and defers building to the DoozyUI element's in-animation, so InitIAP runs each
 * time the dialog opens. Items, the purchase subscription and the ad listener are created on the
 * first run, and later runs only restyle the items. BuyCoinPack maps an item's position in the
 * "IAP" group to an IAP_PACK entry, while the coin_ads entry grants gold through a rewarded video
 * instead.
 */
using SIS;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIIAP : MonoBehaviour
{
    public Color[] textColor;
    public Sprite[] btnSprite;
    public GridLayoutGroup gridLayoutGroup;
    /// <summary>
    /// Order must match both the item order of the IAP group and the child order of the dialog,
    /// since BuyCoinPack and InitIAP cast positions to these values.
    /// </summary>
    public enum IAP_PACK
    {
        coins,
        coin_pack,
        no_ads,
        coin_ads
    }
    Vector2 curSize = Vector2.zero;
    Button btnBack;
    bool hasCreateIAPItems = false;
    bool hasAddedAdsListener = false;
    void Awake()
    {
        Transform panel = transform.Find("panel");
        Transform frame = panel.Find("Frame");
        btnBack = frame.Find("btn_cancel").GetComponent<Button>();

        btnBack.onClick.RemoveAllListeners();
        btnBack.onClick.AddListener(CloseIAP);
        uiElement = this.GetComponent<DoozyUI.UIElement>();
        uiElement.OnInAnimationsStart.AddListener(() => {
            InitIAP();
        });
        iAPContainer = frame.Find("IAPContainer").GetComponent<IAPContainer>();
    }

    void Start()
    {
        curSize = gridLayoutGroup.GetComponent<RectTransform>().sizeDelta;
        // Splits the grid's own area into a 2×2 layout; a 600×400 rect with spacing 10 gives
        // 290×190 cells.
        gridLayoutGroup.cellSize = new Vector2(curSize.x*0.5f - gridLayoutGroup.spacing.x, curSize.y*0.5f - gridLayoutGroup.spacing.y);
        hasCreateIAPItems = false;
    }
  public IAPContainer iAPContainer;
    DoozyUI.UIElement uiElement;
    public void InitIAP()
    {
        IAPItem[] allIAPitem;

        if (!hasCreateIAPItems)
        {
            hasCreateIAPItems = true;
            List<IAPGroup> groups = IAPManager.GetInstance().IAPs;
            IAPGroup group = groups.Find(x => x.name == "IAP");
            ShopContainer shopContainer = ShopManager.GetInstance().GetContainer(group.id);
            shopContainer.parent = iAPContainer;
            int itemCurrencyNameCount = 0;
            // A paid purchase (SIS's result) grants the pack at its position in the group.
            IAPManager.purchaseSucceededEvent += id => BuyCoinPack(group.items.FindIndex(x => x.id == id));

            // Ids already registered in ShopManager are skipped. Each new item is registered under
            // its own id and every upgrade id, and is initialised with the next upgrade when one
            // exists.
            for (int i = 0; i < group.items.Count; ++i)
            {
                IAPObject iapObject = group.items[i];
                if (ShopManager.GetInstance().IAPItems.ContainsKey(iapObject.id))
                    continue;
                GameObject panelObj = GameObject.Instantiate(shopContainer.prefab);
                panelObj.transform.SetParent(shopContainer.parent.transform, false);
                panelObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                // Pads to three digits, so i = 7 gives "IAPItem 007"; itemCurrencyNameCount stays
                // 0 here.
                panelObj.name = ("IAPItem " + string.Format("{0:000}", itemCurrencyNameCount + i));
                IAPItem iapItem = panelObj.GetComponent<IAPItem>();
                if (iapItem == null)
                    continue;
                ShopManager.GetInstance().IAPItems.Add(iapObject.id, iapItem);
                List<string> purchasingKeys = IAPManager.GetIAPUpgrades(iapObject.id);
                if (purchasingKeys != null && purchasingKeys.Count > 0)
                {
                    for (int j = 0; j < purchasingKeys.Count; ++j)
                    {
                        ShopManager.GetInstance().IAPItems.Add(purchasingKeys[j], iapItem);
                    }
                    string nextUpgrade = IAPManager.GetNextUpgrade(iapObject.id);
                    if (!string.IsNullOrEmpty(nextUpgrade))
                    {
                        iapObject = IAPManager.GetIAPObject(nextUpgrade);
                    }
                }
                iapItem.Init(iapObject);
            }
        }
        // Styles items by child order, taking sprite and text colour from the parallel arrays at
        // index i. Both arrays therefore need at least as many entries as there are items.
        allIAPitem = GetComponentsInChildren<IAPItem>();
        if (btnSprite.Length>0 &&  allIAPitem.Length > 0)
        {
            for (int i = 0, count = allIAPitem.Length; i < count; ++i)
            {
                allIAPitem[i].buyButton.GetComponent<Image>().sprite = btnSprite[i];
                allIAPitem[i].description.color = textColor[i];
                // The coin_ads item hides its first price label, and its button plays a rewarded
                // video instead.
                if (i == (int)IAP_PACK.coin_ads)
                {
                    allIAPitem[i].price[0].gameObject.SetActive(false); 
                }
            }
        }
        // The flag attaches the listener once; without it, each reopening would add another
        // handler and grant the reward several times per tap.
        if (hasAddedAdsListener)
            return;
        hasAddedAdsListener = true;
        allIAPitem[(int)IAP_PACK.coin_ads].buyButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            AdsManager.Instance.ShowRewardedAds((bool reward) =>
            {
                if (!reward)
                    return;
                FortuneReward prize = new FortuneReward();
                // A completed video grants 50 gold through the reward dialog rather than adding to
                // gold here.
                prize.reward = 50;
                prize.typeFortune = TypeFortuneReward.Gold;
                UITokenReward.Instance.InitReward(prize);
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Reward);
            });
        });
    }
    public void CloseIAP()
    {
        Singleton<DialogManager>.Instance.HideDialog(this.GetComponent<DoozyUI.UIElement>());
    }
    /// <summary>
    /// Amounts are fixed per pack: position 0 adds 2000 gold, 1 adds 12000, 2 records the no-ads
    /// purchase, and 3 adds nothing. A position matching no case, such as -1 from FindIndex for an
    /// unknown id, only saves.
    /// </summary>
    public void BuyCoinPack(int packIndex)
    {
        switch ((IAP_PACK)packIndex)
        {
            case IAP_PACK.coins:
                LocalPlayerProfile.Instance.gameData.gold += 2000;
                break;
            case IAP_PACK.coin_pack:
                LocalPlayerProfile.Instance.gameData.gold += 12000;
                break;
            case IAP_PACK.no_ads:
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.IAP_BUY_NOAD_PACK);
                break;
            case IAP_PACK.coin_ads:
                break;
        }
        LocalPlayerProfile.Instance.SaveCommonData();
    }
}
