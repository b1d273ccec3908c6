/*
 * A single tab. Its Button click calls onTabSelect, which the controller assigns. TurnOn and
 * TurnOff show or hide its content objects, its title and a pair of enabled and disabled visuals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabGroup : MonoBehaviour
{
    public Action<TabGroup> onTabSelect;
    private Button tabButton;
    public GameObject[] tabGroup;
    public GameObject objEnable;
    public GameObject objDisable;
    public IndexViewShop indexViewShop;
    public GameObject title;
    // Start is called before the first frame update
    private void Awake()
    {
        // Hooked in Awake, which runs before the controller's Start assigns onTabSelect; a click
        // before then does nothing because of the null check.
        tabButton = GetComponent<Button>();
        tabButton.onClick.AddListener(OnSelectTab);
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnSelectTab()
    {
        onTabSelect?.Invoke(this);
    }

    public void TurnOn()
    {
        // The visual pair swaps only when both objects are assigned.
        if (objEnable != null && objDisable != null) {
            objEnable.SetActive(true);
            objDisable.SetActive(false);
        }
        if (title != null)
            title.SetActive(true);
        foreach(GameObject tabObject in tabGroup)
        {
            tabObject.SetActive(true);
        }

    }

    public void TurnOff()
    {
        if (objEnable != null && objDisable != null)
        {
            objEnable.SetActive(false);
            objDisable.SetActive(true);
        }
        if(title != null)
            title.SetActive(false);
        foreach (GameObject tabObject in tabGroup)
        {
            tabObject.SetActive(false);
        }
    }
}
