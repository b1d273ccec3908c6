/*
 * Drives the in-game HUD. It finds the mission progress bar by child names, wires the pause button
 * and the two bonus-cheat buttons, and animates mission feedback with LeanTween. ShowNotify plays
 * the finish sequence: it scales in the finish panel, waits, fades to opaque, then resets the game
 * and runs the caller's callback. ResetAniMission returns the fade, light and finish panel to
 * their hidden starting state, so it must run before the next ShowNotify. CalPosPercentProgress
 * slides a progress label between two anchors, and ShowPanelTarget slides a target panel in, holds
 * it, slides it out and snaps it back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;

public class IngameView : MonoBehaviour
{

    public float timeEndPreview;
    private Button btnPause;
    private Button barStarBtn;
    public RectTransform pauseRect;
    public RectTransform barStarRect;
    [HideInInspector] public TextMeshProUGUI detailMission;

    public GameObject[] starLst;

    public Button TrickBonus;
    public Button ChooseBonus;

    public RectTransform fade;

    public GameObject finishAllTarget;
    TextMeshProUGUI contentFinishText;

    public GameObject notHandlePause;

    FadeWinDialog fadeWinDialog;

    public Transform barStar;

    [HideInInspector] public Transform progressBarPreview;
    [HideInInspector] public Image progressPreview;
    [HideInInspector] public TextMeshProUGUI detailPreview;
    public Image iconChest;
    public Sprite oldChest;
    public Sprite goldChest;
    public Sprite star;

    public Canvas canvasIngame;
    public RectTransform rectProgress;

    [HideInInspector] public TextMeshProUGUI currentDoing;
    public RectTransform startRoll;
    public RectTransform endRoll;
    public RectTransform labelProgress;
    public GameObject light;
    public Image iconMission;

    [Header("Panel_Target")]
    public float timeShow;
    public float timeDelayShow;
    public float timeHide;
    public RectTransform panelTarget;
    public Image iconTarget;
    public TextMeshProUGUI detailTarget;
    public RectTransform posStart;
    public RectTransform posShow;
    public RectTransform posEnd;

    private int indexCheat;

    void Awake()
    {

        // Children are found by exact name. If 'btn_pause', 'FrameProgressBar' or the children
        // under 'Progress' are renamed, Find returns null and the following GetComponent call
        // throws.
        btnPause = transform.Find("btn_pause").GetComponent<Button>();
        contentFinishText = finishAllTarget.GetComponentInChildren<TextMeshProUGUI>();

        progressBarPreview = transform.Find("FrameProgressBar");
        progressPreview = progressBarPreview.Find("Progress").GetComponent<Image>();
        detailMission = progressPreview.transform.Find("Content").GetComponent<TextMeshProUGUI>();
        detailPreview = progressPreview.transform.Find("Detail").GetComponent<TextMeshProUGUI>();
        currentDoing = progressPreview.transform.Find("labelProgress").Find("CurrentDoing").GetComponent<TextMeshProUGUI>();

        // Pausing stops all music, opens the in-game menu dialog and tells Gameplay the game is
        // paused.
        btnPause.onClick.AddListener(() =>
        {
            MusicManager.instance.MuteAll();
            Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.IGM);
            Gameplay.Instance.OnPauseGame(true);
        });

        // pauseRect is overwritten with the pause button's own rect, replacing any value set in
        // the inspector.
        pauseRect = btnPause.GetComponent<RectTransform>();
        TrickBonus.onClick.AddListener(() =>
        {
            CheatBonus();
        });

        ChooseBonus.onClick.AddListener(() =>
        {
            ChooseCheat();
        });

        // notHandlePause starts hidden. ShowNotify turns it on for the finish sequence and
        // ResetAniMission turns it off again.
        notHandlePause.SetActive(false);
    }

    /// <summary>
    /// Moves indexCheat to the next BonusType, skipping UFO and Mecha, wraps it to 0 at Count, and
    /// shows the chosen name on the button's Text. The two skip checks run in sequence, so if the
    /// step lands on UFO and Mecha follows it, both are skipped in one press.
    /// </summary>
    private void CheatBonus()
    {
        indexCheat = indexCheat + 1;
        if (indexCheat == (int)BonusType.UFO)
        {
            indexCheat = indexCheat + 1;
        }

        if (indexCheat == (int)BonusType.Mecha)
        {
            indexCheat = indexCheat + 1;
        }

        // The wrap runs after the skips, so stepping past the last real value always lands on 0.
        if (indexCheat >= (int)BonusType.Count)
        {
            indexCheat = 0;
        }

        TrickBonus.GetComponentInChildren<Text>().text = ((BonusType)indexCheat).ToString();
    }

    /// <summary>
    /// Grants whichever bonus CheatBonus last selected. Before any press indexCheat is 0, so the
    /// BonusType with value 0 is granted.
    /// </summary>
    void ChooseCheat()
    {
        Gameplay.Instance.OnGainBonus((BonusType)indexCheat);
    }

    public void ShowMissionProgress(bool isStatus)
    {
        progressBarPreview.gameObject.SetActive(isStatus);
    }

    /// <summary>
    /// Tests whether the mouse lies inside btn. It converts the pointer through the main camera
    /// into btn's local space and compares the result with sizeDelta. Because y is made absolute,
    /// points up to the height above or below the pivot both pass. Example: size 100x40 and local
    /// point (30,-25) become (30,25), which passes.
    /// </summary>
    public bool IsContainButton(RectTransform btn)
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 localPos = btn.InverseTransformPoint(mousePos);
        localPos.y = Mathf.Abs(localPos.y);

        Vector2 size = btn.sizeDelta;

        return localPos.x >= 0 && localPos.x <= size.x && localPos.y >= 0 && localPos.y <= size.y;
    }

    /// <summary>
    /// Runs the mission-finished sequence. It blocks pause input and sets the finish text on the
    /// panel and on the FadeWin dialog, then chains the tweens. The panel scales to 1 over 0.5 s;
    /// 0.3 s later the bonus sounds stop and the fade reaches full alpha over 1 s. Only then is the
    /// game reset, the music muted and the callback run; a null callback is skipped.
    /// </summary>
    public void ShowNotify(System.Action callback, string contentFinish)
    {
        notHandlePause.SetActive(true);

        contentFinishText.text = contentFinish;

        // The FadeWin dialog component is looked up once and cached for later calls.
        if (fadeWinDialog == null)
        {
            fadeWinDialog = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.FadeWin)
                .GetComponent<FadeWinDialog>();
        }

        fadeWinDialog.titleTarget.text = contentFinish;
        // The current mission is handed to the dialog before the fade starts, so the dialog has it
        // when shown.
        fadeWinDialog.missionPass = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget;

        fade.gameObject.SetActive(true);

        LeanTween.scale(finishAllTarget, Vector3.one, 0.5f).setEaseOutElastic().setOnComplete(() =>
        {
            LeanTween.delayedCall(0.3f, () =>
            {
                MusicManager.instance.StopSoundBonus();
                LeanTween.alpha(fade, 1, 1f).setEaseInQuad().setOnComplete(() =>
                {
                    Gameplay.Instance.ResetGame();
                    MusicManager.instance.MuteAll();

                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
        });
    }

    /// <summary>
    /// Undoes what ShowNotify leaves behind. The fade becomes transparent white and is hidden, and
    /// the finish panel is scaled to zero so the next elastic scale-in starts from nothing.
    /// </summary>
    public void ResetAniMission()
    {
        notHandlePause.SetActive(false);

        fade.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        fade.gameObject.SetActive(false);
        light.SetActive(false);
        finishAllTarget.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Moves labelProgress across the span from startRoll to endRoll in proportion to the current
    /// mission's doing count over maxTarget. It tweens x from its current value over 1 s, with y
    /// fixed at 10. Example: a span of 400, maxTarget 5 and doing 2 give a target x of 400/5*2 =
    /// 160. A maxTarget of 0 divides by zero in float.
    /// </summary>
    public void CalPosPercentProgress(int maxTarget)
    {
        MissionInfo missionInfo = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget;

        Vector2 totalProgress = endRoll.localPosition - startRoll.localPosition;
        totalProgress.x = (totalProgress.x / maxTarget) * missionInfo.doing;
        totalProgress.y = 10;

        LeanTween.value(labelProgress.localPosition.x, totalProgress.x, 1f).setOnUpdate((float result) =>
        {
            Vector3 pos = new Vector3(result, totalProgress.y, 0);
            labelProgress.localPosition = pos;
        });
    }

    /// <summary>
    /// Replaces every "%d" in the mission description with target1, target2 or target3, chosen by
    /// indexTarget 1 to 3; any other index leaves the previous text. The panel then moves to
    /// posShow's x over timeShow, waits timeDelayShow, moves to posEnd's x over timeHide, and snaps
    /// back to posStart.
    /// </summary>
    public void ShowPanelTarget(int indexTarget)
    {
        // Resetting to the start before tweening makes every call begin from the same place.
        panelTarget.position = posStart.position;

        MissionInfo dataMission = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget;

        string str = dataMission.description;

        if (indexTarget == 1)
        {
            detailTarget.text = str.Replace("%d", dataMission.target1.ToString());
        }
        else if (indexTarget == 2)
        {
            detailTarget.text = str.Replace("%d", dataMission.target2.ToString());
        }
        else if (indexTarget == 3)
        {
            detailTarget.text = str.Replace("%d", dataMission.target3.ToString());
        }

        LeanTween.moveX(panelTarget, posShow.position.x, timeShow).setOnComplete(() =>
        {
            LeanTween.delayedCall(timeDelayShow, () =>
            {
                LeanTween.moveX(panelTarget, posEnd.position.x, timeHide).setOnComplete(() =>
                {
                    panelTarget.position = posStart.position;
                }).setEaseInOutBack();
            }).setEaseInOutBounce();
        });
    }
}
