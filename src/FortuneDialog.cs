/*
 * Wires the fortune wheel dialog. On wake it takes the LuckySpin and FortuneContent from its
 * parent, hooks the spin, help and back buttons to LuckySpin, shows the spin cost and fills the
 * wheel labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;

public class FortuneDialog : MonoBehaviour {
    LuckySpin luckySpin;
    FortuneContent fortuneContent;

    GameObject circle;
    Button spinBtn;

    [SerializeField]
    Sprite btnActive;
    [SerializeField]
    Sprite btnInactive;

    [SerializeField]
    GameObject circleSynchro;

    Button backBtn;
    Button helpBtn;

    TMPro.TextMeshProUGUI costText;

    public List<TMPro.TextMeshProUGUI> itemsFortune; 

    void Awake() {
        luckySpin = transform.parent.GetComponent<LuckySpin>();
        fortuneContent = transform.parent.GetComponent<FortuneContent>();


        Transform midbar = transform.Find("Midbar");

        circle = midbar.Find("circle_group").Find("circleFortune").gameObject;

        spinBtn = midbar.Find("btn_spin").GetComponent<Button>();
        // Clearing the listeners added from script before adding a new one keeps each button bound
        // to a single handler.
        spinBtn.onClick.RemoveAllListeners();
        spinBtn.onClick.AddListener(() => {
            // The spin hands LuckySpin the button, both button sprites, the wheel object and
            // circleSynchro.
            luckySpin.Spin(spinBtn.GetComponent<UIButton>(), btnActive, btnInactive, circle, circleSynchro);
        });

        costText = spinBtn.transform.Find("group").Find("lblPrice").GetComponent<TMPro.TextMeshProUGUI>();
        // The cost is read once at wake, and this code does not update it later.
        costText.text = fortuneContent.cost.ToString();

        helpBtn = midbar.Find("btn_help").GetComponent<Button>();
        helpBtn.onClick.RemoveAllListeners();
        helpBtn.onClick.AddListener(() => {
            luckySpin.ShowHelp();
        });

        backBtn = transform.Find("TopBar").Find("LeftBar").GetComponentInChildren<Button>();
        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(() => {
            luckySpin.PlaySoundBG();
        });

        fortuneContent.InitItemFortune(itemsFortune);
    }
}
