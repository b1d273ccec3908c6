/*
 * Keeps a back stack of UI elements and turns each Escape press into closing the newest one.
 * Update passes the last stack index to HideCurUI. If the top entry is the main menu, HideCurUI
 * asks to confirm quitting. Otherwise it tries the shop info panel, the in-game pause dialog, the
 * chest dialog and the reward dialog, in that order, and stops at the first that reports it
 * handled the press. Only when none applies does it hide the top view or dialog. Other code pushes
 * entries with AddLstBack and pops them with RemoveLstBack, and canBackBtn gates all of this.
 */
using DoozyUI;
using UnityEngine;
using Simple_Utility_Template;

public class BackBtnManager : Singleton<BackBtnManager>
{
    /// <summary>
    /// Ordered oldest to newest, so the last entry counts as the current UI; entries are kept
    /// unique by elementName.
    /// </summary>
    public System.Collections.Generic.List<UIElement> lstBack = new System.Collections.Generic.List<UIElement>();

    /// <summary>
    /// When false, Escape still plays the close sound but HideCurUI changes nothing; HandleUIChest
    /// sets it back to true.
    /// </summary>
    public bool canBackBtn = true;
    /// <summary>
    /// While true, Escape during gameplay no longer opens the IGM pause dialog, though it can still
    /// close an open one.
    /// </summary>
    public bool isEndGame;

    [HideInInspector]
    public UIElement shopPanelInfo;

    private void Awake()
    {
        canBackBtn = true;
        // Clears any serialized entries so the stack starts empty.
        if (lstBack == null) lstBack = new System.Collections.Generic.List<UIElement>();
        else lstBack.Clear();
    }

