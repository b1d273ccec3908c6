/*
 * Shows the current mission's three targets, description, icon and progress, and lets the player
 * swap the mission with the refresh button. Init must be called to fill the dialog, and the back
 * button hides it through the dialog manager.
 */
using UnityEngine;
using UnityEngine.UI;
public class MissionInfoDialog : MonoBehaviour
{
    IngameView ingameView;
    public Button btnBack;
    public TMPro.TextMeshProUGUI detailContent;
    public TMPro.TextMeshProUGUI target1;
    public TMPro.TextMeshProUGUI target2;
    public TMPro.TextMeshProUGUI target3;
    public Button btnRefesh;
    public Image progress;
    public Image iconMission;
    void Awake()
    {
        btnBack.onClick.AddListener(() => DialogManager.Instance.HideDialog(GetComponent<DoozyUI.UIElement>()));
    }

    void Start()
    {
        ingameView = ViewManager.Instance.FindView(ViewIndex.InGame).GetComponent<IngameView>();
    }

    public void Init()
    {
        MissionInfo misionTarget = MissionTargetManager.Instance.CurrentMissionTarget;

        target1.text = misionTarget.target1.ToString();
        target2.text = misionTarget.target2.ToString();
        target3.text = misionTarget.target3.ToString();

        string detail = misionTarget.description;

        Sprite[] sprites = MissionTargetManager.Instance.missionIcon;

        // The icon is matched by sprite name. If several sprites match, the last one wins, and
        // with no match the previous sprite stays.
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == misionTarget.nameIcon)
            {
                iconMission.overrideSprite = sprites[i];
                iconMission.SetNativeSize();
            }
        }

        // The description lists all three targets, so Kill %d with targets 10, 20 and 30 reads
        // Kill 10/20/30.
        detailContent.text = detail.Replace("%d", misionTarget.target1 + "/" + misionTarget.target2 + "/" + misionTarget.target3);

        progress.fillAmount = (float)misionTarget.doing / (float)misionTarget.target3;

        // Init clears listeners before adding one, so refreshing, which calls Init again, still
        // leaves only one listener.
        btnRefesh.onClick.RemoveAllListeners();
        btnRefesh.onClick.AddListener(delegate () {
            MissionTargetManager.Instance.RefreshMission();
            Init();
        });
    }

    
}
