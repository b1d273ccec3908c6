/*
 * Drives the shop dialog: Awake finds its child objects through fixed hierarchy paths and wires
 * the back, token and IAP buttons. Public methods switch the tab, reset every list to the top,
 * refresh hat counters and preview an upgrade by toggling monster previews and bonus objects.
 * Going back hides the canvas, clears the selection held by the upgrade scroll adapter, hides all
 * previews, notifies Gameplay and closes the Shop dialog through DialogManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using TMPro;
using System.Collections.Generic;
using System.Collections;

public class ShopView : MonoBehaviour
{
    /// <summary>
    /// These private references are filled only by InitUI from child names, not from the Inspector.
    /// </summary>
    private Transform contentUI;
    private Button btnBackShop;
    private Button btnGetToken;
    private GameObject panelUpgrade;
    private GameObject panelUpgradeUnlocked;
    private GameObject panelUpgradeNotRequire;
    private TextMeshProUGUI txtBoughtHat;
    private TextMeshProUGUI txtEquipHat;
    private TextMeshProUGUI txtLabelShop;
    private Button btnIAP;

    public MonsterReviewManager monster;
    public UpgradeSlotViewHolder prevSelectedSlot;
    public UpgradeSlotViewHolder currentSelectedSlot;

    [Header("Scroll Rect")]
    private ScrollRect scvHatCoinShop;
    private ScrollRect scvHatTokenShop;
    private ScrollRect scvHatVideoShop;
    private ScrollRect scvUpgradeShop;
    public UIUpgradeShopScrollViewAdapter shopUpgrade;

    /// <summary>
    /// Serialized, but InitUI overwrites it with every TabGroup under ContentUI/Tabs, so the
    /// Inspector value has no effect.
    /// </summary>
    [SerializeField] private TabGroup[] tabGroups;
    public DoozyUI.UIElement uiPanel;

    /// <summary>
    /// Preview monsters for the main upgrade, shown in array order by ShowAmountMonster.
    /// </summary>
    public MonsterReviewManager[] monstersUpgrade;
    /// <summary>
    /// One preview object per bonus upgrade; ShowUpgrade maps upgrade indices to slots in this
    /// array.
    /// </summary>
    public GameObject[] upgradeBonus;
    /// <summary>
    /// Holds the pending delayed shuriken coroutine so a newer request can stop it first.
    /// </summary>
    private IEnumerator waitEndAnimNinja;

    private void Awake()
    {
        InitUI();

    }

    private void InitUI()
    {
        // Transform.Find returns null for a missing child, so renaming any child along these paths
        // makes Awake throw when the next Find or GetComponent is called on the null result.
        Transform panel = transform.Find("Panel").Find("Frame");

        contentUI = panel.Find("ContentUI");

        btnBackShop = transform.Find("btn_back").GetComponent<Button>();
        btnGetToken = transform.Find("Flatform").Find("btn_get_token").GetComponent<Button>();

        Transform panelContent = contentUI.Find("panel_upgrade_info");
        panelUpgrade = panelContent.Find("Panel_Upgrade").gameObject;
        panelUpgradeUnlocked = panelContent.Find("Panel_ViewUpgradeUnlocked").gameObject;
        panelUpgradeNotRequire = panelContent.Find("Panel_ViewUpgradeNotRequire").gameObject;

        Transform TopContent = transform.Find("textCountHat");
        txtBoughtHat = TopContent.Find("txtYourHat").GetComponent<TextMeshProUGUI>();
        txtEquipHat = TopContent.Find("txtEquippedHat").GetComponent<TextMeshProUGUI>();
        btnIAP = transform.Find("RightBar").Find("bar_coin").Find("btn_iap").GetComponent<Button>();

        txtLabelShop = panel.Find("LabelShop").GetComponent<TextMeshProUGUI>();

        GameObject objTab = contentUI.Find("Tabs").gameObject;
        tabGroups = objTab.GetComponentsInChildren<TabGroup>();

        btnBackShop.onClick.AddListener(BackToMainMenu);

        btnGetToken.onClick.AddListener(MoveToGetToken);
        // Only the IAP button clears script-added listeners first; the back and token listeners
        // are added unconditionally.
        btnIAP.onClick.RemoveAllListeners();
        btnIAP.onClick.AddListener(ShowIAP);

        Transform contentScroll = contentUI.Find("tabs_sub");
        scvHatCoinShop = contentScroll.Find("scvHatCoinsShop").GetComponent<ScrollRect>();
        scvHatTokenShop = contentScroll.Find("scvHatTokenShop").GetComponent<ScrollRect>();
        scvHatVideoShop = contentScroll.Find("scvHatVideoShop").GetComponent<ScrollRect>();
        scvUpgradeShop = contentUI.Find("scvUpgradeShop").GetComponent<ScrollRect>();
    }

    //>>>>>>>>>>>>>Scroll Rect
    public void ResetScrollRect()
    {
        // A verticalNormalizedPosition of 1 is the top of a ScrollRect, so all four lists open
        // scrolled to their first item.
        scvHatCoinShop.verticalNormalizedPosition = 1;
        scvHatTokenShop.verticalNormalizedPosition = 1;
        scvHatVideoShop.verticalNormalizedPosition = 1;
        scvUpgradeShop.verticalNormalizedPosition = 1;
    }

    public void UpdateNumberHat()
    {
        this.txtBoughtHat.text = "Your Hat: " + LocalStatisticsTracker.Instance.trackingData.shopData.numberOfBoughtHat;
        this.txtEquipHat.text = "Equipped Hat: " + LocalStatisticsTracker.Instance.trackingData.shopData.numberOfEquippedHat;
    }

    public void ClickHidePanelInfo()
    {
        DoozyUI.UIManager.HideUiElement("Shop_panel_info", "MontersRun");
    }

    public void HideIfClickedOutside()
    {
    }

    private void BackToMainMenu()
    {
        // The canvas and raycaster are disabled first, so the shop stops drawing and stops taking
        // clicks immediately, before the dialog's hide is requested.
        uiPanel.GetComponent<Canvas>().enabled = false;
        uiPanel.GetComponent<GraphicRaycaster>().enabled = false;

        // Clears both selection borders and sets the index to -1, so reopening the shop starts
        // with no upgrade slot selected.
        if (shopUpgrade.prevSelectedSlot != null)
        {
            shopUpgrade.prevSelectedSlot.ShowSelectBorder(false);
        }
        if (shopUpgrade.currentSelectedSlot != null)
        {
            shopUpgrade.currentSelectedSlot.ShowSelectBorder(false);
        }
        shopUpgrade.prevSelectedSlot = null;
        shopUpgrade.currentSelectedSlot = null;
        shopUpgrade.currentSelectIndx = -1;
        HideAllBonus();
        HideAllMonsterUpgrade();
        Gameplay.Instance.BackFromShop();
        DoozyUI.UIElement dialog = DialogManager.Instance.FindDialog(DialogIndex.Shop);
        DialogManager.Instance.HideDialog(dialog);
    }

    private void MoveToGetToken()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Fortune);
        RunSoundFortune();
    }

    private void RunSoundFortune()
    {
        MusicManager.instance.RunSoundFortune();
    }

    private void ShowIAP()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.IAP);
    }

    public void ChangeMonsterView()
    {
        // The view is active only when the orientation matches monster.isLandscape. The strings
        // are compared exactly as "Landscape" and "Portrail", and any other value leaves the
        // active state unchanged.
        if (ResolutionManager.orient == "Landscape" && monster.isLandscape)
        {
            this.gameObject.SetActive(true);

        }
        else if (ResolutionManager.orient == "Landscape" && monster.isLandscape == false)
        {
            this.gameObject.SetActive(false);
        }
        if (ResolutionManager.orient == "Portrail" && monster.isLandscape == false)
        {
            this.gameObject.SetActive(true);
        }
        else if (ResolutionManager.orient == "Portrail" && monster.isLandscape == true)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SwitchViewShop(IndexViewShop indexViewShop)
    {
        // Every tab group whose indexViewShop matches is turned on and the rest off; the label
        // shows the enum name. If none match, all tabs turn off and the label keeps its old text.
        for (int i = 0; i < tabGroups.Length; i++)
        {
            if (tabGroups[i].indexViewShop == indexViewShop)
            {
                this.txtLabelShop.text = indexViewShop.ToString();
                tabGroups[i].TurnOn();
            }
            else
            {
                tabGroups[i].TurnOff();
            }
        }
    }

    /// <summary>
    /// Slot mapping: 0 shows orderUpgrade + 2 monsters (order 0 gives 2). Indices 1–6 activate
    /// bonus slot indexUpgrade − 1, 8 uses slot 6, and 10 uses slot 7. Indices 7, 9 and those
    /// outside 0–10 change nothing.
    /// </summary>
    public void ShowUpgrade(int indexUpgrade, int orderUpgrade)
    {
        //"main"
        if (indexUpgrade == 0)
        {
            ShowAmountMonster(orderUpgrade + 2);
            HideAllBonus();
        }
        //"car":
        else if (indexUpgrade == 1)
        {
            HideAllMonsterUpgrade();
            this.ActiveBonus(indexUpgrade - 1);
        }//"ninja" :
        else if (indexUpgrade == 2)
        {
            HideAllMonsterUpgrade();
            this.ActiveBonus(indexUpgrade - 1);
            // Both components are read from the ninja bonus object just activated, slot 1.
            DataBindingNinja ninja = upgradeBonus[indexUpgrade - 1].GetComponent<DataBindingNinja>();
            Ninja_Lv1_Trigger shuriken = upgradeBonus[indexUpgrade - 1].GetComponentInChildren<Ninja_Lv1_Trigger>();
            if (orderUpgrade == 0)
            {
                HideAllBonus();
                this.ActiveBonus(indexUpgrade - 1);
            }
            else if (orderUpgrade == 1)
            {
                // While the appear clip is playing, the shot is delayed 1s instead of fired at
                // once.
                if (ninja.GetCurrentNameAnimationClip() != "Ninja_Appear")
                {
                    shuriken.FireShurikenInUpgradeView();
                }
                else
                {
                    // Stopping the previous wait keeps at most one delayed shot pending when the
                    // order is selected repeatedly.
                    if (waitEndAnimNinja != null)
                        StopCoroutine(waitEndAnimNinja);
                    waitEndAnimNinja = WaitEndAnimNinja(1f, shuriken);
                    StartCoroutine(waitEndAnimNinja);
                }
            }
            else if (orderUpgrade == 2)
            {
                ninja.CollideCar = true;
            }
        } //"wind" :
        else if (indexUpgrade == 3)
        {
            HideAllMonsterUpgrade();
            this.ActiveBonus(indexUpgrade - 1);
        }//"ghost" :
        else if (indexUpgrade == 4)
        {
            HideAllMonsterUpgrade();
            this.ActiveBonus(indexUpgrade - 1);
            DataBindingGhost ghost = upgradeBonus[indexUpgrade - 1].GetComponent<DataBindingGhost>();
            GameObject flame = ghost.FlameGhost;
            if (orderUpgrade == 1 || orderUpgrade == 3)
            {
                // The flame is shown for 1s; the check keeps repeated selections from starting
                // overlapping delayed calls while it is still visible.
                if (flame.activeSelf == false)
                {
                    ghost.CollideCarLv3 = true;
                    flame.SetActive(true);
                    LeanTween.delayedCall(1f, () =>
                    {
                        flame.SetActive(false);
                    });
                }
            }
        }//"royal" :
        else if (indexUpgrade == 5)
        {
            HideAllMonsterUpgrade();
            this.ActiveBonus(indexUpgrade - 1);
        }//"robot" :
        else if (indexUpgrade == 6)
        {
            HideAllMonsterUpgrade();
            HideAllBonus();
            // The robot preview is prepared before its slot is activated, then
            // ReviewUpgradeBalloon is set on its DataBindingMonster.
            upgradeBonus[indexUpgrade - 1].GetComponent<MonsterReviewManager>().ShowMonsterInUpgradeShop();
            DataBindingMonster robot = upgradeBonus[indexUpgrade - 1].GetComponent<DataBindingMonster>();
            this.ActiveBonus(indexUpgrade - 1);
            robot.ReviewUpgradeBalloon = true;
        }//"Robot LV 3":
        else if (indexUpgrade == 7)
        {
        }// "volcano" 
        else if (indexUpgrade == 8)
        {
            HideAllMonsterUpgrade();
            HideAllBonus();
            upgradeBonus[indexUpgrade - 2].GetComponent<MonsterReviewManager>().ShowMonsterInUpgradeShop();
            this.ActiveBonus(indexUpgrade - 2);
        }  //"Grinch" :
        else if (indexUpgrade == 9)
        {
        }//"Dragon" :
        else if (indexUpgrade == 10)
        {
            HideAllMonsterUpgrade();
            this.ActiveBonus(indexUpgrade - 3);
        }


    }

    /// <summary>
    /// Turns each monster off, then turns the first `amount` back on and calls
    /// ShowMonsterInUpgradeShop on them. An amount at or above the array length shows all; zero or
    /// less shows none.
    /// </summary>
    public void ShowAmountMonster(int amount)
    {
        for (int i = 0; i < monstersUpgrade.Length; i++)
        {
            monstersUpgrade[i].gameObject.SetActive(false);
            if (i < amount)
            {
                monstersUpgrade[i].gameObject.SetActive(true);
                monstersUpgrade[i].ShowMonsterInUpgradeShop();
            }

        }
    }
    public void HideAllMonsterUpgrade()
    {
        for (int i = 0; i < monstersUpgrade.Length; i++)
        {
            monstersUpgrade[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Exactly one slot ends up active; an index outside the array hides them all.
    /// </summary>
    public void ActiveBonus(int indexBonus)
    {
        for (int i = 0; i < upgradeBonus.Length; i++)
        {
            if (i == indexBonus)
            {
                upgradeBonus[i].SetActive(true);
            }
            else
            {
                upgradeBonus[i].SetActive(false);
            }
        }
    }
    public void HideAllBonus()
    {
        foreach (var item in upgradeBonus)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Projects the mouse through the main camera into the button's local space and tests it
    /// against sizeDelta. Example: size (200, 80) and local point (50, −30) become y = 30, inside.
    /// A local x of −5 is outside.
    /// </summary>
    private bool IsContainButton(RectTransform btn)
    {
        //Tinh toan dua chuot xem co vao button hay khong
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 localPos = btn.InverseTransformPoint(mousePos);
        Debug.LogError("localPos: " + localPos);
        localPos.y = Mathf.Abs(localPos.y); //Master position of rectTransform at bottom corners.
        Vector2 btnPauseSize = btn.sizeDelta;
        Debug.LogError("btnPauseSize: " + btnPauseSize);
        //Neu nhu tinh toan ma vao button thi return true, nguoc lai thi return false
        return localPos.x >= 0 && localPos.x <= btnPauseSize.x
                  && localPos.y >= 0 && localPos.y <= btnPauseSize.y;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the shot until time resumes.
    /// </summary>
    IEnumerator WaitEndAnimNinja(float time, Ninja_Lv1_Trigger shuriken)
    {
        yield return new WaitForSeconds(time);
        shuriken.FireShurikenInUpgradeView();
    }

}
