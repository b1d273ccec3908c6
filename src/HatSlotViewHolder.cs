/*
 * Drives one recycled grid cell of the hat shop. CollectViews finds the cell's child widgets by
 * name once and wires their buttons. UpdateHat then re-skins the cell for whichever HatSlot the
 * adapter binds to it, picking a CheckUnlock method from the slot's currency name. Each check
 * reads ownedHats, equippedHats and the per-hat ad-watch counter in LocalPlayerProfile. Purchase
 * handlers write those same arrays, then call EquipHat or re-run the matching check so the cell
 * reflects the new state. TryHat sends the hat index to MonsterReviewManager and moves a selection
 * border, tracked through a static field shared by every instance.
 */
using frame8.ScrollRectItemsAdapter.Util.GridView;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using frame8.ScrollRectItemsAdapter.Util;
using SIS;
using LitJson;
using DoozyUI;
using System.Globalization;

public class HatSlotViewHolder : CellViewsHolder
{
    Image iconHat;
    RectTransform lockIcon;
    RectTransform lockAds;
    RectTransform lockMission;
    Button btnBuyUseCoins;
    Button btnBuyUseToken;
    Button btnBuyUseAds;
    TextMeshProUGUI txtCoinsPrice;
    TextMeshProUGUI txtTokenPrice;
    TextMeshProUGUI txtAdsPrice;
    Button btnEquip;
    Button btnUnequip;
    Button btnTryHat;
    RectTransform countAds;
    RectTransform countMission;
    TextMeshProUGUI txtCountAds;
    TextMeshProUGUI txtCountMission;
    GameObject selectBorder;
    //Data
    string hatID;
    /// <summary>
    /// Position of the hat in the HATSHOP group's items, as set by the adapters; it indexes
    /// ownedHats, equippedHats and watchAdsTimeOfHat.
    /// </summary>
    int hatIndex;
    /// <summary>
    /// Model from the last UpdateHat call. The click handlers read its currency and hatID, so they
    /// act on whatever hat the recycled cell shows at click time.
    /// </summary>
    HatSlot Data;
    int currentAdWatchs;
    /// <summary>
    /// Holds the view holder whose border TryHat last switched on, so the next TryHat call on any
    /// cell can hide it.
    /// </summary>
    private static HatSlotViewHolder currentSelectedHat = null;
    /// <summary>
    /// Caches the named children under the Views rect, hides every state widget until UpdateHat
    /// decides which to show, and attaches click handlers. Transform.Find returns null for a
    /// missing name, so a prefab lacking one of these children throws here.
    /// </summary>
    public override void CollectViews()
    {
        base.CollectViews();

        var root = GetViews();
        // The Views rect itself is a button, so a tap on the cell body calls TryHat to preview the
        // hat.
        btnTryHat = root.GetComponent<Button>();
        iconHat = root.Find("icon").GetComponent<Image>();
        lockIcon = root.Find("lock") as RectTransform;
        lockAds = root.Find("lockAds") as RectTransform;
        lockMission = root.Find("lockMission") as RectTransform;
        btnBuyUseCoins = root.Find("btn_unlock_coins").GetComponent<Button>();
        btnBuyUseToken = root.Find("btn_unlock_token").GetComponent<Button>();
        btnBuyUseAds = root.Find("btn_unlock_ads").GetComponent<Button>();
        btnEquip = root.Find("btn_equip").GetComponent<Button>();
        btnUnequip = root.Find("btn_unequip").GetComponent<Button>();
        txtCoinsPrice = btnBuyUseCoins.GetComponentInChildren<TextMeshProUGUI>();
        txtTokenPrice = btnBuyUseToken.GetComponentInChildren<TextMeshProUGUI>();
        txtAdsPrice = btnBuyUseToken.GetComponentInChildren<TextMeshProUGUI>();
        countAds = root.Find("countAds") as RectTransform;
        countMission = root.Find("countMission") as RectTransform;
        selectBorder = root.Find("select").gameObject;
        txtCountAds = countAds.GetComponentInChildren<TextMeshProUGUI>();
        txtCountMission = countMission.GetComponentInChildren<TextMeshProUGUI>();

        lockIcon.gameObject.SetActive(false);
        lockAds.gameObject.SetActive(false);
        lockMission.gameObject.SetActive(false);
        btnBuyUseCoins.gameObject.SetActive(false);
        btnBuyUseToken.gameObject.SetActive(false);
        btnBuyUseAds.gameObject.SetActive(false);
        btnEquip.gameObject.SetActive(false);
        btnUnequip.gameObject.SetActive(false);
        countAds.gameObject.SetActive(false);
        countMission.gameObject.SetActive(false);
        // The lambdas capture this holder rather than a slot, so they use the Data present when
        // clicked, not the one bound at setup.
        btnBuyUseCoins.onClick.AddListener(() =>
        {
            UIManager.PlaySound("sfxPurchase");
            BuyHatUseCoin();
        });
        btnBuyUseToken.onClick.AddListener(() =>
        {
            UIManager.PlaySound("sfxPurchase");
            BuyHatUseToken();
        });
        btnBuyUseAds.onClick.AddListener(() =>
        {
            UIManager.PlaySound("sfxPurchase");
            BuyHatUseAds();
        });
        btnTryHat.onClick.AddListener(() =>
        {
            SFXManager.instance.PlaySound(TypeSound.Sound_Click);
            TryHat();
        });
        // Clearing first leaves the equip button with exactly one handler, even if CollectViews
        // runs again on the same views.
        btnEquip.onClick.RemoveAllListeners();
        btnEquip.onClick.AddListener(() =>
        {
            SFXManager.instance.PlaySound(TypeSound.Sound_Click);
            EquipHat();
        });

        btnUnequip.onClick.RemoveAllListeners();
        btnUnequip.onClick.AddListener(() =>
        {
            SFXManager.instance.PlaySound(TypeSound.Sound_Click);
            UnequipHat();
        });
    }

