/*
 * Gathers references to in-game, main-menu and dialog UI objects into one singleton by walking
 * fixed child paths. Init must run after the view manager and dialog manager have built their
 * views and dialogs, because every lookup goes through them. A renamed child makes Transform.Find
 * return null, and the chained call after it then throws. Besides storing references, Init hides
 * the warning icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using DoozyUI;
using System;

public class DataInGame : Singleton<DataInGame>
{
    public TextMeshProUGUI zombieCountText;
    public TextMeshProUGUI brainCollectedText;
    public TextMeshProUGUI goldCollectedText;
    public UIBonusEffectPanelController uIBonusEffect_Landscape;
    public UIBonusEffectPanelController uIBonusEffect_Portrait;
    public GameObject tutorialLanscape;
    public GameObject tutorialPortrait;
    public GameObject warningIcon;
    public UIShop uiShop;

    public TextMeshProUGUI txtHighScore;
    public GameObject btnPause;
    public RectTransform panelOverlay;

    public Button btnLeaderBoard;
    public UILeaderBoardScrollViewAdapter scvLeaderBoard;

    public UIElement uIInGame;

    public void Init(System.Action callback = null)
    {
        //ingame
        Transform inGameView = Singleton<ViewManager>.Instance.FindView(ViewIndex.InGame).transform;
        //zombie count
        zombieCountText = inGameView.Find("bar_monster").Find("lblNumZombieCount").GetComponent<TextMeshProUGUI>();
        //brain, gold count
        Transform ingameTopBar = inGameView.Find("RightBarTop");
        brainCollectedText = ingameTopBar.Find("bar_brain").Find("lblIngameBrain").GetComponent<TextMeshProUGUI>();
        goldCollectedText = ingameTopBar.Find("bar_coin").Find("lblIngameCoin").GetComponent<TextMeshProUGUI>();

        //BonusEffect
        Transform bonusEffectsTransform = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Transform).transform;
        uIBonusEffect_Landscape = bonusEffectsTransform.Find("landscape").Find("effect").GetComponent<UIBonusEffectPanelController>();
        uIBonusEffect_Portrait = bonusEffectsTransform.Find("portrait").Find("effect").GetComponent<UIBonusEffectPanelController>();

        //tutorial
        Transform tutorialTransform = inGameView.Find("Tutorial0");
        tutorialLanscape = tutorialTransform.Find("landscape").gameObject;
        tutorialPortrait = tutorialTransform.Find("portrait").gameObject;
        warningIcon = inGameView.Find("warning").gameObject;
        // Hidden here so the in-game view starts without the warning showing.
        warningIcon.SetActive(false);

        //main menu
        uiShop = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Shop).GetComponent<UIShop>();
        Transform mainMenuView = Singleton<ViewManager>.Instance.FindView(ViewIndex.MainMenu).transform;
        txtHighScore = mainMenuView.Find("Frame").Find("lblScore").GetComponent<TextMeshProUGUI>();
        btnPause = inGameView.Find("btn_pause").gameObject;
        panelOverlay = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.PanelBlack).GetComponent<RectTransform>();

        //leaderBoard
        btnLeaderBoard = mainMenuView.Find("BotButton").Find("FrameBot").Find("btn_leaderboard").GetComponent<Button>();
        
        Transform leaderBoardTransform = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Leaderboard).transform;

        // The scroll view is looked up only in the portrait layout of the leaderboard dialog.
        scvLeaderBoard = leaderBoardTransform
        .Find("portrait").Find("FrameTotal")
        .Find("scvLeaderboard").GetComponent<UILeaderBoardScrollViewAdapter>();

        // This is the same in-game view found at the start, kept as its UIElement rather than its
        // transform.
        uIInGame = ViewManager.Instance.FindView(ViewIndex.InGame);
    }
}
