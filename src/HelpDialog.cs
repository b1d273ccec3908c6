/*
 * Closes the help dialog, which is the UIElement on this object's parent, through the dialog
 * manager so its open list and back stack stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;

public class HelpDialog : MonoBehaviour {
    UIElement uiHelp;
    Button btnClose;

    void Awake() {
        uiHelp = transform.parent.GetComponent<UIElement>();

        btnClose = transform.Find("btn_cancel").GetComponent<Button>();
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(() => {
            DialogManager.Instance.HideDialog(uiHelp);
        });
    }
}
