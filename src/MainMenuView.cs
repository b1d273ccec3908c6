/*
 * Wires the main-menu buttons to dialogs, shop tabs, the fortune screen and game start, and runs
 * the mission reward animation. Start matches buttons by GameObject name from the array
 * ViewManager.Init collects, so a button missing from that array stays unwired.
 * StatusStarFrame(true) shows one to three stars for the current mission target and flies the
 * visible ones, one after another, to the leaderboard icon. It then slides the mission frame out,
 * resets the mission and slides the frame back in. A separate counter cycles how many zombies
 * Gameplay spawns at start.
 */
using UnityEngine;
using DoozyUI;
using UnityEngine.UI;
using TMPro;
using Simple_Utility_Template;
using UnityEngine.Events;

public class MainMenuView : Singleton<MainMenuView>
{
    /// <summary>
    /// Filled by name in Start; each stays null when no button in ViewManager.uIButtons has the
    /// matching name, and the null checks below skip it.
    /// </summary>
    private Button settingBtn_P;
    private Button leaderboardBtn_P;
    private Button missionBtn_P;
    private Button shopBtn_P;
    private Button iapBtn_P;
    private Button dailyGiftBtn_P;
    private Button tapToPlayBtn_P;
    private Button upgradeBtn_P;
    private Button spinBtn;
    [SerializeField] public GameObject dailyGift;
    [SerializeField] public GameObject iconNotify;
    [SerializeField] public UIElement panelStatus;
    public Button initZombie;

    //>>>>>>>>>>>>>>>>>>>>>>quest
    public UIMissionTarget missionTarget;
    public Image iconMission;

    //>>>>>>>>>>>>>>>>>>>>>>>>>>>>buff
    public UIBuff uiBuff;

    public Button btnInfoMission;
    public GameObject panelAniMission;
    public GameObject refeshBtn;
    public GameObject starFrame;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public Image chestIcon;
    public Sprite oldChest;
    public Sprite goldChest;
    /// <summary>
    /// Cached in Awake so AniStar can scale and move the stars without repeated GetComponent calls.
    /// </summary>
    private RectTransform star1Rect;
    private RectTransform star2Rect;
    private RectTransform star3Rect;
    public RectTransform leaderboardRect;
    public ParticleSystem effectLeaderboard;
    public RectTransform frameMission;
    public RectTransform startPosFrameMission;
    public RectTransform showPosFrameMission;
    public RectTransform endPosFrameMission;


    private void Awake()
    {
        // The star objects must be assigned in the Inspector before Awake runs.
        star1Rect = star1.GetComponent<RectTransform>();
        star2Rect = star2.GetComponent<RectTransform>();
        star3Rect = star3.GetComponent<RectTransform>();
    }

