/*
 * Runs the pause menu. On wake it finds the menu and resume buttons, the volume toggles and the
 * mission progress bar. Each time it is enabled it refreshes the toggles and shows the current
 * mission's targets and progress. The two buttons hand control back to Gameplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class IGMDialog : MonoBehaviour {
    Button btnMenu;
    Button btnResume;

    UIBtnVolumn[] toggles;

    [HideInInspector]
    public Image progressMission;
    public TMPro.TextMeshProUGUI target1;
    public TMPro.TextMeshProUGUI target2;
    public TMPro.TextMeshProUGUI target3;
    [HideInInspector]
    public TMPro.TextMeshProUGUI detailMission;
    public Image iconMission;
    void Awake() {
        Transform botBar = transform.Find("Frame").Find("BotBar");

        btnMenu = botBar.Find("btn_menu").GetComponent<Button>();
        btnResume = botBar.Find("btn_resume").GetComponent<Button>();

        // Toggles are read once here; Unity runs Awake before the first OnEnable, so the array is
        // ready when OnEnable uses it.
        toggles = transform.Find("Frame").Find("MidBar").GetComponentsInChildren<UIBtnVolumn>();

        btnMenu.onClick.AddListener(HandleBtnMenu);
        btnResume.onClick.AddListener(HandleBtnResume);

        Transform frameProgressBar = transform.Find("TopBar").Find("FrameProgressBar");
        progressMission = frameProgressBar.Find("Progress").GetComponent<Image>();
        detailMission = progressMission.transform.Find("Detail").GetComponent<TMPro.TextMeshProUGUI>();
    }

    void OnEnable() {
        for(int i = 0; i < toggles.Length; i++) {
            toggles[i].UpdateBtn();
        }

        ShowMissionProgress();
    }

    void HandleBtnMenu() {
        Gameplay.Instance.BackFromIGM();
    }

    void HandleBtnResume() {
        Gameplay.Instance.ResumeFromIGM();
    }

    void ShowMissionProgress() {
        MissionInfo missionTarget = MissionTargetManager.Instance.CurrentMissionTarget;

        string detail = missionTarget.detailProgress;
        int finalTarget = missionTarget.target3;

        target1.text = missionTarget.target1.ToString();
        target2.text = missionTarget.target2.ToString();
        target3.text = missionTarget.target3.ToString();

        // The text counts toward the current target, but in every case the bar fills against
        // target3. With doing 5, target1 10 and target3 20, a detail of Kill %d reads Kill 5/10
        // and the bar sits at 0.25. A currentTarget outside 1 to 3 leaves both text and bar
        // unchanged.
        switch (missionTarget.currentTarget) {
            case 1:
               
                detailMission.text = detail.Replace("%d", missionTarget.doing + "/" + missionTarget.target1);
                
                progressMission.fillAmount = (float)missionTarget.doing / (float)finalTarget;
                break;
            case 2:

                detailMission.text = detail.Replace("%d", missionTarget.doing + "/" + missionTarget.target2);

                progressMission.fillAmount = (float)missionTarget.doing / (float)finalTarget;
                break;
            case 3:
                detailMission.text = detail.Replace("%d", missionTarget.doing + "/" + missionTarget.target3);

                progressMission.fillAmount = (float)missionTarget.doing / (float)finalTarget;
                break;
        }
    }
}
