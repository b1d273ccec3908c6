/*
 * Owns all dialogs. Init builds them once from DialogConfig, keyed by the element name each prefab
 * declares, and later calls look them up by index. ShowDialog and HideDialog keep an open-dialog
 * list and the back-button stack in step, and HideAllDialog closes everything on that list. Init
 * must finish before any Show, Hide or Find call, because lookups throw for keys not yet added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using DG.Tweening;

public class DialogManager : Singleton<DialogManager> {
    [HideInInspector]
    public Button[] uIButtons;

    private Dictionary<DialogIndex, UIElement> dialogsByIndex = new Dictionary<DialogIndex, UIElement>();

    List<UIElement> dialogs = new List<UIElement>();

    public void Init(System.Action callback) {       
        foreach (DialogIndex index in DialogConfig.dialogIndices) {            
            // Each prefab is loaded from Resources/Dialogs by its enum name and parented without
            // keeping world position, so it takes on the manager's canvas space.
            GameObject dialogInstance = Instantiate(Resources.Load("Dialogs/" + index.ToString(), typeof(GameObject))) as GameObject;
            dialogInstance.transform.SetParent(transform, false);
            dialogInstance.name = index.ToString();

            RectTransform rectTransform = dialogInstance.GetComponent<RectTransform>();
            // Zero offsets put the dialog's edges exactly on its anchors.
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;

            UIElement uIElement = dialogInstance.GetComponent<UIElement>();
            // The key comes from the prefab's elementName, not from index. An unknown name makes
            // Enum.Parse throw, and two prefabs with the same name make Add throw.
            dialogsByIndex.Add((DialogIndex)System.Enum.Parse(typeof(DialogIndex), uIElement.elementName), uIElement);

            // Dialogs start hidden instantly, with no out animation.
            uIElement.Hide(true);
        }

        uIButtons = FindObjectsOfType<Button>();

        if (callback != null)
            callback();
    }

    public void ShowDialog(DialogIndex dialogIndex, System.Action callback = null, bool isShowInstance = false) {
        UIElement element = dialogsByIndex[dialogIndex];
        if (!element.gameObject.activeSelf)
            element.gameObject.SetActive(true);

        element.Show(isShowInstance);
        // Showing an already open dialog adds it again, and each HideDialog removes only one
        // entry.
        dialogs.Add(element);
        BackBtnManager.Instance.AddLstBack(element);

        if (callback != null)
            callback();
    }

    public void HideDialog(UIElement dialog, bool showInstantly = true, System.Action callback = null) {
        dialog.Hide(showInstantly);
        dialogs.Remove(dialog);
        BackBtnManager.Instance.RemoveLstBack(dialog);
        if (callback != null)
            callback();
    }

    public void HideAllDialog(System.Action callback = null) {
        // Throws when no dialog is open. The callback fires when the top dialog starts hiding, not
        // when it finishes, and once: the listener removes itself.
        UIElement top = dialogs[dialogs.Count - 1];
        UnityEngine.Events.UnityAction onHide = null;
        onHide = () => { top.OnOutAnimationsStart.RemoveListener(onHide); HandleHideAllDialog(callback); };
        top.OnOutAnimationsStart.AddListener(onHide);

        for (int i = 0; i < dialogs.Count; i++) {
            if (dialogs[i].isVisible)
                BackBtnManager.Instance.RemoveLstBack(dialogs[i]);
            dialogs[i].Hide(false);
        }

        dialogs.Clear();
    }

    void HandleHideAllDialog(System.Action callback) {
        if (callback != null)
            callback();
    }

    public UIElement FindDialog(DialogIndex dialogIndex) {
        return dialogsByIndex[dialogIndex];
    }
}
