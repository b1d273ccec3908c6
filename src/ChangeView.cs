/*
 * Switches between a portrait and a landscape canvas group when the shared orient value changes,
 * then asks each listed ShopView to refresh its monster view. OnUpdate compares the inherited
 * orientStart with orient, shows one group and hides the other through the two helper methods, and
 * stores orient in orientStart so the switch runs once per change. The alwaysHide flag decides
 * whether a hidden group is also deactivated or only made transparent and unclickable.
 */
using UnityEngine;

public class ChangeView : ResolutionManager
{
    [SerializeField]
    CanvasGroup portrailCanvasGroup;
    [SerializeField]
    CanvasGroup landscapeCanvasGroup;
    [SerializeField]
    bool alwaysHide;

    [SerializeField]
    ShopView[] shopViews;

    public override void OnSetUp()
    {
        // Both groups start active so either can be shown later; with alwaysHide off, the helpers
        // change only alpha and input, not active state.
        portrailCanvasGroup.gameObject.SetActive(true);
        landscapeCanvasGroup.gameObject.SetActive(true);
    }

    public void Open()
    {
        // Open applies the current orientation without the orientStart check, so it forces the
        // matching group on even when nothing changed.
        if (orient == "Landscape")
        {
            HandlePortrail(false);
            HandleLandscape(true);
        }

        if (orient == "Portrail")
        {
            HandlePortrail(true);
            HandleLandscape(false);
        }
    }

    public override void OnHandle()
    {
        OnUpdate();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // This early return also skips the ShopView refresh; orientStart starts null, so the first
        // call after setup falls through.
        if (orientStart == orient)
        { return; }

        if (orient == "Landscape")
        {
            HandlePortrail(false);
            HandleLandscape(true);
        }

        if (orient == "Portrail")
        {
            HandlePortrail(true);
            HandleLandscape(false);
        }

        if (shopViews.Length > 0)
        {
            for (int i = 0; i < shopViews.Length; i++)
            {
                shopViews[i].ChangeMonsterView();
            }
        }

        orientStart = orient;

    }

    private void HandlePortrail(bool isHandle)
    {
        if (isHandle)
        {
            portrailCanvasGroup.alpha = 1;
            if (alwaysHide)
            {
                portrailCanvasGroup.gameObject.SetActive(true);
            }
        }
        else
        {
            portrailCanvasGroup.alpha = 0;
            if (alwaysHide)
            {
                portrailCanvasGroup.gameObject.SetActive(false);
            }
        }
        // Input follows visibility, so the transparent group cannot catch clicks meant for the
        // visible one.
        portrailCanvasGroup.interactable = isHandle;
        portrailCanvasGroup.blocksRaycasts = isHandle;
    }

    private void HandleLandscape(bool isHandle)
    {
        if (isHandle)
        {
            landscapeCanvasGroup.alpha = 1;
            if (alwaysHide)
            {
                landscapeCanvasGroup.gameObject.SetActive(true);
            }
        }
        else
        {
            landscapeCanvasGroup.alpha = 0;
            if (alwaysHide)
            {
                landscapeCanvasGroup.gameObject.SetActive(false);
            }
        }
        landscapeCanvasGroup.interactable = isHandle;
        landscapeCanvasGroup.blocksRaycasts = isHandle;
    }
}