    void Start()
    {
        // The array holds buttons from the whole scene, so only the GameObject name identifies
        // each one; if two share a name, the later one in the array wins.
        Button[] buttons = ViewManager.Instance.uIButtons;

        for (int i = 0; i < buttons.Length; i++)
        {
            switch (buttons[i].gameObject.name)
            {
                case "btn_settings":
                    settingBtn_P = buttons[i];
                    break;
                case "btn_leaderboard":
                    leaderboardBtn_P = buttons[i];
                    break;
                case "btn_daily_mission":
                    missionBtn_P = buttons[i];
                    break;
                case "btn_shop":
                    shopBtn_P = buttons[i];
                    break;
                case "btn_iap":
                    iapBtn_P = buttons[i];
                    break;
                case "btn_daily_gift":
                    dailyGiftBtn_P = buttons[i];
                    break;
                case "btnRun":
                    tapToPlayBtn_P = buttons[i];
                    break;
                case "btn_upgrade":
                    upgradeBtn_P = buttons[i];
                    break;
                case "btn_spin":
                    spinBtn = buttons[i];
                    break;
            }
        }

        if (settingBtn_P != null)
        {
            // RemoveAllListeners clears only listeners added from script, so running this setup
            // again does not stack handlers; Inspector-assigned persistent listeners stay.
            settingBtn_P.onClick.RemoveAllListeners();
            settingBtn_P.onClick.AddListener(ShowSetting);
        }
        if (shopBtn_P != null)
        {
            shopBtn_P.onClick.RemoveAllListeners();
            shopBtn_P.onClick.AddListener(ShowShopHat);
        }
        if (missionBtn_P != null)
        {
            missionBtn_P.onClick.RemoveAllListeners();
            missionBtn_P.onClick.AddListener(ShowMission);
        }
        if (iapBtn_P != null)
        {
            iapBtn_P.onClick.RemoveAllListeners();
            iapBtn_P.onClick.AddListener(ShowIap);
        }
        if (dailyGiftBtn_P != null)
        {
            dailyGiftBtn_P.onClick.RemoveAllListeners();
            dailyGiftBtn_P.onClick.AddListener(ShowDailyGift);
        }
        if (tapToPlayBtn_P != null)
        {
            tapToPlayBtn_P.onClick.RemoveAllListeners();
            tapToPlayBtn_P.onClick.AddListener(Play);
        }

        if (upgradeBtn_P != null)
        {
            upgradeBtn_P.onClick.RemoveAllListeners();
            upgradeBtn_P.onClick.AddListener(ShowShopUpgrade);
        }
        if (spinBtn != null)
        {
            spinBtn.onClick.RemoveAllListeners();
            spinBtn.onClick.AddListener(delegate
            {
                MusicManager.instance.RunSoundFortune();
                DialogManager.Instance.ShowDialog(DialogIndex.Fortune);
            });
        }
        // Unlike the buttons above, btnInfoMission is neither null-checked nor cleared first, so
        // it must be assigned and this listener is added on every Start.
        btnInfoMission.onClick.AddListener(delegate ()
        {
            ShowInfoDialog();
        });
    }
    public void ShowInfoDialog()
    {
        UIManager.PlaySound("sfxClose");
        DialogManager.Instance.ShowDialog(DialogIndex.Mission_Info);
        // Init is called on the MissionInfoDialog found through DialogManager right after the show
        // request, so the dialog fills its content each time it opens.
        DialogManager.Instance.FindDialog(DialogIndex.Mission_Info).GetComponent<MissionInfoDialog>().Init();
    }
    private void ShowSetting()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Setting);
    }
    private void ShowLeaderboard()
    {

    }
    private void ShowMission()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Daily_mission);
        MissionManager.Instance.ShowMission();
    }
    private void ShowShop()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Shop);
    }
    private void ShowDailyGift()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Daily_gift);
        DailyGiftManager.Instance.ShowUI(false);
    }
    private void ShowIap()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.IAP);
    }
    private void Play()
    {
       // Mission progress is checked before the buff decision, so both entry paths see updated
       // mission state.
       Gameplay.Instance.CheckStatusMissionProgress();
        if (Gameplay.Instance.CheckBuffAndEnterGame())
        {
            uiBuff.EnterGameWithBuff();
        }
        else
        {
            // Animated switch (showInstantly false); ViewManager invokes the callback only after
            // the InGame view's in-animation finishes, so PlayGame starts once the view is fully
            // shown.
            ViewManager.Instance.SwitchView(ViewIndex.InGame, false, () => {
                Gameplay.Instance.PlayGame();
            });
        }
    }
    private void ShowShopUpgrade()
    {
        // Only the upgrade entry plays a click sound; ShowShopHat switches tabs silently.
        UIManager.PlaySound("buttonClick");
        UIShop shop = GetUIShop();
        shop.SwitchViewShop(IndexViewShop.upgrades);
        shop.ResetScrollRect();
    }

    private void ShowShopHat()
    {
        UIShop shop = GetUIShop();
        shop.SwitchViewShop(IndexViewShop.hats);
        shop.ResetScrollRect();
    }

    /// <summary>
    /// Shows the Shop dialog first and then looks up its UIShop, so callers can switch the tab and
    /// reset scrolling on the instance being shown.
    /// </summary>
    private UIShop GetUIShop()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Shop);
        return DialogManager.Instance.FindDialog(DialogIndex.Shop).GetComponent<UIShop>();
    }


    /// <summary>
    /// With true, the sequence ends in ChangeMission, which calls this method again with false, so
    /// the star frame is hidden and the refresh button returns once the animation completes. With
    /// false, the frame and animation panel are hidden at once.
    /// </summary>
    public void StatusStarFrame(bool isActive)
    {
        starFrame.SetActive(isActive);
        refeshBtn.SetActive(!isActive);
        if (isActive == true)
        {
            UpdateStarFrame();
            panelAniMission.SetActive(true);
            RunAniChangeMission(() =>
            {
                ChangeMission();
            });
            return;
        }
        panelAniMission.SetActive(false);
    }

    /// <summary>
    /// Target 2 or an unfinished target 3 shows the plain chest, and a finished target 3 shows the
    /// gold one; any other target value leaves the sprite unchanged.
    /// </summary>
    public void UpdateChest()
    {
        MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
        int target = mission.currentTarget;
        if (target == 2)
        {
            chestIcon.sprite = oldChest;
        }
        else if (target == 3 && !mission.isFinish)
        {
            chestIcon.sprite = oldChest;
        }
        else if (target == 3 && mission.isFinish)
        {
            chestIcon.sprite = goldChest;
        }
    }



    /// <summary>
    /// Same chest mapping as UpdateChest, plus stars: target 2 shows one, an unfinished target 3
    /// shows two, a finished target 3 shows three. Other targets leave the stars as they were.
    /// </summary>
    private void UpdateStarFrame()
    {
        MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
        int target = mission.currentTarget;
        if (target == 2)
        {
            chestIcon.sprite = oldChest;
            SetStar(true, false, false);
        }
        else if (target == 3 && !mission.isFinish)
        {
            chestIcon.sprite = oldChest;
            SetStar(true, true, false);
        }
        else if (target == 3 && mission.isFinish)
        {
            chestIcon.sprite = goldChest;
            SetStar(true, true, true);
        }
    }

    /// <summary>
    /// Chains the star animations through nested callbacks so each star flies only after the
    /// previous one lands. The callback runs exactly once, at the first inactive star or after star
    /// 3. Example: star1 and star2 active, star3 off gives two flights, then the callback. If star1
    /// is off, the callback runs immediately even if star2 is active.
    /// </summary>
    private void RunAniChangeMission(System.Action callback = null)
    {
        if (star1.activeSelf)
        {
            AniStar(star1Rect, 1, () =>
            {
                if (star2.activeSelf)
                {
                    AniStar(star2Rect, 2, () =>
                    {
                        if (star3.activeSelf)
                        {
                            AniStar(star3Rect, 3, () =>
                            {
                                callback?.Invoke();
                            });
                        }
                        else
                        {
                            callback?.Invoke();
                        }
                    });
                }
                else
                {
                    callback?.Invoke();
                }
            });
            return;
        }
        callback?.Invoke();
    }

    //chay anim change quest
    private void ChangeMission()
    {
        // Only x is animated: the frame slides to the end position in 0.5s, the mission resets,
        // the frame jumps to the start position and slides to the show position. The chest is set
        // to gold before the slide-in.
        LeanTween.moveX(frameMission, endPosFrameMission.position.x, 0.5f).setEaseInOutBack().setOnComplete(() =>
        {
            MissionTargetManager.Instance.ResetMission();
            chestIcon.sprite = goldChest;
            frameMission.position = startPosFrameMission.position;
            StatusStarFrame(false);
            LeanTween.moveX(frameMission, showPosFrameMission.position.x, 0.5f);
        });
    }

    //chay anim star bay vao ruong nhan qua
    private void AniStar(RectTransform rect, int indexStar, System.Action callback = null)
    {
        // Each star index plays its own sound; an index other than 1–3 plays none but still
        // animates.
        switch (indexStar)
        {
            case 1:
                SFXManager.instance.PlaySound(TypeSound.Sound_Star);
                break;
            case 2:
                SFXManager.instance.PlaySound(TypeSound.Sound_Star1);
                break;
            case 3:
                SFXManager.instance.PlaySound(TypeSound.Sound_Star2);
                break;
        }
        // Scales to 2x in 0.5s, then moves to the leaderboard icon's world position in 0.5s, about
        // 1s per star. After landing, the star is hidden and its local position and scale are
        // restored, so the next SetStar shows it at rest.
        LeanTween.scale(rect, Vector2.one * 2f, 0.5f).setOnComplete(() =>
        {    
            LeanTween.move(rect.gameObject, leaderboardRect.gameObject.transform.position, 0.5f).setOnComplete(() =>
            {
                effectLeaderboard.gameObject.SetActive(true);
                rect.gameObject.SetActive(false);
                rect.localPosition = Vector3.zero;
                rect.localScale = Vector3.one;
                callback?.Invoke();
            });
        });
    }

    private void SetStar(bool isStar1, bool isStar2, bool isStar3)
    {
        star1.SetActive(isStar1);
        star2.SetActive(isStar2);
        star3.SetActive(isStar3);
    }


    /// <summary>
    /// Forces all three stars on and runs the full fly-and-change sequence regardless of the
    /// current mission state.
    /// </summary>
    public void TestAnimStar()
    {
        SetStar(true, true, true);
        RunAniChangeMission(() =>
        {
            ChangeMission();
        });
    }
    //>>>>>>>>>>>>>>> optio zombie in scene
    int zombieInitCount = 1;
    /// <summary>
    /// Cycles 1 → 10 → 20 → … → 100; the next step gives 110, which exceeds 100 and wraps to 1. The
    /// value goes to Gameplay.zombieInitCount and to the label Text under the initZombie button.
    /// </summary>
    public void InitZombieCountWhenStart()
    {
        if (zombieInitCount == 0)
        {
            zombieInitCount = 1;
        }
        else if (zombieInitCount == 1)
        {
            zombieInitCount = 10;
        }
        else
        {
            zombieInitCount = zombieInitCount + 10;
        }
        if (zombieInitCount > 100)
        {
            zombieInitCount = 1;
        }
        Gameplay.Instance.zombieInitCount = zombieInitCount;
        initZombie.GetComponentInChildren<Text>().text = "Init: " + zombieInitCount + " zombie when start";
    }
}
