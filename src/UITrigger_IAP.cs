/*
 * Runs the in-app purchase offer for the monrush.small_pack product in landscape and portrait
 * panels. Start binds both buy buttons to BuyIAP with that id and both cancel buttons to
 * CancelIAP. UpdateText fills the labels from the store item. BuyIAP starts the purchase and
 * closes the dialog, and cancelling hands over to the ad offer dialog.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITrigger_IAP : MonoBehaviour
{
    [Header("Landscape")]
    UnityEngine.UI.Button btnBuyIAP_landscape;
    UnityEngine.UI.Button btnCancelIAP_landscape;
    private TextMeshProUGUI txtPromotion_landscape;

    [Header("Portrail")]
    UnityEngine.UI.Button btnBuyIAP_portrail;
    UnityEngine.UI.Button btnCancelIAP_portrail;
    private TextMeshProUGUI txtPromotion_portrail;

    /// <summary>
    /// Assigned in the inspector, unlike the panel fields, which Awake finds by name.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI rewardLabel;

    private void Awake()
    {
        Transform landscape = transform.Find("landscape").Find("panel");
        Transform portrail = transform.Find("portrait").Find("panel");

        
        btnBuyIAP_landscape = landscape.Find ("btn_buy_now").GetComponent<Button>();

        btnCancelIAP_landscape =  landscape.Find ("btn_cancel").GetComponent<Button>();

         txtPromotion_landscape =  landscape.Find  ("txtPromotion").GetComponent<TextMeshProUGUI>();

         btnBuyIAP_portrail =  portrail.Find ("btn_buy_now").GetComponent<Button>();

        btnCancelIAP_portrail =  portrail.Find ("btn_cancel").GetComponent<Button>();

        txtPromotion_portrail =  portrail.Find ("txtPromotion").GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        btnBuyIAP_landscape.onClick.AddListener(() => 
        {
            BuyIAP("monrush.small_pack");
        });

        btnBuyIAP_portrail.onClick.AddListener(() => 
        {
           BuyIAP("monrush.small_pack"); 
        });

        btnCancelIAP_landscape.onClick.AddListener(CancelIAP);
        btnCancelIAP_portrail.onClick.AddListener(CancelIAP);
    }


    public void UpdateText()
    {
        // Reads the store item on each call. price[0] is its first price entry and goes into the
        // portrait promotion text only.
        SIS.IAPItem iAPItem = SIS.ShopManager.GetIAPItem("monrush.small_pack");

        rewardLabel.text = iAPItem.description.text;
        txtPromotion_portrail.text = "Spend " + iAPItem.price[0].text + " for 2000 COINS";
    }

    private void BuyIAP(string id) 
    {
        UIManager.PlaySound(TypeSoundUI.sfxPurchase.ToString ());
        // The dialog hides right after the purchase starts, without waiting for the result.
        SIS.IAPManager.PurchaseProduct(id);
        DialogManager.Instance.HideDialog(GetComponent<UIElement>(), true);
        UIElement shop = UIManager.GetUiElements("Shop", "MontersRun")[0];

        // This class adds no hide listener, so the shop's touch block is lifted here directly.
        if(shop.isVisible)
        {
           shop.GetComponent<UIShop>().blockTouch = false;
        }
    }

    private void CancelIAP() 
    {
        DialogManager.Instance.HideDialog(GetComponent<UIElement>(), true);
        // Cancelling goes straight on to the ad offer dialog.
        DialogManager.Instance.ShowDialog(DialogIndex.Trigger_ADS);
    }

}
