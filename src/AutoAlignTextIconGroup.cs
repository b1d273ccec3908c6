/*
 * Places a TextMeshPro label and an icon side by side inside a child named "AlignGroup". The group
 * is sized to fit both plus a padding gap, and the icon goes left or right of the text. DoAlign
 * does the measuring and placement. SetText and OnEnable delay it by one frame through
 * UtilityHandler.WaitForFrames, so the text bounds it reads are current, then force a mesh
 * rebuild. Because the component runs in edit mode, Start and OnEnable also realign in the editor.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AutoAlignTextIconGroup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Image icon;
    [SerializeField] private AlignTextIconDirection alignText;
    /// <summary>
    /// Gap between icon and text. It is added to the group width and to the offset of whichever
    /// element sits second.
    /// </summary>
    [SerializeField] private int padding;

    private string currentText = string.Empty;
    private bool isPendingAlign;

    private void Start()
    {
        isPendingAlign = false;
        DoAlign();
    }

    private void OnEnable()
    {
        // Realigns one frame after each enable, which also picks up text that SetText stored while
        // the object was inactive.
        StartCoroutine(UtilityHandler.WaitForFrames(1, () =>
        {
            DoAlign();
            text.ForceMeshUpdate(true);
            isPendingAlign = false;
        }));
    }

    public void DoAlign()
    {
        if (text == null || icon == null)
            return;

        currentText = text.text;
        var rootRectTransform = transform.GetComponent<RectTransform>();
        var iconRectTransform = icon.GetComponent<RectTransform>();
        var textRectTransform = text.GetComponent<RectTransform>();
        // Sizes the text rect to its rendered bounds (extents are half-sizes, hence the doubling)
        // and turns off wrapping so the line stays unbroken.
        textRectTransform.sizeDelta = text.bounds.extents * 2;
        text.enableWordWrapping = false;

        GameObject alignGroup = null;
        RectTransform groupRectTransform = null;
        // Reuses the group when the text already sits under it, so repeated calls don't create or
        // nest more groups; otherwise a new group is made under this object.
        if (text.transform.parent != null && text.transform.parent.name == "AlignGroup")
        {
            alignGroup = text.transform.parent.gameObject;
            groupRectTransform = alignGroup.GetComponent<RectTransform>();
        }
        else
        {
            alignGroup = new GameObject("AlignGroup");
            groupRectTransform = alignGroup.AddComponent<RectTransform>();
            alignGroup.transform.SetParent(transform, false);
        }

        text.transform.SetParent(alignGroup.transform, false);
        icon.transform.SetParent(alignGroup.transform, false);

        var iconScale = new Vector2(iconRectTransform.localScale.x, iconRectTransform.localScale.y);
        var iconSize = new Vector2(iconRectTransform.sizeDelta.x * iconScale.x,
            iconRectTransform.sizeDelta.y * iconScale.y);
        // Worked case: text bounds of 100x20 and a 40x40 icon at scale 0.5 give an icon of 20x20.
        // With padding 10 the group is 130 wide and max(20, 20) = 20 high.
        var groupSize = textRectTransform.sizeDelta + iconSize;
        groupSize.x += padding;
        groupSize.y = Mathf.Max(textRectTransform.sizeDelta.y, iconRectTransform.sizeDelta.y * iconRectTransform.localScale.y);
        groupRectTransform.sizeDelta = groupSize;

        switch (alignText)
        {
            case AlignTextIconDirection.Left:
                text.alignment = TextAlignmentOptions.Left;
                // Left: with the case above, the icon centre is -65 + 10 = -55 (spanning -65..-45)
                // and the text centre is 10 - 65 + 50 + 20 = 15 (spanning -35..65), which leaves
                // the 10-unit gap between them.
                iconRectTransform.anchoredPosition = new Vector2(-groupSize.x * 0.5f + iconRectTransform.sizeDelta.x *
                                                                 iconRectTransform.localScale.x * 0.5f, 0);
                textRectTransform.anchoredPosition = new Vector2(padding - groupSize.x * 0.5f +
                                                                 textRectTransform.sizeDelta.x *
                                                                 textRectTransform.localScale.x * 0.5f +
                                                                 iconRectTransform.sizeDelta.x *
                                                                 iconRectTransform.localScale.x, 0);
                break;
            case AlignTextIconDirection.Right:
                text.alignment = TextAlignmentOptions.Right;
                // Right mirrors this: the text centre is -65 + 50 = -15 (spanning -65..35) and the
                // icon centre is 10 - 65 + 10 + 100 = 55 (spanning 45..65).
                textRectTransform.anchoredPosition = new Vector2(-groupSize.x * 0.5f + textRectTransform.sizeDelta.x *
                                                                 textRectTransform.localScale.x * 0.5f, 0);
                iconRectTransform.anchoredPosition = new Vector2(padding - groupSize.x * 0.5f + iconRectTransform.sizeDelta.x *
                                                                 iconRectTransform.localScale.x * 0.5f +
                                                                 textRectTransform.sizeDelta.x *
                                                                 textRectTransform.localScale.x, 0);
                break;
        }
    }

    public void SetText(string content)
    {
        if (text == null || icon == null)
            return;
        text.SetText(content);
        // Coroutines can't start on an inactive object, so alignment is left to OnEnable instead.
        if (!gameObject.activeInHierarchy)
        {
            isPendingAlign = true;
            return;
        }

        StartCoroutine(UtilityHandler.WaitForFrames(1, () =>
        {
            DoAlign();
            text.ForceMeshUpdate(true);
        }));
    }

    public void AutoFindUI()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        // GetComponentsInChildren returns this object's own Image first when it has one, so the
        // icon is then the second entry.
        if (GetComponent<Image>() != null)
            icon = GetComponentsInChildren<Image>()[1];
        else
            icon = GetComponentsInChildren<Image>()[0];
    }

    public enum AlignTextIconDirection
    {
        Left,
        Right
    }
}
