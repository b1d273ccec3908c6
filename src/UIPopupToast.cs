/*
 * Singleton front for the shared message popup and the loading popup, both shown and hidden by
 * name through the DoozyUI UIManager in the "MontersRun" category. The UIPopup component is found
 * in the scene on first use and then cached.
 */
using DoozyUI;
using System;
using UnityEngine;
using Facebook.Unity;
using GameUtility;

public class UIPopupToast : Simple_Utility_Template.Singleton_Template<UIPopupToast>
{
    UIPopup popup;
    public UIPopup Popup
    {
        get
        {
            if (popup == null)
            {
                popup = GameObject.FindObjectOfType<UIPopup>();
            }
            return popup;
        }
    }

    GameObject loadingPopup;
    GameObject LoadingPopup
    {
        get
        {
            if (loadingPopup == null)
            {
                loadingPopup = UIManager.GetUiElements("LoadingPopup", "MontersRun")[0].gameObject;
            }
            return loadingPopup;
        }
    }

    public void ShowPopup(string content)
    {
        // The dialog is shown before it is filled; Popup is looked up on first use.
        UIManager.ShowUiElement("PopUp", "MontersRun");
        Popup.SetContent(content);
    }

    public void ShowConfirmPopup(string content, Action yesCallBack, Action noCallBack = null)
    {
        UIManager.ShowUiElement("PopUp", "MontersRun");
        Popup.SetConfirmContent(content, yesCallBack, noCallBack);
    }

    /// <summary>
    /// With the default -1, or any timeout of 0 or less, the popup stays until HideLoadingPopup;
    /// otherwise it hides itself after that many seconds.
    /// </summary>
    public void ShowLoadingPopup(float timeout = -1)
    {
        UIManager.ShowUiElement("LoadingPopup", "MontersRun");
        if (timeout > 0)
        {
            LeanTween.delayedCall(timeout, delegate ()
            {
                UIManager.HideUiElement("LoadingPopup", "MontersRun");
            });
        }
    }

    public void HideLoadingPopup()
    {
        UIManager.HideUiElement("LoadingPopup", "MontersRun");
    }
}
