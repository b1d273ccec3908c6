/*
 * Runs one timed boost at a time. Init wires up references from the InGame and MainMenu views by
 * child name, and LoadBoost restores the saved boost and shows it. A boost button starts its boost
 * after a granted rewarded ad. boostItems, boostItemObject (in-game status), boostUI (main-menu
 * status) and boostBtn are index-aligned, and the button after the running level is offered as the
 * next step. currentBoost is the shared state: StartBoost stops the other items and starts its
 * countdown, whose expiry resets the buttons, saves and clears it. SaveBoost persists the boost id
 * and remaining seconds, also on pause and quit. Init must run before the other methods.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Simple_Utility_Template;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class BoostControl : Singleton<BoostControl>
{
    [SerializeField]
    private BoostItem[] boostItems;
    [SerializeField]
    private Button[] boostBtn;
    public BoostItem currentBoost;
    private UIElement panel_status;
    [SerializeField]
    private List<Transform> boostUI = new List<Transform>();
    [SerializeField]
    private List<Transform> boostItemObject = new List<Transform>();

    void Awake()
    {
    }

    void Start()
    {
    }

    IEnumerator WaitShowBoost()
    {
        panel_status.gameObject.SetActive(true);
        // The panel is activated first, and ShowBoostCurrent runs after this short wait.
        yield return new WaitForSeconds(0.01f);
        this.ShowBoostCurrent();
    }

    /// <summary>
    /// Init gives button i the value i + 2, so boost - 2 is the item index and boost - 1 the next
    /// button. Example: button 0 passes 2, item 0 starts, button 1 is shown and all other buttons
    /// are hidden. boostBtn is indexed for every item index, so there must be at least as many
    /// buttons as items.
    /// </summary>
    void ClickBoostCoin(int boost)
    {      
        UIManager.PlaySound(TypeSoundUI.sfxPurchase.ToString());
        AdsManager.Instance.ShowRewardedAds((reward) =>
        {
            // Without a granted reward nothing changes; the purchase sound has already played.
            if (!reward)
                return;
            for (int i = 0; i < boostItems.Length; i++)
            {
                if (i == boost - 2)
                {
                    boostItemObject[i].gameObject.SetActive(true);
                    boostUI[i].gameObject.SetActive(true);
                    currentBoost = boostItems[i];
                    // ResetBoost restores the full time and stops an old countdown; ShowBoost
                    // writes the time label before the countdown starts.
                    currentBoost.ResetBoost();
                    currentBoost.ShowBoost();
                    boostUI[i].GetChild(0).GetComponent<TextMeshProUGUI>().text = currentBoost.FormatTime();
                    SaveBoost();
                    boostBtn[i].gameObject.SetActive(false);
                }
                else
                {
                    if (i == boost - 1)
                        boostBtn[i].gameObject.SetActive(true);
                    else
                        boostBtn[i].gameObject.SetActive(false);
                    boostItemObject[i].gameObject.SetActive(false);
                    boostUI[i].gameObject.SetActive(false);
                }
            }

            panel_status.gameObject.SetActive(true);
            panel_status.Show(false);
            StartBoost();
        });
    }
    public void StartBoost()
    {
        // Items are compared by boost value. Clearing isRunBoost on the others ends their
        // CountDownRun loops, so only currentBoost keeps counting.
        if (currentBoost != null)
        {
            for (int j = 0; j < boostItems.Length; j++)
            {
                if (boostItems[j].boost != currentBoost.boost)
                {
                    boostItems[j].isRunBoost = false;
                }
            }
            currentBoost.isRunBoost = true;
            // Runs when the time reaches zero: only the first button is shown again and every
            // in-game status object is hidden.
            currentBoost.CountDown(() =>
            {
                LoggerUtils.LogError("Xong");
                for (int i = 0; i < boostBtn.Length; i++)
                {
                    if (i == 0)                                       
                        boostBtn[i].gameObject.SetActive(true);
                    else                    
                        boostBtn[i].gameObject.SetActive(false);
                    boostItemObject[i].gameObject.SetActive(false);
                }
                // time is 0 here, so SaveBoost stores zeros before currentBoost is cleared.
                Singleton<BoostControl>.Instance.SaveBoost();
                currentBoost = null;
            });
        }
    }

    public void StartBuffBoost()
    {
        // Only with a buff card. It restarts the countdown without setting isRunBoost, so it
        // counts only if that flag is already true. Its expiry callback resets the buttons but
        // neither saves nor hides the status objects.
        if (!Gameplay.Instance.HasBuffCard)
            return;
        if (currentBoost != null)
        {
            currentBoost.CountDown(() =>
            {
                for (int i = 0; i < boostBtn.Length; i++)
                {
                    if (i == 0)                    
                        boostBtn[i].gameObject.SetActive(true);                    
                    else                    
                        boostBtn[i].gameObject.SetActive(false);                    
                }
                currentBoost = null;
            });
        }
    }
    public void ShowBoostCurrent()
    {
        // All buttons are hidden first; at most one is re-enabled below.
        for (int i = 0; i < boostBtn.Length; i++)
        {
            boostBtn[i].gameObject.SetActive(false);
        }
        if (currentBoost != null)
        {
            for (int i = 0; i < boostItems.Length; i++)
            {
                if (currentBoost.boost == boostItems[i].boost)
                {
                    boostItemObject[i].gameObject.SetActive(true);
                    boostUI[i].gameObject.SetActive(true);
                    boostUI[i].GetChild(0).GetComponent<TextMeshProUGUI>().text = currentBoost.FormatTime();
                    // For the last item no next-level button is shown; otherwise button i + 1
                    // appears. Example: with three items and item 1 running, button 2 is shown.
                    if (boostItems[i].boost == boostItems[boostItems.Length - 1].boost)
                        boostBtn[0].gameObject.SetActive(false);
                    else
                        boostBtn[i + 1].gameObject.SetActive(true);
                }
                else
                {
                    boostItemObject[i].gameObject.SetActive(false);
                    boostUI[i].gameObject.SetActive(false);
                }
            }
            // The panel is shown and the countdown resumes from the restored time.
            panel_status.Show(false);
            StartBoost();
        }
        else
        {
            // With no boost, the panel is hidden and only the first button is offered.
            panel_status.Hide(false);
            boostBtn[0].gameObject.SetActive(true);
            for (int i = 0; i < boostItems.Length; i++)
            {
                boostItemObject[i].gameObject.SetActive(false);
            }
        }
    }

    public void PauseBoost(bool isPause)
    {
        if (currentBoost != null)
        {
            currentBoost.PauseBoost(isPause);
        }
    }

    public void SaveBoost()
    {
        // A boost with time left is stored by id and seconds; otherwise both values are stored as
        // 0.
        if (currentBoost != null && currentBoost.time > 0)
        {
            LocalPlayerProfile.Instance.gameData.CurrentBoost = currentBoost.boost;
            LocalPlayerProfile.Instance.gameData.TimeBoost = currentBoost.time;
            LocalPlayerProfile.Instance.SaveCommonData(false);
        }
        else
        {
            LocalPlayerProfile.Instance.gameData.CurrentBoost = 0;
            LocalPlayerProfile.Instance.gameData.TimeBoost = 0;
            LocalPlayerProfile.Instance.SaveCommonData(false);
        }
    }

    public BoostItem FindBoost()
    {
        for (int i = 0; i < boostItems.Length; i++)
        {
            // Matches the saved id and writes the saved remaining seconds into that item; returns
            // null when no item matches.
            if (boostItems[i].boost == LocalPlayerProfile.Instance.gameData.CurrentBoost)
            {
                boostItems[i].time = LocalPlayerProfile.Instance.gameData.TimeBoost;
                return boostItems[i];
            }
        }
        return null;
    }

    void OnApplicationPause(bool pause)
    {
        // Saves only when the app is being paused, not when it resumes.
        if (pause)
        {
            Singleton<BoostControl>.Instance.SaveBoost();
        }
    }

    void OnApplicationQuit()
    {
        Singleton<BoostControl>.Instance.SaveBoost();
    }

    public void SetVisiblePanelStatus(bool isvisible)
    {
        // Only the alpha changes; the element stays active and keeps its layout.
        UIManager.GetUiElements("MainMenu_status", "MontersRun")[0].CanvasGroup.alpha = isvisible ? 1 : 0;
    }

    public void Init(System.Action callback = null)
    {
        panel_status = Singleton<MainMenuView>.Instance.panelStatus;

        var inGameView = ViewManager.Instance.FindView(ViewIndex.InGame);
        Transform panelBoost = inGameView.transform.Find("StatusBoost");


        foreach(var item in panelBoost.GetComponentsInChildren<Transform>())
        {
            // Drops the last character, so children named "status_x" plus one character are
            // collected; "status_x3" becomes "status_x". The root itself is included in the
            // search.
            string namePrefix = item.name.Substring(0, item.name.Length - 1);
            if (namePrefix == "status_x")
            {
                boostItemObject.Add(item);
            }
        }


        var mainMenuView = ViewManager.Instance.FindView(ViewIndex.MainMenu);
        Transform playBoost = mainMenuView.transform.Find("BoostFrame");       
        // Buttons come in hierarchy order, which sets the boost value each one passes.
        boostBtn = playBoost.GetComponentsInChildren<Button>();        

        for (int i = 0; i < boostBtn.Length; i++)
        {
            boostBtn[i].onClick.RemoveAllListeners();
            // Copied into a local so each listener captures its own value: button i passes i + 2.
            int boost = i + 2;
            boostBtn[i].onClick.AddListener(()=>{
                ClickBoostCoin(boost);
            });
        }

        Transform uiBoost = mainMenuView.transform.Find("panel_status");
        foreach (var item in uiBoost.GetComponentsInChildren<Transform>())
        {
            string namePrefix = item.name.Substring(0, item.name.Length - 1);
            if (namePrefix == "status_x")
            {
                boostUI.Add(item);
            }
        }

        // Items are paired by position with the two status lists, and each list entry needs a
        // "lblTime" child.
        boostItems = GetComponentsInChildren<BoostItem>();
        for (int i = 0; i < boostItems.Length; i++)
        {
            boostItems[i].timeCountDown = boostItemObject[i].Find("lblTime").GetComponent<TextMeshProUGUI>();
            boostItems[i].timeMainMenu = boostUI[i].Find("lblTime").GetComponent<TextMeshProUGUI>();
            boostItems[i].boostUI = boostUI[i].gameObject;
        }
        for (int i = 0; i < boostItemObject.Count; i++)
        {
            boostItemObject[i].gameObject.SetActive(false);
        }

        if (callback != null)
            callback();
    }

    public void LoadBoost()
    {
        // null when the saved id matches no item, which leads ShowBoostCurrent into its no-boost
        // branch.
        currentBoost = FindBoost();
        for (int i = 0; i < boostItemObject.Count; i++)
        {
            boostItemObject[i].gameObject.SetActive(false);
        }
        StartCoroutine(WaitShowBoost());
    }
}
