/*
 * Fills a row of buff slots, one child transform per owned buff, and tracks which buffs the player
 * selects. InitItem sets each slot's name, stock label and icon, hides its selection marker,
 * rebinds its buttons and clears the selection. SelectBuffSlot toggles a slot's marker, adds or
 * removes the buff id and moves the shown stock by one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBuffLayout : MonoBehaviour
{
    private bool hasAddListener = false;
    private List<int> selectedBuff = new List<int>();

    public List<int> SelectedBuff
    {
        get { return selectedBuff; }
        set { selectedBuff = value; }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void InitItem(List<int> buffIds, List<Sprite> buffSprites)
    {
        // Slots are matched by child order, so the layout needs at least buffIds.Count children,
        // each with IconBuff, lblNum, select and lblName children.
        for (int i = 0; i < buffIds.Count; i++)
        {
            int buffId = buffIds[i];
            Transform slot = transform.GetChild(i);
            Transform icon = slot.Find("IconBuff");
            Transform lblNum = slot.Find("lblNum");
            Transform select = slot.Find("select");
            TextMeshProUGUI lblName = slot.Find("lblName").GetComponent<TextMeshProUGUI>();
            // Ids outside 0 to 4 leave the name label unchanged.
            if(buffId == 0)
            {
                lblName.text = "Human Pack";
            }
            else if(buffId == 1)
            {
                lblName.text = "X2 Monsters";
            }
            else if(buffId == 2)
            {
                lblName.text = "Bonus + 10s";
            }
            else if(buffId == 3)
            {
                lblName.text = "Coins Bomb";
            }
            else if(buffId == 4)
            {
                lblName.text = "Coins Car";
            }

            Button btnSelect = select.GetComponent<Button>();
            select.gameObject.SetActive(false);

            Button btnItem = icon.GetComponentInChildren<Button>();
            int buffCount = LocalPlayerProfile.Instance.gameData.consumeObjects[buffId];
            lblNum.GetComponent<TextMeshProUGUI>().text = "x" + buffCount.ToString();
            icon.GetComponent<Image>().sprite = buffSprites[i];
            // Each fill binds the slot to the buff it shows now.
            btnItem.onClick.RemoveAllListeners();
            btnSelect.onClick.RemoveAllListeners();
            btnItem.onClick.AddListener(() => { SelectBuffSlot(slot, buffId); });
            btnSelect.onClick.AddListener(() => { SelectBuffSlot(slot, buffId); });
        }
        hasAddListener = true;
        // The selection starts empty on each fill, matching the hidden markers.
        SelectedBuff.Clear();
    }

    private void SelectBuffSlot(Transform slot, int buffId)
    {
        Transform lblNum = slot.Find("lblNum");
        Transform select = slot.Find("select");
        // Stock is read back from the label by dropping its first character: "x3" becomes 3.
        string stockText = lblNum.GetComponent<TextMeshProUGUI>().text;
        stockText = stockText.Substring(1, stockText.Length - 1);
        int stock = int.Parse(stockText);
        // The marker's state tells whether the buff is picked, so each slot toggles between one
        // pick and none. Picking x3 shows x2, and unpicking shows x3 again.
        if (select.gameObject.activeSelf)
        {
            SelectedBuff.Remove(buffId);
            stock = stock + 1;
            lblNum.GetComponent<TextMeshProUGUI>().text = "x" + stock.ToString();
            select.gameObject.SetActive(false);
        }
        else
        {
            SelectedBuff.Add(buffId);
            stock = stock - 1;
            lblNum.GetComponent<TextMeshProUGUI>().text = "x" + stock.ToString();
            select.gameObject.SetActive(true);
        }
    }
}
