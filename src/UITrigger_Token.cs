/*
 * Runs a prompt with back and find buttons in portrait and landscape panels. Awake clears any
 * listeners on each button, then binds back to hiding the dialog and find to opening the Fortune
 * dialog before hiding this one. When the dialog starts its hide animation, touch input on the
 * visible shop is turned back on.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public class UITrigger_Token : MonoBehaviour
{
    private Button btnBackPortrait;
    private Button btnFindPortrait;
    private Button btnBackLandscape;
    private Button btnFindLandscape;

    private void Awake()
    {
        Transform portrait = transform.Find("portrait").Find("panel");
        Transform landscape = transform.Find("landscape").Find("panel");

        this.btnBackPortrait = portrait.Find("btn_cancel").GetComponent<Button>();
        // Clearing first drops listeners set in the inspector, so each button runs only the bound
        // method.
        this.btnBackPortrait.onClick.RemoveAllListeners();
        this.btnBackPortrait.onClick.AddListener(BackBtn);

        this.btnFindPortrait = portrait.Find("btn_find").GetComponent<Button>();
        this.btnFindPortrait.onClick.RemoveAllListeners();
        this.btnFindPortrait.onClick.AddListener(FindBtn);

        this.btnBackLandscape = landscape.Find("btn_cancel").GetComponent<Button>();
        this.btnBackLandscape.onClick.RemoveAllListeners();
        this.btnBackLandscape.onClick.AddListener(BackBtn);

        this.btnFindLandscape = landscape.Find("btn_find").GetComponent<Button>();
        this.btnFindLandscape.onClick.RemoveAllListeners();
        this.btnFindLandscape.onClick.AddListener(FindBtn);
    }

    private void Start()
    {
        GetComponent<UIElement>().OnOutAnimationsStart.AddListener(() => 
        {
            // The shop is the first element returned for Shop and MontersRun; its touch block is
            // lifted only when it is visible.
            UIElement element = UIManager.GetUiElements("Shop", "MontersRun")[0];
            if(element.isVisible)
            {
                element.GetComponent<UIShop>().blockTouch = false;
            }
        });
    }

    private void BackBtn() 
    {
        DialogManager.Instance.HideDialog(GetComponent<UIElement>(), true);
    }

    private void FindBtn() 
    {
        // The Fortune dialog is shown before this one hides.
        DialogManager.Instance.ShowDialog(DialogIndex.Fortune);
        DialogManager.Instance.HideDialog(GetComponent<UIElement>(), true);
    }
}
