/*
 * Drives one dialog that shows either a message with a single confirm button or a yes/no question.
 * Awake wires each button to play its sound and hide the dialog; Start adds the yes and no
 * handlers afterwards, so the dialog hides before a stored callback runs. Each callback fires at
 * most once, since either answer clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using System;
using TMPro;

public class UIPopup : MonoBehaviour {

    TextMeshProUGUI txtContent;
    Button btnOK;
    Button btnClose;
    Button btnYes;
    Button btnNo;
    Button btnCancel;
    UIElement uiPopUp;

    private Action m_yesCB = null;
    private Action m_noCB = null;
    void Awake()
    {
        uiPopUp = GetComponent<UIElement>();
        var contentField = transform.Find("panel").Find("ContentField");
        txtContent = contentField.Find("lblContent").GetComponent<TextMeshProUGUI>();
        // btnOK and btnClose are both found under "btn_confirm", so they refer to the same Button
        // and the close listener also covers the confirm button.
        btnOK = contentField.Find("btn_confirm").GetComponent<Button>();
        btnClose = contentField.Find("btn_confirm").GetComponent<Button>();
        btnYes = contentField.Find("btn_yes").GetComponent<Button>();
        btnNo = contentField.Find("btn_no").GetComponent<Button>();
        btnCancel = contentField.Find("btn_cancel").GetComponent<Button>();

        btnClose.onClick.AddListener(() =>
        {
            DoozyUI.UIManager.PlaySound(TypeSoundUI.buttonClick.ToString());
            HandleHide();
        });
        btnYes.onClick.AddListener(() =>
        {
            DoozyUI.UIManager.PlaySound(TypeSoundUI.buttonClick.ToString());
            HandleHide();
        });
        btnNo.onClick.AddListener(() =>
        {
            DoozyUI.UIManager.PlaySound(TypeSoundUI.sfxClose.ToString());
            HandleHide();
        });
        // Cancel hides without a sound and invokes neither callback.
        btnCancel.onClick.AddListener(HandleHide);
    }

    void Start()
    {
        btnYes.onClick.AddListener(YesButtonClick);
        btnNo.onClick.AddListener(NoButtonClick);
    }

    void HandleHide()
    {
        Singleton<DialogManager>.Instance.HideDialog(uiPopUp);
    }

    public void SetContent(string content)
    {
        txtContent.text = content;
        btnOK.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(true);
        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callbacks are kept until the next yes or no click; a null yesCB makes the yes button only
    /// close the dialog.
    /// </summary>
    public void SetConfirmContent(string content, Action yesCB, Action noCB )
    {
        txtContent.text = content;
        btnOK.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(false);
        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
        m_yesCB = yesCB;
        m_noCB = noCB;
    }

    private void YesButtonClick()
    {
        if (m_yesCB != null)
        {
            m_yesCB();
            m_yesCB = null;
            m_noCB = null;
        }
    }

    private void NoButtonClick()
    {
        if (m_noCB != null)
        {
            m_noCB();
            m_yesCB = null;
            m_noCB = null;
        }
    }
}
