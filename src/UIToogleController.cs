/*
 * Drives an on/off slider switch for either background music or sound effects, chosen by isBGM.
 * Start reads the button and cursor widths and calls AdjustToggle, which places the cursor from
 * the saved profile flag through SetToggle without animation. A click runs OnSwitchToggle, which
 * flips currentDirect at once and tweens the cursor. The labels, sprite, saved flag and audio
 * manager change only when the tween completes, and further clicks are ignored until then. Update
 * re-places the cursor whenever the button's width changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class UIToogleController : MonoBehaviour
{
    /// <summary>
    /// true binds the switch to BGMStatus and MusicManager; false binds it to SoundStatus and
    /// SFXManager.
    /// </summary>
    [SerializeField] private bool isBGM;
    private Button m_button;
    private GameObject onSoundLbl;
    private GameObject offSoundLbl;

    //control handlers---
    private float prevWidth;

    [SerializeField] private RectTransform controlCursor;
    [SerializeField] private Sprite toggleOnSprite;
    [SerializeField] private Sprite toggleOffSprite;
    [SerializeField] private float controlOffsetX;
    [SerializeField] private float animatedDuration = 1.0f;
    [SerializeField] private int initDirect;
    /// <summary>
    /// 1 means on and 0 means off; it flips at click time, before the tween finishes.
    /// </summary>
    private int currentDirect;
    private float baseWidth;
    private float controlWidth;
    /// <summary>
    /// Set on click and cleared in the tween's completion handler, so new clicks are blocked while
    /// the cursor moves.
    /// </summary>
    private bool isDoingSwitch;

    private void Awake()
    {
        this.m_button = this.GetComponent<Button>();
        onSoundLbl = transform.Find("lblOn").gameObject;
        offSoundLbl = transform.Find("lblOFF").gameObject;
        // This replaces any controlCursor assigned in the inspector with the child named control.
        controlCursor = transform.Find("control").GetComponent<RectTransform>();
    }

    void Start()
    {
        this.prevWidth = this.baseWidth = this.m_button.GetComponent<RectTransform>().sizeDelta.x;
        this.controlWidth = this.controlCursor.GetComponent<RectTransform>().sizeDelta.x;
        AdjustToggle();
        // Removing existing listeners first leaves OnSwitchToggle as the only click handler.
        this.m_button.onClick.RemoveAllListeners();
        this.m_button.onClick.AddListener(OnSwitchToggle);
    }

    void Update()
    {
        // Comparing against the last seen width catches layout resizes. SetToggle then snaps the
        // cursor to the new end position for the current state.
        if (this.prevWidth != this.m_button.GetComponent<RectTransform>().sizeDelta.x)
        {
            this.prevWidth = this.baseWidth = this.m_button.GetComponent<RectTransform>().sizeDelta.x;
            this.controlWidth = this.controlCursor.GetComponent<RectTransform>().sizeDelta.x;
            SetToggle(this.currentDirect == 1);
        }
    }

    private void OnSwitchToggle()
    {
        if (this.isDoingSwitch)
            return;
        isDoingSwitch = true;

        // The cursor rests at plus or minus newX. Example: width 200, cursor 80 and offset 10 give
        // 100 - 40 - 10 = 50, so on is at x 50 and off is at x -50.
        var newX = this.baseWidth * 0.5f - this.controlWidth * 0.5f - this.controlOffsetX;

        if (currentDirect == 0)
        {
            currentDirect = 1;
            // The true argument snaps the tween to whole pixels, and Ease.InOutBack overshoots
            // slightly before settling.
            this.controlCursor.DOAnchorPosX(newX, this.animatedDuration, true).SetEase(Ease.InOutBack).onComplete = () =>
            {
                onSoundLbl.SetActive(true);
                offSoundLbl.SetActive(false);
                this.m_button.GetComponent<Image>().sprite = this.toggleOnSprite;
                isDoingSwitch = false;
                if (isBGM)
                {
                    LocalPlayerProfile.Instance.gameData.BGMStatus = true;
                }
                else
                {
                    LocalPlayerProfile.Instance.gameData.SoundStatus = true;
                }

                // The flag is saved only in the completion handler, so the stored value changes
                // after the animation ends.
                LocalPlayerProfile.Instance.SaveCommonData();
                if (isBGM)
                {
                    MusicManager.instance.OnSound();
                }
                else
                {
                    SFXManager.instance.OnSound();
                    // Turning effects on plays a confirmation sound once they are enabled.
                    SFXManager.instance.PlaySound(TypeSound.Sound_Status_On_BG);
                }
            };
        }
        else
        {
            currentDirect = 0;
            this.controlCursor.DOAnchorPosX(-newX, this.animatedDuration, true).SetEase(Ease.InOutBack).onComplete = () =>
            {
                onSoundLbl.SetActive(false);
                offSoundLbl.SetActive(true);
                this.m_button.GetComponent<Image>().sprite = this.toggleOffSprite;
                isDoingSwitch = false;
                if (isBGM)
                {
                    LocalPlayerProfile.Instance.gameData.BGMStatus = false;
                }
                else
                {
                    LocalPlayerProfile.Instance.gameData.SoundStatus = false;
                }

                LocalPlayerProfile.Instance.SaveCommonData();
                if (isBGM)
                {
                    MusicManager.instance.OffSound();
                }
                else
                {
                    SFXManager.instance.OffSound();
                }
            };
        }
    }

    /// <summary>
    /// Places the cursor instantly and applies the audio state but does not save the profile. It
    /// does nothing when controlCursor is null.
    /// </summary>
    public void SetToggle(bool isON)
    {
        if (this.controlCursor != null)
        {
            var newX = this.baseWidth * 0.5f - this.controlWidth * 0.5f - this.controlOffsetX;
            if (isON)
            {
                this.controlCursor.anchoredPosition = new Vector2(newX, this.controlCursor.anchoredPosition.y);
                onSoundLbl.SetActive(true);
                offSoundLbl.SetActive(false);
                this.m_button.GetComponent<Image>().sprite = this.toggleOnSprite;
                this.currentDirect = 1;

                if (isBGM)
                {
                    MusicManager.instance.OnSound();
                }
                else
                {
                    SFXManager.instance.OnSound();
                }
            }
            else
            {
                this.controlCursor.anchoredPosition = new Vector2(-newX, this.controlCursor.anchoredPosition.y);
                onSoundLbl.SetActive(false);
                offSoundLbl.SetActive(true);
                this.m_button.GetComponent<Image>().sprite = this.toggleOffSprite;
                this.currentDirect = 0;
                if (isBGM)
                {
                    MusicManager.instance.OffSound();
                }
                else
                {
                    SFXManager.instance.OffSound();
                }
            }
        }
    }

    public void AdjustToggle()
    {
        // Reads the saved flag for this switch's channel.
        bool status;
        if (isBGM)
            status = LocalPlayerProfile.Instance.gameData.BGMStatus;
        else
            status = LocalPlayerProfile.Instance.gameData.SoundStatus;

        SetToggle(status);

        if (status)
        {
            currentDirect = 1;
        }
        else
        {
            currentDirect = 0;
        }
    }
}
