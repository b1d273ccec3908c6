/*
 * Runs the settings dialog. Awake finds the buttons and volume toggles by child path, Start wires
 * the clicks, and OnEnable refreshes every toggle each time the panel is enabled. InitUI hides the
 * boost panel and shows remove-ads only until that purchase is recorded. The panel comes back when
 * the dialog's out animation starts, whether from the back button or any other hide.
 */
using CodeSmile.Extension;
using DoozyUI;
using Simple_Utility_Template;
using SIS;
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MonoBehaviour
{
    Button  btnRemoveAds, btnRestorePurchased, btnBack;
    UIBtnVolumn[] toggles;
    private void Awake()
    {
        btnBack = transform.Find("btn_back").GetComponent<Button>();

        Transform frame = transform.Find("Frame");
        btnRemoveAds = frame.Find("ButtonHandle").Find("btn_remove_ads").GetComponent<Button>();
        btnRestorePurchased = transform.Find("Frame").transform.Find("ButtonHandle").Find("btn_restore_purchase").GetComponent<Button>();
        // Collects every UIBtnVolumn under the Sound child, and OnEnable refreshes each one.
        toggles = frame.Find("Sound").GetComponentsInChildren<UIBtnVolumn>();
    }

    private void Start()
    {
        // Brings back the boost panel that InitUI hid, so the two calls pair up across one open
        // and close.
        GetComponent<UIElement>().OnOutAnimationsStart.AddListener(() => { BoostControl.Instance.SetVisiblePanelStatus(true); });
        btnRestorePurchased.onClick.RemoveAllListeners();
        btnRestorePurchased.onClick.AddListener(RestorePurchase);
        btnRemoveAds.onClick.RemoveAllListeners();
        btnRemoveAds.onClick.AddListener(RemoveAds);
        btnBack.onClick.RemoveAllListeners();
        btnBack.onClick.AddListener(BackBtn);
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so toggles is already filled here.
    /// </summary>
    private void OnEnable()
    {

        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].UpdateBtn();
        }
    }

    private void BackBtn() {
        UIManager.PlaySound("sfxClose");
        DialogManager.Instance.HideDialog(GetComponent<UIElement>());
    }

    public void InitUI() {

        BoostControl.Instance.SetVisiblePanelStatus(false);
        // Once hasBoughtNoAds is true, the remove-ads button stays hidden.
        btnRemoveAds.gameObject.SetActive(!LocalStatisticsTracker.Instance.trackingData.iapData.hasBoughtNoAds);
    }

    private void RestorePurchase()
    {
        UIManager.PlaySound(TypeSoundUI.buttonClick.ToString());
        IAPManager.PurchaseProduct("restore");
    }
    private void RemoveAds()
    {
        UIManager.PlaySound(TypeSoundUI.sfxPurchase.ToString());
        IAPManager.PurchaseProduct("monrush.remove_ads");
    }
}
