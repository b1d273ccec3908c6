/*
 * Runs the second-chance dialog. BeginCountDown fills a circular timer that Update drains evenly
 * over waitingTime seconds. Continue plays a rewarded ad; if it pays and Gameplay.OnReborn
 * accepts, the player revives with ZombieAmountReborn and the dialog closes, and otherwise the
 * timer keeps running. Skip, or the timer running out, closes the dialog. It then either shows a
 * notice about targets reached, followed by the FadeWin dialog, or hands the current mission to
 * UIResult, shows the result screen and exits gameplay.
 */
using DoozyUI;
using Simple_Utility_Template;
using UnityEngine;
using UnityEngine.UI;

public class UISecondChance : MonoBehaviour
{
    int zombieAmountReborn;
    /// <summary>
    /// Seconds since BeginCountDown, which resets it to 0.
    /// </summary>
    float elapsedTime = 0;
    bool isCountingDown;
    Image imgCountDownCircle;
    /// <summary>
    /// Countdown length in seconds, set in the inspector, and it must be positive. With 0 the
    /// fraction becomes negative infinity on the first frame and the timeout runs at once.
    /// </summary>
    [SerializeField]
    float waitingTime;

    Button btnContinue, btnSkip;
    private void Awake()
    {
        InitUI();
    }

    private void Start()
    {
        btnContinue.GetComponent<Button>().onClick.AddListener(WatchAdsEndContinue);
        btnSkip.GetComponent<Button>().onClick.AddListener(Skip);
    }

    private void Update()
    {
        if (!isCountingDown) {
            return;
        }
        elapsedTime += Time.deltaTime;
        // Fraction of time left. With a waitingTime of 5 and 2 seconds elapsed, (3 * 100 / 5) =
        // 60, and the 0.01 below turns it into 0.6 fill.
        var currentFillAmount = ((waitingTime - elapsedTime) * 100 / waitingTime);

        currentFillAmount *= 0.01f;
        // The fraction goes negative only once elapsedTime passes waitingTime, and that is when
        // the timeout branch runs.
        if (currentFillAmount >= 0f)
        {
            imgCountDownCircle.fillAmount = currentFillAmount;
        }
        else
        {
            // Skip clears isCountingDown, so the timeout path runs only once.
            btnContinue.interactable = false;
            imgCountDownCircle.fillAmount = 0;
            Skip();
        }
    }

    private void WatchAdsEndContinue() {
        UIManager.PlaySound(TypeSoundUI.buttonClick.ToString());
        // The timer music is stopped before the ad plays.
        MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
        AdsManager.Instance.ShowRewardedAds((bool reward) =>
        {
            // Without the reward, or if OnReborn returns false, the dialog stays open and the timer
            // state is left as is.
            if (reward && Gameplay.Instance.OnReborn(ZombieAmountReborn, true))
            {
                MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
                DialogManager.Instance.HideDialog(DialogManager.Instance.FindDialog(DialogIndex.Second_Chance));
                // Stopping the count keeps Update from timing out and calling Skip after a
                // revival.
                isCountingDown = false;
                BackBtnManager.Instance.isEndGame = false;
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_REBORN);
            }
        });
       

    }

    private void Skip() {

        MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
        UIManager.PlaySound(TypeSoundUI.buttonClick.ToString());
        DialogManager.Instance.HideDialog(DialogManager.Instance.FindDialog(DialogIndex.Second_Chance));
        isCountingDown = false;
        MusicManager.instance.RunSoundResult();
        // The target still in progress is not counted, so a currentTarget of 3 shows "YOU REACHED
        // 2 TARGET". At 1 or less, no target was completed and the result screen is shown.
        int level = MissionTargetManager.Instance.CurrentMissionTarget.currentTarget;
        if (level > 1) {
            Gameplay.Instance.ingameView.ShowNotify(()=> {
                DialogManager.Instance.ShowDialog(DialogIndex.FadeWin, null, true);
            }, "YOU REACHED "+(level-1)+" TARGET");
        }
        else
        {
            UIResult uIResult = DialogManager.Instance.FindDialog(DialogIndex.Result).GetComponent<UIResult>();
            // UIResult.InitScore reads this mission, so it is set before the dialog opens.
            uIResult.currentMissionFailed = MissionTargetManager.Instance.CurrentMissionTarget;
            DialogManager.Instance.ShowDialog(DialogIndex.Result);
            Gameplay.Instance.Exit();
        }
      

    }

    /// <summary>
    /// Restarts from a full circle and enables Continue again, since a timeout disables it.
    /// </summary>
    public void BeginCountDown() {
        imgCountDownCircle.fillAmount = 1;
        btnContinue.interactable = true;
        elapsedTime = 0;
        isCountingDown = true;
    }

    public void StopTimerSound() {
        MusicManager.instance.StopSound(MusicManager.instance.timerMusic);
    }

    private void InitUI()
    {
        Transform panel = transform.Find("panel").Find("second_chance");
        Transform frame = panel.Find("Frame");
        imgCountDownCircle = frame.Find("progress_bar").GetComponent<Image>();
        Transform botBar = panel.Find("BotBar");
        btnContinue = botBar.Find("btn_get").GetComponent<Button>();
        btnSkip = botBar.Find("btn_skip").GetComponent<Button>();
    }

    /// <summary>
    /// Set by the caller before Continue is pressed, and passed to OnReborn as the revive amount.
    /// </summary>
    public int ZombieAmountReborn { get => zombieAmountReborn; set => zombieAmountReborn = value; }
}
