/*
 * Keeps one tab of a set switched on. Start turns every tab off, hooks each tab's onTabSelect to
 * SwitchTab and turns on firstActiveTabIndex. Selecting a tab turns the rest off, records its
 * position in curActiveTabIndex, and mirrors that index onto a second controller,
 * tabControllerExtant, through Synchro.
 */
using UnityEngine;

public class TabController : MonoBehaviour
{
    public TabGroup[] btnTabs;
    [SerializeField] private TabController tabControllerExtant;
    public int firstActiveTabIndex = 0;
    public int curActiveTabIndex;
    private TabGroup prevSelectedTab;
    // Start is called before the first frame update
    void Start()
    {
        foreach (TabGroup tab in btnTabs)
        {
            tab.TurnOff();
            tab.onTabSelect = SwitchTab;
        }

        // An out-of-range first index leaves every tab off.
        if (btnTabs.Length > 0 && firstActiveTabIndex < btnTabs.Length)
        {
            btnTabs[firstActiveTabIndex].TurnOn();
            prevSelectedTab = btnTabs[firstActiveTabIndex];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SwitchTab(TabGroup selectedTab)
    {
        if (prevSelectedTab)
        {
            prevSelectedTab.TurnOff();
        }
        selectedTab.TurnOn();
        prevSelectedTab = selectedTab;

        for (int i = 0; i < btnTabs.Length; i++)
        {
            // If the selected tab isn't in btnTabs, curActiveTabIndex keeps its last value.
            if (btnTabs[i] == selectedTab)
            {
                curActiveTabIndex = i;
                break;
            }

        }

        for (int i = 0; i < btnTabs.Length; i++)
        {
            if (i != curActiveTabIndex) {
                btnTabs[i].TurnOff();
            }
        }

        Synchro();

    }

    public void Synchro()
    {
        // Only the other controller's tab objects are toggled; its own prevSelectedTab and
        // curActiveTabIndex stay as they were, and it must have a tab at curActiveTabIndex.
        for (int i = 0; i < tabControllerExtant.btnTabs.Length; i++)
        {
            if(i!=curActiveTabIndex) {
                tabControllerExtant.btnTabs[i].TurnOff();
            }
        }
        tabControllerExtant.btnTabs[curActiveTabIndex].TurnOn();
    }
}
