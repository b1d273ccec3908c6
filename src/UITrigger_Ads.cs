/*
 * Runs the offer dialog that pays 150 gold for watching a rewarded ad. Awake finds the watch and
 * cancel buttons in both the landscape and portrait panels, and Start wires each pair to the same
 * handlers. A completed ad fills UITokenReward with a gold fortune prize, shows the Reward dialog
 * and hides this one. Cancel only hides this dialog.
 */
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITrigger_Ads : MonoBehaviour
{
    [Header("Landscape")]
    [Space]
    UnityEngine.UI.Button btnWatchAds_lanscape;
    UnityEngine.UI.Button btnBack_landscape;

    [Header("Portrail")]
    [Space]
    UnityEngine.UI.Button btnWatchAds_portrail;
    UnityEngine.UI.Button btnBack_portrait;

    private void Awake()
    {
        // Both layouts are looked up so the buttons of either orientation work; each child name is
        // fixed.
        Transform landscape = transform.Find("landscape").Find("panel");
        Transform portrail = transform.Find("portrait").Find("panel");

        btnWatchAds_lanscape = landscape.Find("btn_get").GetComponent<Button>();
        btnWatchAds_portrail = portrail.Find("btn_get").GetComponent<Button>();

        btnBack_landscape = landscape.Find("btn_cancel").GetComponent<Button>();
        btnBack_portrait = portrail.Find("btn_cancel").GetComponent<Button>();
    }

    private void Start()
    {
        btnBack_portrait.onClick.AddListener(Close);
        btnBack_landscape.onClick.AddListener(Close);

        btnWatchAds_lanscape.onClick.AddListener(() =>
        {
            WatchAdsAndGetCoin(150);
        });

        btnWatchAds_portrail.onClick.AddListener(() =>
        {
            WatchAdsAndGetCoin(150);
        });

        // When this dialog begins hiding, touch input on the shop is turned back on if the shop is
        // visible. The shop is the first element returned for Shop and MontersRun.
        GetComponent<UIElement>().OnOutAnimationsStart.AddListener(() => 
        {
            UIElement element = UIManager.GetUiElements("Shop", "MontersRun")[0];
            if(element.isVisible)
            {
                element.GetComponent<UIShop>().blockTouch = false;
            }
        });
    }

    private void WatchAdsAndGetCoin(int coin) 
    {
        UIManager.PlaySound(TypeSoundUI.sfxPurchase.ToString ());
        // Only a rewarded ad opens the prize dialog, and this dialog closes after it opens.
        AdsManager.Instance.ShowRewardedAds((bool reward) =>
        { 
            if (!reward)
                return;
            // The prize is loaded before the Reward dialog opens, so its label and icon are
            // already set.
            FortuneReward prize = new FortuneReward();
            prize.reward = coin;
            prize.typeFortune = TypeFortuneReward.Gold;
            UITokenReward.Instance.InitReward(prize);
            DialogManager.Instance.ShowDialog(DialogIndex.Reward);

            // This dialog is found by its index through DialogManager rather than through
            // GetComponent.
            UIElement current = DialogManager.Instance.FindDialog(DialogIndex.Trigger_ADS);
            DialogManager.Instance.HideDialog(current, true);
        });
    }

    private void Close() 
    {
        DialogManager.Instance.HideDialog(GetComponent<UIElement>(), true);      
    }
}