    // Update is called once per frame
    private void Update()
    {
        // On an empty stack lstBack.Count - 1 is -1, and HideCurUI then does nothing.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HideCurUI(lstBack.Count - 1);
            // The sound plays on every Escape press, whether or not anything was closed.
            SFXManager.instance.PlaySound(TypeSound.Close_Button);
        }
    }

    public void AddLstBack(UIElement ui)
    {
        // Duplicates are detected by elementName, not by reference, so a second element with an
        // already stored name is ignored and the first one keeps its place.
        var canAdd = true;
        for (var i = 0; i < lstBack.Count; i++)
            if (lstBack[i].elementName == ui.elementName)
            {
                canAdd = false;
                break;
            }
        if (canAdd)
            lstBack.Add(ui);
    }

    public void RemoveLstBack(UIElement ui)
    {
        // Removes the first matching entry; does nothing if ui is not in the list.
        lstBack.Remove(ui);
    }

    private void HideCurUI(int indexInLst)
    {
        // The main-menu test reads the last entry, while HideView and HideDialog use indexInLst;
        // Update always passes the last index, so both refer to the same entry.
        if (canBackBtn && lstBack.Count > 0)
            if (lstBack[lstBack.Count - 1].elementName == ViewIndex.MainMenu.ToString()) ShowPopUpQuit();
            else
            {
                bool statusUpgrade;
                // Each handler reports through its out flag whether it consumed the press, and a
                // true flag stops the chain, so this nesting sets the priority.
                HandlePanelInfo(out statusUpgrade);
                if (!statusUpgrade)
                {
                    bool statusUiInGame;
                    HandleInGame(out statusUiInGame);

                    if (!statusUiInGame)
                    {
                        bool statusUIChest;
                        HandleUIChest(out statusUIChest);
                        if (!statusUIChest)
                        {
                            bool statusUIReward;
                            HandleUIReward(out statusUIReward);
                            if (!statusUIReward)
                            {
                                // Both are tried; each acts only when the entry's GameObject name
                                // equals one of its own index names.
                                HideView(indexInLst);
                                HideDialog(indexInLst);
                            }
                        }
                    }
                }
            }
    }

    private void HideView(int indexInLst)
    {
        var uiViewIndexes = ViewConfig.viewIndices;
        for (var i = 0; i < uiViewIndexes.Length; i++)
            if (uiViewIndexes[i].ToString() == lstBack[indexInLst].name && indexInLst - 1 >= 0)
            {
                var closedView = ViewManager.Instance.FindView(uiViewIndexes[i]);
                try
                {
                    // Enum.Parse throws when the entry below is not a ViewIndex name, for example
                    // a dialog. The catch then only hides the closing view. On success it switches
                    // back to that view and pops the closed view once the switch callback runs.
                    ViewIndex newView = (ViewIndex)System.Enum.Parse(typeof(ViewIndex), lstBack[indexInLst - 1].elementName);
                    ViewManager.Instance.SwitchView(newView, false, () => { RemoveLstBack(closedView); });
                }
                catch
                {
                    ViewManager.Instance.HideViewPushBackKey(uiViewIndexes[i], null);
                }
                break;
            }
    }

    private void HideDialog(int indexInLst)
    {
        var uiDialogIndexes = DialogConfig.dialogIndices;
        for (var i = 0; i < uiDialogIndexes.Length; i++)
            if (uiDialogIndexes[i].ToString() == lstBack[indexInLst].name)
            {
                DialogManager.Instance.HideDialog(DialogManager.Instance.FindDialog(uiDialogIndexes[i]));

                // Closing the Fortune dialog also restarts the background music.
                if (uiDialogIndexes[i] == DialogIndex.Fortune)
                    MusicManager.instance.RunSoundBG();
                break;
            }
    }

    private void HandleInGame(out bool statusUiInGame)
    {
        // Reports handled whenever the InGame view is visible, even when isEndGame blocks the
        // dialog, so Escape then does nothing else. Otherwise it toggles: a hidden IGM is shown
        // and play is paused; a visible IGM is hidden and play resumes.
        statusUiInGame = ViewManager.Instance.FindView(ViewIndex.InGame).isVisible;
        if (statusUiInGame)
        {
            var ui = DialogManager.Instance.FindDialog(DialogIndex.IGM);
            if (!ui.isVisible)
            {
                if (!isEndGame)
                {
                    DialogManager.Instance.ShowDialog(DialogIndex.IGM);
                    Gameplay.Instance.OnPauseGame(true);
                }
            }
            else
            {
                DialogManager.Instance.HideDialog(ui);
                Gameplay.Instance.ResumeFromIGM();
            }
        }
    }

    private void HandleUIChest(out bool statusUIChest)
    {
        // Handled whenever the Chest dialog is visible; the boost is claimed only if the chest is
        // open, otherwise the press is swallowed.
        statusUIChest = DialogManager.Instance.FindDialog(DialogIndex.Chest).isVisible;
        if (statusUIChest)
        {
            if (UIChest.Instance.isOpen)
            {
                UIChest.Instance.ClaimBoost(false);
                canBackBtn = true;
            }
        }
    }

    private void HandleUIReward(out bool statusUIReward)
    {
        // A visible Reward dialog is claimed with Claim(1) and consumes the press.
        statusUIReward = DialogManager.Instance.FindDialog(DialogIndex.Reward).isVisible;
        if (statusUIReward)
            UITokenReward.Instance.Claim(1);
    }

    private void HandlePanelInfo(out bool statusUpgrade)
    {
        // No panel assigned means the press is not handled here.
        if (shopPanelInfo == null)
        {
            statusUpgrade = false;
            return;
        }

        statusUpgrade = shopPanelInfo.isVisible;
        if (statusUpgrade)
            shopPanelInfo.Hide(false);
    }

    private void ShowPopUpQuit()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.PopUp);
        // Confirming quits the application; the cancel action is null.
        UIPopupToast.Instance.ShowConfirmPopup("DO YOU WANT TO EXIT THE GAME?", () => Application.Quit(), null);
    }

    public UIElement GetLastView(UIElement ui)
    {
        // Walks from the newest entry down and returns the first view whose elementName differs
        // from ui and parses as a ViewIndex. Entries that fail to parse are skipped by the empty
        // catch. Example: stack [A, B, C] with ui named C, B a dialog and A a view returns A's
        // view.
        for (var i = lstBack.Count - 1; i >= 0; i--)
        {
            if (lstBack[i].elementName != ui.elementName)
            {
                try
                {
                    ViewIndex lastView = (ViewIndex)System.Enum.Parse(typeof(ViewIndex), lstBack[i].elementName);
                    return ViewManager.Instance.FindView(lastView);
                }
                catch { }
                
            }
        }
        // No other parsable entry exists.
        return null;
    }
}