    /// <summary>
    /// Called by the adapters on each bind: it resets the cell, stores the slot, then dispatches on
    /// currency.name. A name outside the four cases leaves every state widget hidden, with just the
    /// icon showing.
    /// </summary>
    public void UpdateHat(HatSlot data)
    {
        // Cleared because a recycled cell may have been the selected one for another hat, or shown
        // another currency's widgets.
        selectBorder.SetActive(false);
        foreach (Component widget in new Component[] { lockIcon, lockAds, lockMission, btnBuyUseCoins, btnBuyUseToken,
            btnBuyUseAds, btnEquip, btnUnequip, countAds, countMission })
            widget.gameObject.SetActive(false);
        iconHat.sprite = data.hatSprite;
        // Sizes the icon to the sprite's own pixel size, so hat art of different sizes keeps its
        // proportions.
        iconHat.SetNativeSize();
        hatIndex = data.hatIndex;
        Data = data;
        switch (data.currency.name)
        {
            case "coins":
                CheckUnlockHatByGold(data);
                break;
            case "token":
                CheckUnlockHatByToken(data);
                break;
            case "ads":
                CheckUnlockHatByAds(data);
                break;
            case "mission":
                CheckUnlockHatByMission(data);
                break;
        }
    }

    /// <summary>
    /// The lock icon doubles as the ownership flag. It is active exactly when ownedHats is false,
    /// and the branch reads it back through activeSelf. Owned hats show Equip or Unequip depending
    /// on equippedHats; unowned hats show the coin buy button.
    /// </summary>
    void CheckUnlockHatByGold(HatSlot slot)
    {
        lockIcon.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]);
        if (!lockIcon.gameObject.activeSelf)
        {
            // A null material makes the Image fall back to the default UI material.
            iconHat.material = null;
            btnBuyUseCoins.gameObject.SetActive(false);

            btnEquip.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
            btnUnequip.gameObject.SetActive(LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
        }
        else
        {
            btnBuyUseCoins.gameObject.SetActive(true);
            btnEquip.gameObject.SetActive(false);
            btnUnequip.gameObject.SetActive(false);
        }

        // The en-US N0 format groups thousands with commas and drops decimals, so 12000 shows as
        // 12,000 whatever the device locale.
        txtCoinsPrice.text = slot.currency.amount.ToString("N0", new CultureInfo("en-US"));

    }

    /// <summary>
    /// Same flow as the coin check, but using the token buy button and token price label.
    /// </summary>
    void CheckUnlockHatByToken(HatSlot slot)
    {
        lockIcon.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]);
        if (!lockIcon.gameObject.activeSelf)
        {
            iconHat.material = null;
            btnBuyUseToken.gameObject.SetActive(false);

            btnEquip.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
            btnUnequip.gameObject.SetActive(LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
        }
        else
        {
            btnBuyUseToken.gameObject.SetActive(true);
            btnEquip.gameObject.SetActive(false);
            btnUnequip.gameObject.SetActive(false);
        }
        txtTokenPrice.text = slot.currency.amount.ToString("N0", new CultureInfo("en-US"));
    }

    /// <summary>
    /// Ownership here comes from MissionScreen, with currency.amount used as a quest-group id
    /// rather than a price. A finished group also writes ownedHats.
    /// </summary>
    void CheckUnlockHatByMission(HatSlot slot)
    {
        var isQuestGroupDone = MissionScreen.Instance.DoneGroupQuestById(slot.currency.amount);
        // The remaining-missions label shows this fixed 3 regardless of quest progress.
        int missionCount = 3;

        if (isQuestGroupDone)
        {
            // Done quests own the hat, as a purchase does, so that EquipHat takes it.
            LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
            btnEquip.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
            btnUnequip.gameObject.SetActive(LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
        }
        else
        {
            txtCountMission.text = missionCount.ToString();
            lockMission.gameObject.SetActive(true);
            this.countMission.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows how many more rewarded videos unlock the hat: amount minus watchAdsTimeOfHat, so a
    /// price of 5 with 2 watched shows 3. The hat counts as unlocked once the counter reaches the
    /// amount or ownedHats is set.
    /// </summary>
    void CheckUnlockHatByAds(HatSlot data)
    {
        var watchedAds = LocalPlayerProfile.Instance.gameData.commonData.watchAdsTimeOfHat[hatIndex];
        // Pops the counter text to double size and back, 0.2 s each way, on every call, including
        // the redraw after each watched video.
        LeanTween.scale(txtCountAds.rectTransform, new Vector3(2, 2, 1), 0.2f).setOnComplete(() =>
        {
            LeanTween.scale(txtCountAds.rectTransform, new Vector3(1, 1, 1), 0.2f);
        });
        txtCountAds.text = (data.currency.amount - watchedAds).ToString();
        if (watchedAds >= data.currency.amount || LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
        {
            iconHat.material = null;
            lockAds.gameObject.SetActive(false);
            btnBuyUseAds.gameObject.SetActive(false);
            // Hides the object holding the counter text along with the text.
            txtCountAds.transform.parent.gameObject.SetActive(false);

            if (LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex])
            {
                btnUnequip.gameObject.SetActive(true);
            }
            else
            {
                btnEquip.gameObject.SetActive(true);
            }

        }
        else
        {
            lockAds.gameObject.SetActive(true);
            countAds.gameObject.SetActive(true);


            btnUnequip.gameObject.SetActive(false);
            btnEquip.gameObject.SetActive(false);

            btnBuyUseAds.gameObject.SetActive(true);
            txtCountAds.transform.parent.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Exits for hats already owned or not priced in coins. With too little gold it opens the IAP
    /// trigger dialog. Otherwise gold is deducted only inside the confirm popup's yes callback, so
    /// no gold moves before confirmation.
    /// </summary>
    void BuyHatUseCoin()
    {
        if (LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
            return;
        if (Data.currency.name == "coins")
        {
            if (LocalPlayerProfile.Instance.gameData.gold < Data.currency.amount)
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Trigger_IAP);
            }
            else
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.PopUp);
                UIPopupToast.Instance.ShowConfirmPopup("Do you want to buy this hat with " + Data.currency.amount.ToString("N0", new CultureInfo("en-US")) + " coins?", yesCallBack: () =>
                {
                    LocalPlayerProfile.Instance.gameData.gold -= Data.currency.amount;
                    LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_HAT_USING_COIN, Data.currency.amount);

                    // EquipHat returns early unless ownedHats is set, which is why ownership is
                    // written first. The recheck then redraws the lock and buttons from the new
                    // state.
                    EquipHat();

                    CheckUnlockHatByGold(Data);

                });
            }
        }
    }

    /// <summary>
    /// Mirrors BuyHatUseCoin, but uses the gem balance, the token dialog and the diamonds wording.
    /// </summary>
    void BuyHatUseToken()
    {
        if (LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
            return;
        if (Data.currency.name == "token")
        {
            if (LocalPlayerProfile.Instance.gameData.gem < Data.currency.amount)
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Trigger_Token);
            }
            else
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.PopUp);
                UIPopupToast.Instance.ShowConfirmPopup("Do you want to buy this hat with " + Data.currency.amount.ToString("N0", new CultureInfo("en-US")) + " diamonds?", yesCallBack: () =>
                {
                    LocalPlayerProfile.Instance.gameData.gem -= Data.currency.amount;
                    LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_HAT_USING_TOKEN, Data.currency.amount);

                    EquipHat();

                    CheckUnlockHatByToken(Data);

                });
            }
        }
    }

    /// <summary>
    /// Each completed video raises the counter, and ownership is set once the counter reaches
    /// currency.amount. Unlike the coin and token purchases, this path does not equip the hat.
    /// </summary>
    void BuyHatUseAds()
    {

        AdsManager.Instance.ShowRewardedAds((bool reward) =>
        {
            // Each rewarded video adds one to the counter.
            if (!reward)
                return;
            LocalPlayerProfile.Instance.gameData.commonData.watchAdsTimeOfHat[hatIndex] += 1;
            if (LocalPlayerProfile.Instance.gameData.commonData.watchAdsTimeOfHat[hatIndex] >= Data.currency.amount)
            {
                LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_HAT_USING_ADS);
            }

            CheckUnlockHatByAds(Data);

            // Runs on every rewarded result after the redraw, so a partial count is saved as well
            // as a completed unlock.
            LocalPlayerProfile.Instance.SaveCommonData();
        });
    }

    /// <summary>
    /// equippedHats is set per index and no other entry is cleared, so several hats can be equipped
    /// at once. Equipping also previews the hat through TryHat and hands its hatID to Gameplay.
    /// </summary>
    void EquipHat()
    {
        if (!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
            return;
        LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex] = true;
        btnUnequip.gameObject.SetActive(true);
        btnEquip.gameObject.SetActive(false);
        TryHat();
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_EQUIP_HAT);
        Gameplay.Instance.AddHatFromShop(Data.hatID);
    }
    /// <summary>
    /// Reverses EquipHat's flag and buttons and removes the hat from Gameplay, but leaves the
    /// preview and the selection border as they are.
    /// </summary>
    void UnequipHat()
    {
        if (!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
            return;
        LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex] = false;
        btnEquip.gameObject.SetActive(true);
        btnUnequip.gameObject.SetActive(false);
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_UNEQUIP_HAT);
        Gameplay.Instance.RemoveHatFromShop(Data.hatID);
    }

    /// <summary>
    /// Hides the lock matching the currency name, shows Equip and previews the hat; it writes no
    /// ownership flag.
    /// </summary>
    void UnlockHat()
    {
        switch (Data.currency.name)
        {
            case "coins":
                lockIcon.gameObject.SetActive(false);
                break;
            case "token":
                lockIcon.gameObject.SetActive(false);
                break;
            case "ads":
                lockAds.gameObject.SetActive(false);
                break;
            case "missions":
                lockMission.gameObject.SetActive(false);
                break;
        }
        btnEquip.gameObject.SetActive(true);
        TryHat();
    }
    /// <summary>
    /// Sets the monster preview to this hat's index, then moves the selection border from the
    /// previously selected holder to this one.
    /// </summary>
    void TryHat()
    {
        MonsterReviewManager.Instance.HatIdWearing = Data.hatIndex;
        MonsterReviewManager.Instance.ReviewHatOfMonster(MonsterReviewManager.Instance.HatIdWearing);
        if (currentSelectedHat != null)
        {
            currentSelectedHat.selectBorder.SetActive(false);
        }
        selectBorder.SetActive(true);
        currentSelectedHat = this;
    }

    /// <summary>
    /// CollectViews reads every widget relative to this Views rect under the cell root.
    /// </summary>
    protected override RectTransform GetViews() => root.Find("Views") as RectTransform; // name of the rect transform that holds row layout

}
