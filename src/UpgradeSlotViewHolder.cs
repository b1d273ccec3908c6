/*
 * Cell holder for one upgrade. It finds its child views, shows the name, icon and lock, works out
 * whether the slot is bought or blocked, fills the shared info panel and carries out purchases
 * against the player profile. The adapter passes the model and itself through UpdateUpgradeItem. A
 * click runs ShowUpgradeInfo, which recomputes state and picks viewType before handing itself back
 * to the adapter, which reads HasBoughtItem, HasBlock, CanUpgrade and viewType. Upgrades form
 * groups of four by itemIndex: the first of a group is never blocked, and each later one stays
 * blocked until the previous one is bought. Conditions are looked up with itemIndex + 1, and each
 * condition value minus one indexes boughtSkillUpgrades.
 */
using frame8.ScrollRectItemsAdapter.Util.GridView;
using SIS;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using DoozyUI;
using UnityEngine.SceneManagement;
using TMPro;
using Gamelogic.Extensions;
using Code.NewGame;

public class UpgradeSlotViewHolder : CellViewsHolder
{
    private UpgradeSlot m_data;
    public UpgradeSlot Data
    {
        get { return m_data; }
        set { m_data = value; }
    }
    public bool CanUpgrade
    {
        get
        {
            // For example, itemIndex 4 looks up condition key 5. A condition list [3, NONE] then
            // checks only boughtSkillUpgrades[2].
            ConditionUpgrade conditionUpgrade = Singleton<UpgradeConfig>.Instance.FindUpgrade((TypeConditionIndex)(this.Data.itemIndex + 1));
            var conditionList = conditionUpgrade.conditions;
            if (conditionList.Count > 0)
            {
                for (int i = 0; i < conditionList.Count; i++)
                {
                    // A NONE entry ends the list, as in the info panel.
                    if (conditionList[i] == TypeConditionIndex.NONE)
                        break;
                    if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)conditionList[i] - 1] == false)
                    {
                        return false;
                    }
                }
                // An empty list, or one whose conditions before any NONE are all bought, allows
                // the upgrade.
                return true;
            }
            else
                return true;
        }
    }
    /// <summary>
    /// These two flags are set by CheckUnlockUpgrade and BuyUpgrade and read by the adapter to
    /// build the info panel.
    /// </summary>
    public bool HasBoughtItem;
    public bool HasBlock;
    Button btnShowInfo;
    Image icon;
    TMPro.TextMeshProUGUI txtName;
    RectTransform lockUpgrade;
    RectTransform selectBorder;
    private UIUpgradeShopScrollViewAdapter m_adapter;
    private GameObject arrowAnim;
    private bool isHaveCondition = true;
    private bool isUnlocked = false;

    public UpgradeViewType viewType;
    MarketUpgradeEntry m_upgradeEntry;
    public override void CollectViews()
    {
        base.CollectViews();

        // The holder expects the children select, icon/lock, icon, lblName and Arrow under
        // "Views".
        RectTransform views = GetViews();

        btnShowInfo = root.GetComponent<Button>();
        selectBorder = views.Find("select") as RectTransform;
        lockUpgrade = views.Find("icon").Find("lock") as RectTransform;
        icon = views.Find("icon").GetComponent<Image>();
        txtName = views.Find("lblName").GetComponent<TextMeshProUGUI>();
        arrowAnim = views.Find("Arrow").gameObject;
        selectBorder.gameObject.SetActive(false);
        lockUpgrade.gameObject.SetActive(false);
        // The listener is added once here, not per model, because holders are reused across items.
        btnShowInfo.onClick.AddListener(ShowUpgradeInfo);
        m_upgradeEntry = root.GetComponent<MarketUpgradeEntry>();
    }
    public void UpdateUpgradeItem(UpgradeSlot data, UIUpgradeShopScrollViewAdapter scrollViewAdapter)
    {
        this.Data = data;
        m_adapter = scrollViewAdapter;
        txtName.text = data.name;
        icon.sprite = data.icon;
        // The border is cleared because the holder may have shown another item; CheckUnlockUpgrade
        // restores it for the selected item.
        selectBorder.gameObject.SetActive(false);
        ShowArrowAnim();
        CheckUnlockUpgrade(out isUnlocked);
        
    }
    void ShowArrowAnim()
    {
        arrowAnim.gameObject.SetActive(true);
        // This uses the cell position, not the model itemIndex. For example, cells 0, 4 and 8 have
        // no arrow.
        if (ItemIndex % 4 == 0)
        {
            arrowAnim.SetActive(false);
        }
    }
    void CheckUnlockUpgrade(out bool isUnlocked)
    {
        int dataIndex = Data.itemIndex;
        MarketUpgradeInfo marketUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[dataIndex];
        bool isBought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[dataIndex];
        // An item with no price is stored as bought in the profile, not only on this holder.
        if (Data.currency == null)
        {
            LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[dataIndex] = true;
            isBought = true;
        }
        bool isBlock = true;
        // For example, dataIndex 4 is never blocked. dataIndex 5 is unblocked once item 4 is
        // bought, or once the previous cell's holder exists and has no price.
        if (dataIndex % 4 == 0)
        {
            isBlock = false;
        }
        else
        {
            isBought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[dataIndex];
            MarketUpgradeInfo marketUpgradeInfoBefore = DataConfigMrg.Instance.marketUpgradeInfos[dataIndex - 1];
            UpgradeSlotViewHolder upgradeSlotViewBefore = m_adapter.GetCellViewsHolder(dataIndex - 1);
            if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[dataIndex - 1] || (upgradeSlotViewBefore != null && upgradeSlotViewBefore.Data.currency == null))
            {
                isBlock = false;
            }
        }
        HasBoughtItem = isBought;
        HasBlock = isBlock;
        // The lock stays visible until the item is bought.
        lockUpgrade.gameObject.SetActive(!isBought);
        // The border is restored when this item is the adapter's current selection.
        if (m_adapter != null && m_adapter.currentSelectedSlot != null)
        {
            ShowSelectBorder(Data.itemIndex == m_adapter.currentSelectIndx);
        }
        isUnlocked = isBought;
        if (!isBought) ShowArrowAnim();
    }
    private void ShowUpgradeInfo()
    {
        UIManager.PlaySound("buttonClick");
        CheckUnlockUpgrade(out isUnlocked);
        CheckConditionInUpgrade(out isHaveCondition);
        // The view is Unlocked when bought. It is NotRequire when unbought with no conditions, and
        // Normal otherwise.
        if (isUnlocked == true)
        {
            viewType = UpgradeViewType.Unlocked;
        }
        else if(isHaveCondition == false && isUnlocked == false)
        {
            viewType = UpgradeViewType.NotRequire;
        }
        else
        {
            viewType = UpgradeViewType.Normal;
        }
        if (m_adapter != null)
            m_adapter.ShowUpgradeInfo(this);
    }
    private void CheckConditionInUpgrade(out bool isHaveCondition)
    {
        // Besides computing the out flag, this fills the shared portrait and landscape info
        // widgets and moves the shop view.
        ConditionUpgrade conditionUpgrade = Singleton<UpgradeConfig>.Instance.FindUpgrade((TypeConditionIndex)(this.Data.itemIndex + 1));
        var conditionList = conditionUpgrade.conditions;
        InfoInShop.instance.currentUpgrade_Landscape.sprite = this.Data.icon;
        InfoInShop.instance.currentUpgradeName_Landscape.text = this.Data.name;

        InfoInShop.instance.currentUpgrade_Portrail.sprite = this.Data.icon;
        InfoInShop.instance.currentUpgradeName_Portrail.text = this.Data.name;

        var imgCondition_Portrail = InfoInShop.instance.listConditionImg_Portrail;
        var imgCondition_Landscape = InfoInShop.instance.listConditionImg_Landscape;

        if (conditionList.Count <= 0)
        {
            isHaveCondition = false;
            // The landscape count bounds the loop, so the portrait list must be at least as long.
            for (int i = 0; i < imgCondition_Landscape.Count; i++)
            {
                imgCondition_Portrail[i].gameObject.SetActive(false);
                imgCondition_Landscape[i].gameObject.SetActive(false);
            }
        }
        else
        {
            isHaveCondition = true;
            // Condition i fills image slot i in both layouts, so both lists need at least as many
            // slots as there are conditions.
            for (int i = 0; i < conditionList.Count; i++)
            {
                if (conditionList[i] != TypeConditionIndex.NONE)
                {
                    Sprite conditionSprite = Singleton<UpgradeConfig>.Instance.FindSpriteOfCondition(conditionList[i]);
                    imgCondition_Portrail[i].sprite = conditionSprite;
                    imgCondition_Landscape[i].sprite = conditionSprite;

                    // The condition's upgrade name is used as the shop item ID whose title is
                    // shown.
                    string upgradeID = Singleton<UpgradeConfig>.Instance.FindUpgrade(conditionList[i]).nameUpgrade;
                  
                    string title = SIS.IAPManager.GetIAPObject(upgradeID).title;


                    InfoInShop.instance.nameCondition_Portrail[i].text = title.ToString();
                    InfoInShop.instance.nameCondition_Landscape[i].text = title.ToString();

                    imgCondition_Landscape[i].gameObject.SetActive(true);
                    imgCondition_Portrail[i].gameObject.SetActive(true);
                }
                else
                {
                    for (int j = 0; j < imgCondition_Landscape.Count; j++)
                    {
                        imgCondition_Portrail[j].gameObject.SetActive(false);
                        imgCondition_Landscape[j].gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }
        // Two numbers are read from the end of the upgrade id. orderUpgrade is the last character.
        // indexUpgrade is the two characters that begin four places from the end, or the single
        // character three from the end when those two characters do not parse as a number.
        string id = Data.upgradeID;
        // For example, "up_12_3" gives order 3 and index 12. "up_5_3" gives order 3, and because
        // "_5" fails to parse it falls back to "5". The ID needs at least four characters.
        int orderUpgrade = int.Parse(id.Substring(id.Length - 1));
        string twoDigits = id.Substring(id.Length - 4, 2);
        int indexUpgrade = 0;
        try
        {
            indexUpgrade = int.Parse(twoDigits);
        }
        catch
        {
            indexUpgrade = int.Parse(id.Substring(id.Length - 3, 1));
        }
        
       
        m_adapter.shopView.ShowUpgrade(indexUpgrade,orderUpgrade);

    }
    public void ShowSelectBorder(bool visible)
    {
        if (m_adapter != null && m_adapter.currentSelectedSlot != null)
        {
            if (visible == true)
                LoggerUtils.LogError(m_adapter.currentSelectedSlot.Data.itemIndex);
        }
        // The border follows the argument; the log runs only when showing it while a selection
        // exists.
        selectBorder.gameObject.SetActive(visible);
    }

    public bool BuyUpgrade()
    {
        ConditionUpgrade conditionUpgrade = Singleton<UpgradeConfig>.Instance.FindUpgrade((TypeConditionIndex)(this.Data.itemIndex + 1));
        var conditionList = conditionUpgrade.conditions;
        // The purchase sound plays before any check, so it also plays when the purchase fails.
        UIManager.PlaySound(TypeSoundUI.sfxPurchase.ToString());
        // The conditions are checked the same way as in CanUpgrade: an unbought condition fails
        // the purchase.
        if (conditionList.Count > 0)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                if (conditionList[i] == TypeConditionIndex.NONE)
                    break;
                if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)conditionList[i] - 1] == false)
                {
                    return false;
                }
            }

        }
        // An item already bought cannot be bought again.
        if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[this.Data.itemIndex] == true)
        {
            return false;
        }
        else
        {

            MarketUpgradeInfo marketUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[this.Data.itemIndex];
            if (Data.currency.name == "coins")
            {
                // For example, with 300 gold and a price of 500, the purchase dialog opens, touch
                // on the shop is blocked if it is visible, and nothing is deducted.
                if (LocalPlayerProfile.Instance.gameData.gold < Data.currency.amount)
                {
                    LoggerUtils.Log("TOOD: SHOW NOT ENOUGHT GOLD");
                    Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Trigger_IAP, null, false);

                    // The first element returned for "Shop" in "MontersRun" is used, so at least
                    // one must exist.
                    UIElement uiElement = UIManager.GetUiElements("Shop", "MontersRun")[0];
                    if (uiElement.isVisible)
                        uiElement.GetComponent<UIShop>().blockTouch = true;

                    return false;
                }
                else
                    LocalPlayerProfile.Instance.gameData.gold -= Data.currency.amount;
            }
            else if (Data.currency.name == "token")
            {
                // Tokens are paid from gameData.gem.
                if (LocalPlayerProfile.Instance.gameData.gem < Data.currency.amount)
                {
                    Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Trigger_Token, null, false);
                    return false;
                }
                else
                    LocalPlayerProfile.Instance.gameData.gem -= Data.currency.amount;

            }
            // The state is updated both on this holder and in the profile before the panel is
            // rebuilt.
            HasBlock = false;
            HasBoughtItem = true;
            LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[this.Data.itemIndex] = true;
            if (m_adapter != null)
            {
                m_adapter.panelUpgradeInfo.Hide(false); ;
            }
            // Rerunning the info step reads the bought flag back, so the panel reopens in the
            // Unlocked view without the buy button.
            ShowUpgradeInfo();
            return true;
        }
    }

    protected override RectTransform GetViews()
    {
        // All child views are looked up under the "Views" child of the cell root.
        return root.Find("Views") as RectTransform;
    }
}
