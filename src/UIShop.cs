/*
 * Holds the shop dialog and passes each call on to every ShopView child found in Start. While
 * blockTouch is false, each frame asks the views to close anything clicked outside. The boost
 * panel is hidden when the in animation starts.
 */
using CodeSmile.Extension;
using DoozyUI;
using Simple_Utility_Template;
using SIS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class UIShop : MonoBehaviour
{
    ShopView[] shopViews;
    public bool blockTouch;
    private void Start()
    {
        // Filled in Start, so calling any forwarding method before Start finds a null array.
        // GetComponentsInChildren leaves out inactive children by default.
        shopViews = GetComponentsInChildren<ShopView>();
        GetComponent<UIElement>().OnInAnimationsStart.AddListener(() => { BoostControl.Instance.SetVisiblePanelStatus(false); });
    }

    public void ResetScrollRect()
    {
        for (int i = 0; i < shopViews.Length; i++)
        {
            shopViews[i].ResetScrollRect();
        }
    }

    private void Update()
    {
        // Setting blockTouch stops the outside-click checks for every view until it is cleared.
        if (!blockTouch)
        {
            HideIfClickedOutside();
        }
    }


    public void UpdateNumberHat() {
        for (int i = 0; i < shopViews.Length; i++)
        {
            shopViews[i].UpdateNumberHat();
        }
    }
    /// <summary>
    /// After a completed rewarded ad, the player gets a gold reward of 50. If the ad does not pay
    /// out, nothing happens.
    /// </summary>
    public void ShowAdsAndGet25Coins() {
        AdsManager.Instance.ShowRewardedAds((bool reward) =>
        {
            if (!reward)
                return;
            FortuneReward prize = new FortuneReward();
            prize.reward = 50;
            prize.typeFortune = TypeFortuneReward.Gold;
            // The reward content is set before the Reward dialog is shown.
            UITokenReward.Instance.InitReward(prize);
            DialogManager.Instance.ShowDialog(DialogIndex.Reward);
        });

    }
    private void HideIfClickedOutside()
    {
        for (int i = 0; i < shopViews.Length; i++)
        {
            shopViews[i].HideIfClickedOutside();
        }
    }
    

    /// <summary>
    /// Every view gets the same index and reacts to it on its own.
    /// </summary>
    public void SwitchViewShop(IndexViewShop indexViewShop) {
        for (int i = 0; i < shopViews.Length; i++)
        {
            shopViews[i].SwitchViewShop(indexViewShop);
        }
    }
}
