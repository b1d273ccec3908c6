/*
 * Builds every screen listed in ViewConfig.viewIndices from Resources/Views, stretches each under
 * this object and keys it by the ViewIndex parsed from its UIElement elementName. It then collects
 * the scene's buttons and shows Loading. SwitchView hides the current view and shows the new one
 * when the out-animation ends, unless told to switch instantly. ShowNewView disables the back
 * button until the in-animation finishes, then registers the view with BackBtnManager.
 * HideViewPushBackKey makes the last view BackBtnManager returns current when the shown view is
 * closed.
 */
using DoozyUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewManager : Singleton<ViewManager>
{
    /// <summary>
    /// FindView, SwitchView and HideViewPushBackKey index this directly, so a ViewIndex that Init
    /// did not load throws KeyNotFoundException.
    /// </summary>
    private Dictionary<ViewIndex, UIElement> viewsByIndex = new Dictionary<ViewIndex, UIElement>();
    public UIElement currentView;

    [HideInInspector]
    public Button[] uIButtons;

    /// <summary>
    /// Each prefab must sit at Resources/Views/&lt;ViewIndex&gt; and its UIElement elementName must
    /// parse as a ViewIndex. A duplicate name throws in viewsByIndex.Add.
    /// </summary>
    public void Init(Action callback)
    {
        foreach (ViewIndex viewIndex in ViewConfig.viewIndices)
        {
            GameObject viewInstance = Instantiate(Resources.Load("Views/" + viewIndex, typeof(GameObject))) as GameObject;
            viewInstance.transform.SetParent(transform, false);
            viewInstance.name = viewIndex.ToString();
            RectTransform rectTransform = viewInstance.GetComponent<RectTransform>();
            // Zero offsets put the view's edges exactly on its anchors, so a stretched prefab
            // fills this parent.
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
            UIElement element = viewInstance.GetComponent<UIElement>();
            viewsByIndex.Add((ViewIndex)Enum.Parse(typeof(ViewIndex), element.elementName), element);
            element.Hide(false);
        }

        // Collected only after every view is instantiated, so their buttons are included; by
        // default FindObjectsOfType skips inactive objects.
        uIButtons = FindObjectsOfType<Button>();
        // Cleared so that SwitchView takes the direct ShowNewView path for the first view.
        currentView = null;
        SwitchView(ViewIndex.Loading);
        callback?.Invoke();
    }

    public void SwitchView(ViewIndex viewIndex, bool showInstantly = false, Action callback = null)
    {
        if (currentView != null)
        {
            // Switching to the view already current does nothing, and the callback is not invoked.
            if (currentView != viewsByIndex[viewIndex])
            {
                if (showInstantly)
                {
                    currentView.Hide(true);
                    ShowNewView(viewIndex, showInstantly, callback);
                }
                else
                {
                    currentView.Hide(false);
                    // Removing old listeners first means only the latest switch request runs when
                    // the out-animation finishes.
                    currentView.OnOutAnimationsFinish.RemoveAllListeners();
                    currentView.OnOutAnimationsFinish.AddListener(() =>
                    {
                        ShowNewView(viewIndex, showInstantly, callback);
                    });
                }
            }
        }
        else
        {
            ShowNewView(viewIndex, showInstantly, callback);
        }
    }

    private void ShowNewView(ViewIndex viewIndex, bool showInstantly, Action callback)
    {
        // Back input stays blocked during the in-animation and is re-enabled in the finish
        // listener below.
        BackBtnManager.Instance.canBackBtn = false;
        currentView = viewsByIndex[viewIndex];
        currentView.gameObject.SetActive(true);
        currentView.Show(showInstantly);
        if (viewIndex == ViewIndex.MainMenu)
        {
            FindView(ViewIndex.MainMenu).GetComponent<MainMenuView>().uiBuff.InitBUff();
        }
        currentView.OnInAnimationsFinish.RemoveAllListeners();
        currentView.OnInAnimationsFinish.AddListener(() =>
        {
            BackBtnManager.Instance.AddLstBack(viewsByIndex[viewIndex]);
            BackBtnManager.Instance.canBackBtn = true;
            callback?.Invoke();
        });
    }

    public void HideViewPushBackKey(ViewIndex viewIndex, Action callback = null)
    {
        var view = viewsByIndex[viewIndex];
        if (currentView == view)
        {
            // Closing the current view makes BackBtnManager's previous view current and shows it;
            // its in-animation listeners are cleared so an earlier switch callback does not fire
            // again.
            currentView = BackBtnManager.Instance.GetLastView(view);
            if (!currentView.gameObject.activeSelf)
            {
                currentView.gameObject.SetActive(true);
            }
            currentView.Show(false);
            currentView.OnInAnimationsFinish.RemoveAllListeners();
        }
        view.Hide(false);
        view.OnOutAnimationsFinish.RemoveAllListeners();
        view.OnOutAnimationsFinish.AddListener(() =>
        {
            BackBtnManager.Instance.RemoveLstBack(view);
            BackBtnManager.Instance.canBackBtn = true;
            callback?.Invoke();
        });
    }

    public UIElement FindView(ViewIndex viewIndex)
    {
        return viewsByIndex[viewIndex];
    }
}
