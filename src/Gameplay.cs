/*
 * Runs a side-scrolling zombie run: every step the whole scene is shifted left by the lead
 * zombie's x, so the lead stays at map x 0 while new ground is generated ahead. Start fills a
 * BonusType-indexed array of controllers, Reset rebuilds upgrade levels and the zone rotation from
 * the saved profile, EnterGame clears pools and places the starting pack, and PlayGame starts the
 * run. While playing, Update calls OnGameStep, which advances physics in fixed slices, ticks
 * objects and the active controller, chops positions through QuerryAndChop and calls
 * GenerateZoneMap when little ground remains ahead. Bonuses swap m_currentController for another
 * BaseController that takes over the pack, and EndGame, OnReborn, Exit and ResetGame move between
 * dying, second chance, results and the menu. One map unit is 120 anchored units on
 * m_objectHolder.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Gamelogic.Extensions;
using Simple_Utility_Template;

using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

using Tween = DG.Tweening.Tween;
using TMPro;
using Spine.Unity;
using Database;
using Facebook.Unity;
using SIS;
using UnityEngine.Advertisements;
using DoozyUI;

public class Gameplay : MonoBehaviour {

	public const bool MANUAL_PHYSIC = true;
	private static Gameplay s_instance;

	// Speed Setup
	private const float BASE_SPEED = 3f;
	/// <summary>
	/// GetCurrenMoveXSpeed adds min(MAX_DELTA_SPEED, ...) to BASE_SPEED, so the tunnel-driven speed
	/// tops out at 3 + 6.5 = 9.5, equal to MAX_ZOMBIE_SPEED; only increaseSpeedOffset can push the
	/// move speed past it.
	/// </summary>
	private const float MAX_DELTA_SPEED = 6.5f;
	private const float DELTA_SPEED = 4.3f;
	private const float DEPA_SPEED = 1.8f;
	public const float MAX_ZOMBIE_SPEED = 9.5f;

	[SerializeField]
	private Canvas m_mainCanvas;

	[SerializeField]
	private TextMeshProUGUI nameMap;

	[SerializeField]
	private TextMeshProUGUI activeMap;

	[SerializeField]
	private TextMeshProUGUI m_zombieCountText;

	[SerializeField]
	private Button m_playButton;

	[SerializeField]
	private RectTransform m_objectHolder;

	[SerializeField]
	private TextMeshProUGUI m_zoneNameText;

	[SerializeField]
	private TextMeshProUGUI m_brainCollectedText;

	[SerializeField]
	private TextMeshProUGUI m_goldCollectedText;

	[SerializeField]
	private TextMeshProUGUI m_timeText;

	/// <summary>
	/// Indexed by (int)BonusType and filled in Start. Types with no controller assigned stay null,
	/// which OnGainBonus and RandomNextBonusType check before switching to them.
	/// </summary>
	private BaseController[] m_allControllers;

	[SerializeField]
	private List<ZombieObject> m_initZombieList = new List<ZombieObject>();

	[SerializeField]
	private UFOObject m_ufoObject;

	[SerializeField]
	private GameObject m_starterItemsLayer;

	[SerializeField]
	private StarterItemEntry[] m_starterItems;
	/// <summary>
	/// One flag per starter item slot, set by OnUseComsumeObject for the coming run. Slot 1 doubles
	/// the starting pack and adds one gain per starting zombie, slot 2 lengthens bonuses, slots 3
	/// and 4 change the coin rolls for bombs and cars. Reset reallocates it and
	/// CheckBuffAndEnterGame clears it.
	/// </summary>
	private bool[] m_markStarterItems;

	[SerializeField]
	private Text m_bonusAlertText;

	[SerializeField]
	private BirdObject[] m_birds;

	[SerializeField]
	private UIBonusEffectPanelController uiBonusEffect_landscape;

	[SerializeField]
	private UIBonusEffectPanelController uiBonusEffect_portrait;

	[SerializeField]
	private List<GameObject> Diamond_Group;

	[SerializeField]
	private List<FirstGroundTiles> firstGroundTiles;

	[SerializeField]
	private List<UIZoneData> zoneDataConfig;

	[SerializeField]
	private GameObject m_bubblePlus;

	[SerializeField]
	private GameObject m_bubbleMinus;

	[SerializeField]
	private TransitionObject m_transtionTheme;

	[SerializeField]
	private GameObject m_tutorialLandscape;

	[SerializeField]
	private GameObject  m_tutorialPortrait;

	[SerializeField]
	private GameObject m_warningIcon;

	[SerializeField]
	private UIShop uiShop;

	[SerializeField]
	private TextMeshProUGUI m_txtHighScore;

	[SerializeField]
	private GameObject btnPause;

	[SerializeField]
	private RectTransform panelOverlay;

	[SerializeField]
	private GameObject parentTheme;

	[SerializeField]
	private Button btnLeaderBoard;

	[SerializeField]
	private UILeaderBoardScrollViewAdapter scvLeaderBoard;

	[SerializeField]
	private UIElement uiInGame;
	public IngameView ingameView;

	private DebugLayer m_debugLayer;

	private LevelConfig m_workingLevelConfig = new LevelConfig();

	public SIS.ShopManager shopManager;
	public ThemeValue currentActiveTheme;

	/// <summary>
	/// The first access looks the component up with FindObjectOfType and caches it; later calls
	/// reuse the cached reference.
	/// </summary>
	public static Gameplay Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = FindObjectOfType<Gameplay>();
			}
			return s_instance;
		}
	}

	public float CanvasScale
	{
		get
		{
			return m_mainCanvas.transform.localScale.x;
		}
	}

	/// <summary>
	/// Size of one map unit in world terms: 120 anchored units times the canvas x scale, e.g. a
	/// canvas scale of 0.5 gives 60.
	/// </summary>
	public float GameUnitScaled
	{
		get
		{
			return 120f * CanvasScale;
		}
	}

	// Map Setup
	public bool m_bTutorialMode = true;
	/// <summary>
	/// Highest bought upgrade per BonusType, from 0 to 3, or -1 when the first tier is not bought.
	/// Reset and UpdateBonusLevel fill it from four consecutive boughtSkillUpgrades slots per type.
	/// </summary>
	private int[] m_bonusLevels = new int[(int) BonusType.Count];

	/// <summary>
	/// Indexes into DataConfigMrg zoneParams for the zone rotation. Entry 0 is used only for the
	/// first tunnel; later tunnels cycle through entries 1 to Count - 1.
	/// </summary>
	private List<int> m_activeMaps = new List<int>();

	/// <summary>
	/// Seconds of simulated play, shown as the clock text.
	/// </summary>
	private float m_realPlayTime;
	/// <summary>
	/// Running sum of dt times the current move speed, so distance in map units; scaled by 100 into
	/// m_relativePlayTimeStep, and the step difference per tick is handed to the controller's
	/// ProcessJump.
	/// </summary>
	private float m_relativePlayTime;

	private int m_relativePlayTimeStep;
	private int m_lastPlayTimeStep;

	/// <summary>
	/// Total distance chopped off the scene so far, in map units; m_mapMaxView is the far end of
	/// the generated map on the same scale, and firstOffsetX is the right edge of the starting
	/// tiles. OnGameStep treats m_mapMaxView - m_mapWeight - m_stuckWeight + firstOffsetX as the
	/// ground still ahead.
	/// </summary>
	private float m_mapWeight;
	private float m_mapMaxView;
	private float firstOffsetX;

	/// <summary>
	/// Width in map units of the last window GenerateZoneMap placed.
	/// </summary>
	private float m_lastZoneSize;

	/// <summary>
	/// Seconds the pack must stay stuck before the holder starts sliding left to fake scrolling.
	/// </summary>
	private const float STUCK_DELAY_TIME = 0.2f;
	/// <summary>
	/// Accumulated stuck time; grows by dt while stuck and decays at twice dt afterwards.
	/// </summary>
	private float m_stuckFactor;
	/// <summary>
	/// Map units the holder is shifted left while stuck; converted to anchored units by multiplying
	/// by 120.
	/// </summary>
	private float m_stuckWeight;
	/// <summary>
	/// Base anchored x of m_objectHolder; -120 puts the map origin one unit right of the holder's
	/// left edge, and OnGameStep eases it back to -120 whenever it differs.
	/// </summary>
	private int m_centerX;

	List<string> m_wearingHatId = new List<string>();
	public List<string> WearingHatId { get => m_wearingHatId; set => m_wearingHatId = value; }

	List<string> m_equippedHatId = new List<string>();
	public List<string> EquippedHatIdx { get => m_equippedHatId; set => m_equippedHatId = value; }

	private List<SegmentObject> m_groundObject = new List<SegmentObject>();

	/// <summary>
	/// Vertical offset applied to the holder while m_shakeDuration is positive; both are reset to 0
	/// when the shake ends.
	/// </summary>
	private float m_shakeY;
	private float m_shakeDuration;

	/// <summary>
	/// Map weight at which the current stuck spell began; OnGameStep compares against it to decide
	/// how far the stuck factor may decay.
	/// </summary>
	private float m_beginStuckMapWeight;

	public int relativePlayTimeStep {
		get {
			return m_relativePlayTimeStep;
		}
	}

	public float mapWeight {
		get {
			return m_mapWeight;
		}
	}

	public float stuckWeight {
		get {
			return m_stuckWeight;
		}
	}

	/// <summary>
	/// Counts tunnels generated ahead of the pack (incremented by GenerateZoneMap), while
	/// m_realTunnelIdx counts tunnels actually reached (incremented by IncreaseSpeed). Generation
	/// speed uses the first and movement speed the second, and IncreaseSpeed acts only while they
	/// differ.
	/// </summary>
	private int m_tunnelIdx;
	private int m_realTunnelIdx;
	public int realTunnelIdx
	{
		get
		{
			return m_realTunnelIdx;
		}
	}


	/// <summary>
	/// Index into m_activeMaps for the zone whose level is being generated; also indexes
	/// zoneDataConfig.
	/// </summary>
	private int m_zoneIdx;
	public int zoneIdx
	{
		get
		{
			return m_zoneIdx;
		}
	}

	/// <summary>
	/// Number of height-map columns of the current level already turned into objects; when it
	/// reaches the height map length, GenerateZoneMap starts the next tunnel.
	/// </summary>
	private int m_levelSubStep;
	/// <summary>
	/// Tutorial progress: -1 before the first tutorial map, then 0 to 7 as each hint is shown and
	/// completed; several methods advance it when the matching event occurs.
	/// </summary>
	private int m_tutorialStep;
	/// <summary>
	/// Set when a zombie dies in a hole during tutorial step 2; while set, a hole passing behind
	/// the pack does not advance the tutorial, and OnReborn clears it.
	/// </summary>
	private bool m_flagTutorialDieInHole;
	private GameObject m_tutorialDieHole;

	private bool m_bHasBuffCard;
	public bool HasBuffCard
	{
		get
		{
			return m_bHasBuffCard;
		}
	}
	private int m_zoneStepIdx;

	/// <summary>
	/// Deaths since the last gain; SignalGainZombie zeroes it and EndGame uses it to size the
	/// second-chance reborn.
	/// </summary>
	public int countZombieDeath = 0;

	public int zombieInitCount;

	private List<GroundObject> listPreloadGround = new List<GroundObject>();

	private string m_lastLeaderInfo = string.Empty;

	/// <summary>
	/// MappingData runs first because it replaces uiInGame and btnLeaderBoard with the references
	/// held by DataInGame, which the next lines then read.
	/// </summary>
	private void Awake()
	{
		MappingData();
		ingameView = uiInGame.GetComponent<IngameView>();
		btnLeaderBoard.onClick.AddListener(ShowLeaderBoard);
		TrackingManager.Instance.InitTracking();
	}

	private GameStatisticData m_gameStatisticData = new GameStatisticData();

	public int TOTAL_THEMES = 6;

	/// <summary>
	/// True only when a debug layer exists and has god mode on; EndGame then reborns instead of
	/// ending the run.
	/// </summary>
	private bool IsGodMode
	{
		get
		{
			if(m_debugLayer != null)
			{
				return m_debugLayer.isGodMode;
			}
			return false;
		}
	}

	/// <summary>
	/// Order matters here: the theme prefab must be instantiated before the "Theme" tag search can
	/// find it, the controllers must exist before Reset points m_currentController at one, and
	/// Reset must fill m_activeMaps before EnterGame reads the zone name.
	/// </summary>
	void Start () {

		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		Canvas uiMultiRotate = GameObject.Find("Canvas_UI_MultiRotate").GetComponent<Canvas>();
		uiMultiRotate.renderMode = RenderMode.ScreenSpaceCamera;
		uiMultiRotate.worldCamera = camera;

		shopManager.Init();
		// Physics is stepped by hand: OnGameStep calls Physics2D.Simulate with its own fixed-slice
		// dt, so automatic simulation is turned off.
		Physics2D.autoSimulation = false;

		GameObjectPreloader.Fetch();
		AdsManager.Instance.InitAds();

		LoadAllTheme();
		themes = GameObject.FindGameObjectsWithTag("Theme");
		m_allControllers = new BaseController[(int) BonusType.Count];
		// Each slot is filled at its (int)BonusType index so OnGainBonus can swap controllers by
		// casting the bonus type.
		m_allControllers[(int) BonusType.None] = GameObject.Find("ZombieController").GetComponent<ZombieController>();
		m_allControllers[(int) BonusType.GiantZ] = GameObject.Find("GiantZController").GetComponent<GiantZController>();
		m_allControllers[(int) BonusType.Ninja] = GameObject.Find("NinjaController").GetComponent<NinjaController>();
		m_allControllers[(int) BonusType.Quarterback] = GameObject.Find("QuarterbackController").GetComponent<QuarterbackController>();
		m_allControllers[(int) BonusType.RiderZ] = GameObject.Find("RiderZController").GetComponent<RiderZController>();
		m_allControllers[(int) BonusType.Tsunami] = GameObject.Find("TsunamiController").GetComponent<TsunamiController>();
		m_allControllers[(int) BonusType.Balloons] = GameObject.Find("BalloonController").GetComponent<BalloonController>();
		m_allControllers[(int) BonusType.Dragon] = GameObject.Find("DragonController").GetComponent<DragonController>();
		m_allControllers[(int) BonusType.GoldZ] = GameObject.Find("GoldZController").GetComponent<GoldZController>();
		Reset();

		// Unity honours targetFrameRate only when vSyncCount is 0, so both are set together.
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;

		currentThemeBackgroundIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
		currentThemeGroundTileIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;

		var iapGroups = SIS.IAPManager.GetInstance().IAPs;
		// Cached hat group for GetHatIndex; items are matched by id within this group.
		hatGroup = iapGroups.Find(group => group.name == "HATSHOP");

		GetTheme();

		EnterGame();
	}

	/// <summary>
	/// Loads the Theme/Theme0 prefab from Resources and instantiates it under parentTheme at
	/// anchored zero. The clone's name ends in "(Clone)", which is what GetTheme matches on.
	/// </summary>
	public void LoadAllTheme()
	{
		var themePrefab = Resources.Load("Theme/Theme0",typeof(GameObject)) as GameObject;
		GameObject themeObj =  Instantiate(themePrefab, parentTheme.transform);
		themeObj.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	}

	GameObject[] themes;
	int currentThemeBackgroundIndex;
	int currentThemeGroundTileIndex;

	int increaseSpeedOffset = 0;

	/// <summary>
	/// Activates only the theme object named "Theme" + currentThemeBackgroundIndex + "(Clone)" and
	/// deactivates every other tagged theme; e.g. index 2 keeps "Theme2(Clone)". If none match, all
	/// are hidden and currentActiveTheme keeps its previous value, as it also does when the match
	/// has no ThemeValue. With resetTheme, both theme indexes are first reloaded from the profile
	/// and the starting tiles' scroll is reset.
	/// </summary>
	public void GetTheme(bool resetTheme = false)
	{
		if(resetTheme)
		{
			currentThemeBackgroundIndex = currentThemeGroundTileIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
			foreach(var item in firstGroundTiles)
            {
				item.ResetScroll();
            }
		}

		for (int i = 0; i < themes.Length; i++)
		{
			if(themes[i].name == "Theme" + currentThemeBackgroundIndex + "(Clone)")
			{
				themes[i].SetActive(true);
				var themeValue = themes[i].GetComponent<ThemeValue>();
				if(themeValue != null)
				{
					currentActiveTheme = themeValue;
				}
			} else
			{
				themes[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds run state from the saved profile and leaves the game in the ended state. It is
	/// called from Start, OnQuit and Exit, each time before EnterGame.
	/// </summary>
	private void Reset()
	{
		m_hasJoinTutorialMode =  m_bTutorialMode = !LocalPlayerProfile.Instance.gameData.HasDoneTutorial;
		m_tutorialStep = -1;

		m_bonusAlertText.gameObject.SetActive(false);

		m_birds[0].gameObject.SetActive(false);
		m_birds[1].gameObject.SetActive(false);

		m_brainCollected = 0;
		m_goldCollected = 0;

		// For bonus type i the four upgrade tiers sit at i * 4 to i * 4 + 3; the level is the last
		// tier of the unbroken bought prefix. Bought flags true, true, false, true give level 1; a
		// first tier not bought gives -1.
		for(int i = 0; i < m_bonusLevels.Length; i++)
		{
			int startIdx = i * 4;
			int currLevel = -1;
			for(int j = 0; j < 4; j++)
			{
				bool isBought = false;
				var marketInfo = DataConfigMrg.Instance.marketUpgradeInfos[startIdx + j];
				isBought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[startIdx + j];
				if(isBought)
				{
					currLevel = j;
				} else
				{
					break;
				}
			}
			m_bonusLevels[i] = currLevel;
		}

		var zoneParamList = DataConfigMrg.Instance.zoneParams;
		m_activeMaps.Clear();

		// Every owned theme index is added; every unowned index below TOTAL_THEMES is added as
		// well, whether or not the debug layer asks for full maps. With TOTAL_THEMES 6 and eight
		// entries, indexes 0 to 5 are always active and 6 and 7 only when owned.
		var ownThemes = LocalPlayerProfile.Instance.gameData.ownThemes;
		LoggerUtils.Log(ownThemes.Length);
		for (int i = 0; i < ownThemes.Length; i++) {
			if (ownThemes[i])
			{
				m_activeMaps.Add(i);
			} else if (m_debugLayer != null && m_debugLayer.isFullMapActive)
			{
				if (i < TOTAL_THEMES)
					m_activeMaps.Add(i);
			}else {
				if (i < TOTAL_THEMES)
					m_activeMaps.Add(i);
			}
		}
		m_zoneIdx = 0;

		// Starting at -1 makes the first GenerateZoneMap increment produce tunnel 0, which is the
		// one-unit tunnel into zone 0.
		m_tunnelIdx = -1;
		m_realTunnelIdx = 0;

		// Ended means IsPlaying is false, which CreateInitZombie needs in order to rebuild the
		// pack, and UpdateTimeScale keeps time at 1 so menus animate.
		m_bEnded = true;
		m_bHasBuffCard = false;

		m_playButton.gameObject.SetActive(true);
		m_ufoObject.gameObject.SetActive(false);
		m_currentController = m_allControllers[(int) BonusType.None];

		m_markStarterItems = new bool[m_starterItems.Length];
		GetTheme(true);
	}

	internal void EndMission()
	{
		m_hasWinMission = true;
	}

	public void EndTutorial()
	{
		m_bTutorialMode = false;
		LocalPlayerProfile.Instance.gameData.HasDoneTutorial = true;
	}

	/// <summary>
	/// Tutorial runs always act as upgrade level 2; otherwise the stored level from -1 to 3 is
	/// returned.
	/// </summary>
	public int GetBonusLevel(BonusType bonusType)
	{
		if(m_bTutorialMode)
		{
			return 2;
		}

		return m_bonusLevels[(int) bonusType];
	}

	/// <summary>
	/// Spends one stored item from the slot, saves the profile, marks the slot for this run and
	/// disables its button. A slot with no stock left does nothing.
	/// </summary>
	public void OnUseComsumeObject(int slot)
	{
		int count = LocalPlayerProfile.Instance.gameData.consumeObjects[slot];
		if(count <= 0)
		{
			return;
		}
		LocalPlayerProfile.Instance.gameData.consumeObjects[slot] -= 1;
		LocalPlayerProfile.Instance.SaveCommonData(false);
		m_markStarterItems[slot] = true;

		var button = m_starterItems[slot].button;
		button.interactable = false;

		m_starterItems[slot].Setup(slot);
	}

	private bool m_bPausing;
	private bool m_bBusing;
	/// <summary>
	/// Playing means neither paused nor ended; OnGameStep runs only while this holds and the bonus
	/// transition is not holding objects.
	/// </summary>
	public bool IsPlaying
	{
		get
		{
			return !m_bPausing && !m_bEnded;
		}
	}

	private int isPlayGameCount = 0;

	/// <summary>
	/// Tutorial runs hide the mission progress panel; normal runs show it.
	/// </summary>
	public void CheckStatusMissionProgress()
    {
		if(m_bTutorialMode)
        {
			uiInGame.GetComponent<IngameView>().ShowMissionProgress(false);
        }
		else
        {
			uiInGame.GetComponent<IngameView>().ShowMissionProgress(true);
        }
    }

	/// <summary>
	/// Starts a run from the state EnterGame prepared: mission tracking and music are reset, the
	/// starting pack is unfrozen, the first ground window is generated and only then is the run
	/// marked not ended and unpaused.
	/// </summary>
	public void PlayGame()
	{
		Singleton<MissionTargetManager>.Instance.TimeCount = 0;
		Singleton<MissionTargetManager>.Instance.ShowMissionTarget();
		Singleton<MissionTargetManager>.Instance.ShowIconMission();
		Singleton<MissionTargetManager>.Instance.UpdateIngameMissionProgress();
		MusicManager.instance.RunSoundIG();
		bonusCheckMission = BonusType.None;
		m_hasWinMission = false;

		if(!m_bTutorialMode)
		{
			ingameView.ShowPanelTarget(1);
		}

		if(m_ufoObject == null)
		{
			m_ufoObject = FindObjectOfType<UFOObject>();
		}

		// Mission progress
        CheckStatusMissionProgress();
		BackBtnManager.Instance.isEndGame = false;

		m_warningIcon.SetActive(false);

		foreach(var z in m_initZombieList)
		{
			z.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
			// With starter item 1, each starting zombie also triggers a gain, adding one zombie
			// per starting zombie to the pack.
			if(m_markStarterItems[1])
			{
				SignalGainZombie(z.mapPos);
			}
		}

		// The right edge of the starting tiles, in anchored units, is the largest
		// anchoredPosition.x + sizeDelta.x; e.g. a tile at 600 with width 480 gives 1080, or 9 map
		// units, and generated ground is placed from there on.
		float firstOffsetX = Single.MinValue;
		foreach (var item in firstGroundTiles)
		{
			item.StopScroll();
			var trans = item.GetComponent<RectTransform>();
			var point = trans.anchoredPosition + trans.sizeDelta;
			if (point.x > firstOffsetX) {
				firstOffsetX = point.x;
			}
		}
		this.firstOffsetX = firstOffsetX / 120f;

		m_groundTransition.gameObject.SetActive(false);
		m_bIsZoneLoading = false;

		m_levelSubStep = 0;
		m_tunnelIdx = -1;
		m_rebornBuffDuration = 0f;

		m_workingLevelConfig.Clear();
		HideTransitionTheme();
		// Generation runs before m_bEnded is cleared, so the chop in QuerryAndChop cannot move
		// anything while the first window is being laid.
		GenerateZoneMap(this.firstOffsetX);

		hasShowSecondChance = false;
		m_bEnded = false;
		m_bPausing = false;
		m_bBusing = false;
		UpdateTimeScale();

		TrackingManager.Instance.sendTracking( "Start Round");
		TrackingManager.Instance.sendTrackingGAProgression(GameAnalyticsSDK.GAProgressionStatus.Start, "Round");

		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.PLAYER_PLAY_GAME, DateTime.UtcNow);

		LocalStatisticsTracker.Instance.sessionData.ResetSession();
		Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_S, null);
		Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_METER, null);
		LoggerUtils.LogError(LocalStatisticsTracker.Instance.sessionData.InfoString());
		LoggerUtils.LogError(LocalStatisticsTracker.Instance.trackingData.dialyMissionData.InfoString());
	}

	/// <summary>
	/// Returns the game to a fresh pre-run state: pools, spawn counters and group bookkeeping are
	/// emptied so new group ids start at 0 again, the holder is recentred, birds and the starting
	/// pack are set up, and the run is left paused.
	/// </summary>
	public void EnterGame()
	{
		m_hasJoinTutorialMode = m_bTutorialMode = !LocalPlayerProfile.Instance.gameData.HasDoneTutorial;
		m_tutorialStep = -1;
		HideAllTut();

		foreach (var item in firstGroundTiles)
		{
			item.ResetScroll();
		}

		m_gameStatisticData.Reset();

		// m_realTunnelIdx is 0 after Reset, so this shows the name of the first active zone.
		var param = DataConfigMrg.Instance.zoneParams[ m_activeMaps[m_realTunnelIdx] ];
		m_zoneNameText.text = param.Name;

		m_playButton.gameObject.SetActive(false);
		m_ufoObject.gameObject.SetActive(false);

		GameObjectPreloader.ClearAll();
		m_activeObjects.Clear();

		m_activeGroundObjets.Clear();
		m_initZombieList.Clear();

		// Spawn ids restart at 0 for each run; m_objectsGroupId restarts with the group lists so
		// that a group id stays equal to its index in m_processGroups and m_memberGroups.
		HumanObject.s_lastSpawnId = 0;
		VehicleObject.s_lastSpawnId = 0;
		HoleObject.s_lastSpawnId = 0;
		m_objectsGroupId = 0;
		m_processGroups.Clear();
		m_memberGroups.Clear();

		m_currentBonusType = BonusType.None;
		m_bonusDuration = -1;

		m_mapWeight = 0f;
		m_mapMaxView = 0f;
		m_zoneStepIdx = 0;

		m_groundTransition.gameObject.SetActive(false);
		m_bIsZoneLoading = false;

		m_relativePlayTime = 0f;
		m_realPlayTime = 0f;

		m_relativePlayTimeStep = 0;
		m_lastPlayTimeStep = 0;

		m_stuckFactor = 0f;
		m_stuckWeight = 0f;
		m_centerX = -120;
		m_beginStuckMapWeight = 0f;

		m_shakeY = 0f;
		m_shakeDuration = 0f;

		// Pivot x 0 with anchored x m_centerX places map x 0 at -120 anchored units, where
		// OnGameStep keeps it.
		m_objectHolder.pivot = new UnityEngine.Vector2(0f, 0.25f);
		m_objectHolder.anchoredPosition = new UnityEngine.Vector2((float) m_centerX, m_shakeY);

		UpdateEquippedHats();

		// A saved bird id of -1 means no bird in that slot; otherwise the bird is set up with that
		// id.
		if(LocalPlayerProfile.Instance.gameData.equipedBird0 == -1)
		{
			m_birds[0].gameObject.SetActive(false);
		} else
		{
			m_birds[0].Setup( LocalPlayerProfile.Instance.gameData.equipedBird0 );
		}

		if(LocalPlayerProfile.Instance.gameData.equipedBird1 == -1)
		{
			m_birds[1].gameObject.SetActive(false);
		} else
		{
			m_birds[1].Setup( LocalPlayerProfile.Instance.gameData.equipedBird1 );
		}

		CreateInitZombie();

		m_goldCollected = 0;
		m_goldCollectedText.text = string.Format("{0}", m_goldCollected);

		m_txtHighScore.text = LocalPlayerProfile.Instance.gameData.LastHighestBrain.ToString("N0", new System.Globalization.CultureInfo("en-US"));
		m_bPausing = true;
		m_bBusing = false;
		UpdateTimeScale();

		var panelBlack = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.PanelBlack);

		int year = LocalStatisticsTracker.Instance.trackingData.playerData.lastPlayTime.Year;
		// The first entry of a player who has not done the tutorial skips the main menu and starts
		// the run as soon as the in-game view is shown; isPlayGameCount is only raised there, so
		// later entries go to the menu.
		if(isPlayGameCount <= 0 && LocalPlayerProfile.Instance.gameData.HasDoneTutorial == false)
		{
			Singleton<ViewManager>.Instance.SwitchView(ViewIndex.InGame, false, ()=>
			{
				PlayGame();
				isPlayGameCount++;
				Singleton<DialogManager>.Instance.HideDialog(panelBlack);
			});
		} else {
			UIIAP iap = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.IAP).GetComponent<UIIAP>();
			iap.InitIAP();
			Singleton<ViewManager>.Instance.SwitchView(ViewIndex.MainMenu, false, ()=>
			{
				Singleton<DialogManager>.Instance.HideDialog(panelBlack);
				Singleton<BoostControl>.Instance.LoadBoost();
			});
		}
	}

	/// <summary>
	/// Restarts the run after a death: any bonus is ended so the pack returns to the base
	/// controller, the UFO is placed at (-3, 2.5) carrying birdReborn zombies, and the ground ahead
	/// is made safe. With the default -1, birdReborn is 2 plus the pack upgrade level, e.g. level
	/// -1 gives 1 and level 2 gives 4.
	/// </summary>
	public bool OnReborn(int birdReborn = -1, bool bInvisible = true)
	{
		if(birdReborn == -1)
		{
			birdReborn = 1 + (m_bonusLevels[(int) BonusType.None] + 1);
		}

		if(m_currentBonusType != BonusType.None)
		{
			OnEndBonus();
		}
		bonusCheckMission = BonusType.None;
		m_stuckFactor = 0f;
		// The pending stuck offset is applied to the objects before it is zeroed, so they don't
		// jump when the holder snaps back to center; the run is no longer ended, or the chop
		// would do nothing. m_mapWeight moves with the chop, as in the tick, so the next segment
		// joins the moved ground without a gap.
		m_bEnded = false;
		m_mapWeight += m_stuckWeight;
		QuerryAndChop(m_stuckWeight);

		if(m_tutorialStep == 2)
		{
			m_flagTutorialDieInHole = false;
		}

		// Gives two seconds of reborn protection; OnGameStep counts it down only once the UFO is
		// gone, and FixObjectInGround uses it to lift sunken objects.
		m_rebornBuffDuration = 2f;
		m_stuckWeight = 0f;
		m_shakeDuration = 0f;
		m_shakeY = 0f;


		m_objectHolder.anchoredPosition = new UnityEngine.Vector2((float) m_centerX, m_shakeY);

		m_ufoObject.Setup(birdReborn, 1, bInvisible);
		m_ufoObject.SetMapPos(new Vector2(-3, 2.5f));

		MakeSafeNextArea();

		return true;
	}

	/// <summary>
	/// Clears danger just ahead after a reborn or a bonus ends. The safe width is m_levelSubStep +
	/// 2 + 2 * current speed, e.g. 20 columns placed at speed 3 gives 28. Every active bomb is
	/// exploded, each active hole with x in [-5, 28) gets a filler buffer below it at -4.8 of the
	/// same size, and level entries with MapX below that width are defused before they are placed.
	/// </summary>
	public void MakeSafeNextArea()
	{
		float hWeight = m_levelSubStep + 2 + 2f * GetCurrenMoveXSpeed();
		List<BombObject> bombs = new List<BombObject>();

		GameObjectPreloader.QueryActivated(ref bombs);
		foreach(var bomb in bombs)
		{
			bomb.Explosion();
		}

		List<HoleObject> holes = new List<HoleObject>();
		GameObjectPreloader.QueryActivated(ref holes);
		foreach(var hole in holes)
		{
			if(hole.mapPos.x < -5 || hole.mapPos.x >= hWeight)
			{
				continue;
			}

			var groundBuffer = SpawnGameObject<GroundBufferObject>();
			groundBuffer.SetMapPos(new Vector2(hole.mapPos.x, -4.8f));
			groundBuffer.SetSize(hole.mapSize);
			groundBuffer.Setup();
		}

		// Entries already placed keep hasPlacedOnMap, so GenerateZoneMap never revisits them and
		// changing their type here only affects entries not yet on the map.
		foreach(var oInfo in m_workingLevelConfig.PlacementObjects)
		{
			if(oInfo.MapX >= hWeight)
			{
				continue;
			}

			// Low ground pieces (MapY below -1) are dropped; holes become flat ground at height 0;
			// bombs, races and vehicles are dropped.
			if(oInfo.ObjectType == ObjectType.Ground && oInfo.MapY < -1)
			{
				oInfo.ObjectType = ObjectType.None;
				continue;
			}

			if(oInfo.ObjectType == ObjectType.Bomb ||
				oInfo.ObjectType == ObjectType.CarRace ||
				oInfo.ObjectType == ObjectType.PlaneRace ||
				oInfo.ObjectType == ObjectType.Vehicle ||
				oInfo.ObjectType == ObjectType.Hole
				)
			{
				if(oInfo.ObjectType == ObjectType.Hole)
				{
					oInfo.ObjectType = ObjectType.Ground;
					oInfo.MapY = 0;
				} else
				{
					oInfo.ObjectType = ObjectType.None;
				}
			}
		}
	}

	/// <summary>
	/// Returns the active hole whose centre is nearest map x 0, where the pack's lead runs; e.g.
	/// centres at -0.5 and 3 pick the first. Returns null when no hole is active.
	/// </summary>
	private HoleObject FindKillerHole(Vector2 deathPos)
	{
		List<HoleObject> holes = new List<HoleObject>();
		float dist = 0f;
		int id = -1;
		GameObjectPreloader.QueryActivated(ref holes);
		for(int i = 0; i < holes.Count; i++)
		{
			Vector2 holeCenter = holes[i].mapPos + holes[i].mapSize / 2f;
			if(id == -1 || dist > Mathf.Abs(holeCenter.x))
			{
				id = i;
				dist = Mathf.Abs(holeCenter.x);
			}
		}

		if(id != -1)
		{
			return holes[id];
		}

		return null;
	}

	private MilestoneObject FindHoldingTunnel()
	{
		List<MilestoneObject> milestones = new List<MilestoneObject>();

		for(int i = 0; i < milestones.Count; i++)
		{
			if(milestones[i].mapPos.x < 0)
			{
				if(milestones[i].mapPos.x + milestones[i].mapSize.x > 0)
				{
					return milestones[i];
				}
			}

		}

		return null;
	}

	/// <summary>
	/// Clears this run's starter marks, hides each starter item the player owns none of, and
	/// returns true when at least one item is in stock.
	/// </summary>
	public bool CheckBuffAndEnterGame()
	{
		m_bHasBuffCard = false;
		for(int i = 0; i < m_starterItems.Length; i++) {
			m_markStarterItems[i] = false;
			int ownsCount = LocalPlayerProfile.Instance.gameData.consumeObjects[i];
			if(ownsCount <= 0)
			{
				m_starterItems[i].gameObject.SetActive(false);
			} else
			{
				m_bHasBuffCard = true;
			}
		}

		if(m_bHasBuffCard)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Quits only a run still in progress; the m_bEnded guard makes a second call do nothing. The
	/// run is then rebuilt through Reset and EnterGame.
	/// </summary>
	public void OnQuit()
	{
		if(m_bEnded)
		{
			return;
		}
		m_bEnded = true;
		Reset();
		EnterGame();
	}
	/// <summary>
	/// Handles the pack being wiped out. Tutorial and god mode reborn straight away (1, 2 or 4
	/// birds by tutorial step; 1 in god mode). Otherwise the first death of the run offers a second
	/// chance and a later death shows either a target notice or the results.
	/// </summary>
	public void EndGame(bool bWin)
	{
		if(m_bTutorialMode)
		{
			if(m_tutorialStep < 1) {
				OnReborn(1);
			} else if(m_tutorialStep < 3) {
				OnReborn(2);
			} else {
				OnReborn(4);
			}
			return;
		}

		if(IsGodMode)
		{
			OnReborn(1);
			return;
		}

		// Prevents handling the same end twice, since OnGameStep calls this every step while the
		// pack is empty.
		if(m_bEnded)
		{
			return;
		}
		m_bEnded = true;

		if(m_gameStatisticData.m_lastDeathReason == DeathReason.Hole)
		{
			var dropingHole = FindKillerHole(Vector2.zero);
		}

		if(!hasShowSecondChance)
		{
			hasShowSecondChance = true;

			Singleton<BoostControl>.Instance.SaveBoost();

			var secondChance = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Second_Chance);
			// Reborn size is half the deaths since the last gain, at least 1; e.g. 7 deaths give
			// 3, 1 death gives 1.
			int zombieAmount = 1;
			if(countZombieDeath >= 2) {
				zombieAmount = countZombieDeath / 2;
			}
			secondChance.GetComponent<UISecondChance>().ZombieAmountReborn = zombieAmount;

			countZombieDeath = 0;

			bool isFinish = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.isFinish;
			// The second-chance dialog is skipped when returning from the in-game menu or when the
			// mission is already finished.
			if(!isBackFromIGM && !isFinish)
			{
				Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Second_Chance);
				MusicManager.instance.PlaySound(MusicManager.instance.timerMusic);
			}

			MusicManager.instance.StopSoundBonus();
		} else
		{
			bool isFinish = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.isFinish;
			if(!isFinish)
			{
				MusicManager.instance.StopSoundBonus();
				int currentTarget = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.currentTarget;
				// When at least one target was passed, a notice shows currentTarget - 1 and then
				// the win fade; otherwise the results are shown after Exit has stored this run's
				// totals.
				if (currentTarget > 1) {
					ingameView.ShowNotify(
						() => Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.FadeWin, null, true),
						"YOU REACHED " + (currentTarget-1) + " TARGET");
				} else if (currentTarget <= 1) {
					// SHOW FADE TO RESULT
					MusicManager.instance.StopSoundBonus();
					MusicManager.instance.MuteAll();
					MusicManager.instance.RunSoundResult();
					var uIResult = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Result).GetComponent<UIResult>();
					uIResult.currentMissionFailed = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget;
					Exit();
					Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Result);
				}
			}
		}

		UpdateTimeScale();
	}

	/// <summary>
	/// Adds the end-of-run brain bonus, writes brains and gold into the profile's result data, runs
	/// Reset and closes the second-chance dialog. Reset leaves the game ended, so the caller must
	/// call EnterGame to prepare another run.
	/// </summary>
	public void Exit()
	{
		m_brainCollected += GetExtraEndGameBrain();

		m_brainCollectedText.text = string.Format("{0}", m_brainCollected);
		LocalPlayerProfile.Instance.gameResultData.HaveData = true;
		LocalPlayerProfile.Instance.gameResultData.BrainCollected = m_brainCollected;
		LocalPlayerProfile.Instance.gameResultData.GoldCollected = m_goldCollected;
		Reset();
		Singleton<BoostControl>.Instance.SaveBoost();

		var viewInGame = Singleton<ViewManager>.Instance.FindView(ViewIndex.InGame);
		Singleton<BackBtnManager>.Instance.RemoveLstBack(viewInGame);

		var secondChance = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Second_Chance);
		Singleton<DialogManager>.Instance.HideDialog(secondChance);
		TrackingManager.Instance.sendTrackingGAProgression(GameAnalyticsSDK.GAProgressionStatus.Complete, "Round", LocalPlayerProfile.Instance.gameResultData.BrainCollected);
		TrackingManager.Instance.sendTracking( "Complete Round", LocalPlayerProfile.Instance.gameResultData.BrainCollected );

		LocalStatisticsTracker.Instance.Save();
		LoggerUtils.LogError(LocalStatisticsTracker.Instance.sessionData.InfoString());
		LoggerUtils.LogError(LocalStatisticsTracker.Instance.trackingData.dialyMissionData.InfoString());
	}

	/// <summary>
	/// Tears down the current run and prepares a new one. Exit runs Reset, EnterGame rebuilds the
	/// menu state, and m_bEnded is cleared only after both so the new pre-run state is not marked
	/// ended.
	/// </summary>
	public void ResetGame()
	{
		Singleton<MissionTargetManager>.Instance.TimeCountBonus = 0;
		Singleton<MissionTargetManager>.Instance.isStop = true;
		m_playButton.gameObject.SetActive(false);
		m_ufoObject.gameObject.SetActive(false);

		GameObjectPreloader.ClearAll();
		m_activeObjects.Clear();

		m_activeGroundObjets.Clear();

		Exit();

		currentThemeBackgroundIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
		currentThemeGroundTileIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;

		if(!Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.isFinish)
		{
			Singleton<MissionTargetManager>.Instance.UpdateIngameMissionProgress();
		}
		EnterGame();
		isBackFromIGM = false;
		m_bEnded = false;
	}

	/// <summary>
	/// Looks up the pool entry "VehicleObject_" + skinIdx and parents it under the holder without
	/// keeping its world position; returns null if the pool has no such object or the object is not
	/// a VehicleObject.
	/// </summary>
	public VehicleObject SpawnVehicleObject(int skinIdx)
	{
		var nObject = GameObjectPreloader.SpawnGameObject( string.Format("VehicleObject_{0}", skinIdx) );
		if(nObject != null)
		{
			nObject.transform.SetParent(m_objectHolder.transform, false);
			return nObject as VehicleObject;
		}
		return null;
	}

	/// <summary>
	/// Picks the pool by typeof(T).FullName, which equals the case labels only for types outside
	/// any namespace. Zombies and humans take any skin; listed types use their own pool; anything
	/// else logs and returns null. The spawn is parented to the holder with local values kept.
	/// </summary>
	public T SpawnGameObject<T>() where T : BaseObject
	{
		BaseObject nObj = null;
		string objTypeName = typeof(T).FullName;
		switch(objTypeName)
		{
			case "ZombieObject":
			case "HumanObject":
				nObj = GameObjectPreloader.SpawnGameObjectWithAnySkin(objTypeName);
				break;
			case "MovingCar":
			case "BombObject":
			case "DiamondObject":
			case "NinjaObject":
			case "DragonObject":
			case "QuarterbackObject":
			case "RiderZObject":
			case "TsunamiObject":
			case "BalloonObject":
			case "GoldZObject":
			case "BonusObject":
			case "GroundBufferObject":
			case "HoleObject":
			case "GroundObject":
			case "GiantZObject":
				nObj = GameObjectPreloader.SpawnGameObject(objTypeName);
				break;
			default:
				LoggerUtils.LogErrorFormat("no have [{0}] in preloads resource", objTypeName);
				break;
		}

		if(nObj != null)
		{
			nObj.transform.SetParent(m_objectHolder.transform, false);
			return nObj as T;
		}
		return null;
	}

	/// <summary>
	/// Spawns a group of diamonds at mapPos offsets and registers the group under the next group
	/// id. Type 0 is an L of nine points 0.5 apart; type 1 is a seven-point arc; any other type
	/// copies a random or given prefab layout.
	/// </summary>
	public void CreateGoldGroup(int groupType, Vector2 mapPos, int diamondGroupIndx = -1)
	{
		List<Vector2> memberPointList = new List<Vector2>();

		if(groupType == 0)
		{
			float dt = 0.5f;
			memberPointList.Add(new Vector2(0f * dt, 2f * dt));
			memberPointList.Add(new Vector2(0f * dt, 3f * dt));
			memberPointList.Add(new Vector2(0f * dt, 4f * dt));
			memberPointList.Add(new Vector2(0f * dt, 5f * dt));
			memberPointList.Add(new Vector2(0f * dt, 6f * dt));
			memberPointList.Add(new Vector2(1f * dt, 6f * dt));
			memberPointList.Add(new Vector2(2f * dt, 6f * dt));
			memberPointList.Add(new Vector2(3f * dt, 6f * dt));
			memberPointList.Add(new Vector2(4f * dt, 6f * dt));
		} else if(groupType == 1)
		{
			for(int i = 0; i < 7; i++)
			{
				// u goes 0 to 1, so x goes 0.5 to 2.5 and height * 1.5 peaks at u 0.5: 1.125 at
				// the ends, 1.5 in the middle.
				float u = i / 6f;
				float height = 0.75f + 1f * (0.25f - (u - 0.5f) * (u - 0.5f));
				memberPointList.Add(new Vector2( 0.5f + u * 2f, height * 1.5f));
			}
		} else
		{
			if(diamondGroupIndx == -1)
			{
				diamondGroupIndx = GLRandom.Range(0, Diamond_Group.Count);
			}

			GameObject diamondGroup = CFX_SpawnSystem.GetNextObject(Diamond_Group[diamondGroupIndx], true);

			int totalChild = diamondGroup.transform.childCount;

			float dt = 0.5f;
			for (int i = 0; i < totalChild; i++) {
				// Child positions are in anchored units; dividing by 120 gives map units, e.g. a
				// child at (240, 60) becomes (2, 0.5) and then (2, 1) after the 0.5 lift.
				Vector3 vec = diamondGroup.transform.GetChild(i).localPosition / 120f;
				vec.y += dt;
				memberPointList.Add(vec);
			}
			diamondGroup.SetActive(false);
		}

		for(int i = 0; i < memberPointList.Count; i++)
		{
			var nObject = SpawnGameObject<DiamondObject>();
			nObject.InitAnim();
			nObject.groupId = m_objectsGroupId;
			nObject.HasGone = false;
			nObject.SetMapPos(mapPos + memberPointList[i]);
		}
		// The group's processed count starts at 0 and its member count is the number spawned; both
		// lists are indexed by group id.
		m_objectsGroupId++;
		m_processGroups.Add(0);
		m_memberGroups.Add(memberPointList.Count);
	}

	/// <summary>
	/// Tutorial height maps: step 2 is twelve columns whose first two are -1 (a hole), step 6 is
	/// thirty flat columns, every other step twelve flat columns.
	/// </summary>
	private List<int> GenerateTutorialMap()
	{
		List<int> heightMap = new List<int>();
		if(m_tutorialStep == 2)
		{
			ShowTut(2);
			for(int i = 0; i < 12; i++) {
				heightMap.Add( i <= 1 ? -1 : 0 );
			}
		} else if(m_tutorialStep == 6)
		{
			for(int i = 0; i < 30; i++) {
				heightMap.Add( 0 );
			}
		} else
		{
			for(int i = 0; i < 12; i++) {
				heightMap.Add( 0 );
			}
		}

		return heightMap;
	}

	/// <summary>
	/// Builds the single scripted setup for the current tutorial step. Count means human count for
	/// humans, skin index for vehicles, bomb count for bombs and a BonusType value for bonuses;
	/// step 6 places a plane, a tank, four bombs and two race cars along thirty columns.
	/// </summary>
	private List<PlacementObjectInfo> GenerateTutorialObjects()
	{
		List<PlacementObjectInfo> placementObjects = new List<PlacementObjectInfo>();
		if(m_tutorialStep == 0) {
			PlacementObjectInfo placeInfo = new PlacementObjectInfo();
			placeInfo.ObjectType = ObjectType.Human;
			placeInfo.Count = 1;
			placeInfo.SizeX = 1;
			placeInfo.SizeY = 1;
			placeInfo.MapX = 0;
			placeInfo.MapY = 0;
			placementObjects.Add(placeInfo);
		} else if(m_tutorialStep == 1 || m_tutorialStep == 4) {
			PlacementObjectInfo placeInfo = new PlacementObjectInfo();
			placeInfo.ObjectType = ObjectType.Vehicle;
			if(m_tutorialStep == 1)
			{
				placeInfo.Count = 3;
			} else
			{
				placeInfo.Count = 3;
			}
			// For vehicles, Count doubles as the index into GameDefines.VEHICLE_ZONES that gives
			// the footprint.
			placeInfo.SizeX = GameDefines.VEHICLE_ZONES[placeInfo.Count].x;
			placeInfo.SizeY = GameDefines.VEHICLE_ZONES[placeInfo.Count].y;
			placeInfo.MapX = 0;
			placeInfo.MapY = 0;
			placementObjects.Add(placeInfo);
		} else if(m_tutorialStep == 3) {
			PlacementObjectInfo placeInfo = new PlacementObjectInfo();
			placeInfo.ObjectType = ObjectType.Human;
			placeInfo.Count = 2;
			placeInfo.SizeX = 2;
			placeInfo.SizeY = 1;
			placeInfo.MapX = 0;
			placeInfo.MapY = 0;
			placementObjects.Add(placeInfo);
		} else if(m_tutorialStep == 5) {
			PlacementObjectInfo placeInfo = new PlacementObjectInfo();
			placeInfo.ObjectType = ObjectType.Bonus;
			placeInfo.Count = 3;
			placeInfo.SizeX = 1;
			placeInfo.SizeY = 1;
			placeInfo.MapX = 0;
			placeInfo.MapY = 1;
			placementObjects.Add(placeInfo);
		} else if(m_tutorialStep == 6)
		{
			{
				PlacementObjectInfo placeInfo = new PlacementObjectInfo();
				placeInfo.ObjectType = ObjectType.Vehicle;
				placeInfo.Count = VehicleTypeToId(VehicleType.AIR_PLANE);
				placeInfo.SizeX = GameDefines.VEHICLE_ZONES[placeInfo.Count].x;
				placeInfo.SizeY = GameDefines.VEHICLE_ZONES[placeInfo.Count].y;
				placeInfo.MapX = 2;
				placeInfo.MapY = 0;
				placementObjects.Add(placeInfo);
			}

			{
				PlacementObjectInfo placeInfo = new PlacementObjectInfo();
				placeInfo.ObjectType = ObjectType.Vehicle;
				placeInfo.Count = VehicleTypeToId(VehicleType.TANK);
				placeInfo.SizeX = 10;
				placeInfo.SizeY = 1;
				placeInfo.MapX = 7;
				placeInfo.MapY = 0;
				placementObjects.Add(placeInfo);
			}

			{
				PlacementObjectInfo placeInfo = new PlacementObjectInfo();
				placeInfo.ObjectType = ObjectType.Bomb;
				placeInfo.Count = 4;
				placeInfo.SizeX = 2;
				placeInfo.SizeY = 1;
				placeInfo.MapX = 10;
				placeInfo.MapY = 0;
				placementObjects.Add(placeInfo);
			}

			{
				PlacementObjectInfo placeInfo = new PlacementObjectInfo();
				placeInfo.ObjectType = ObjectType.CarRace;
				placeInfo.Count = 1;
				placeInfo.SizeX = 10;
				placeInfo.SizeY = 1;
				placeInfo.MapX = 17;
				placeInfo.MapY = 0;
				placementObjects.Add(placeInfo);
			}

			{
				PlacementObjectInfo placeInfo = new PlacementObjectInfo();
				placeInfo.ObjectType = ObjectType.CarRace;
				placeInfo.Count = 1;
				placeInfo.SizeX = 10;
				placeInfo.SizeY = 1;
				placeInfo.MapX = 22;
				placeInfo.MapY = 0;
				placementObjects.Add(placeInfo);
			}
		}
		return placementObjects;
	}

	private bool m_bIsZoneLoading;
	private int m_objectsGroupId;
	/// <summary>
	/// Length of the last simulated slice; MaxChop, QuerryAndChop and FixObjectInGround all scale
	/// by it.
	/// </summary>
	public float m_dtGameTime;
	/// <summary>
	/// Unsimulated time carried between frames; OnGameStep consumes it in 0.005 s slices.
	/// </summary>
	private float m_pendingGameTime;

	/// <summary>
	/// Fills m_workingLevelConfig with the next level: a debug map if one is loaded, otherwise a
	/// resource file chosen by zone and tunnel, or a random map when that file is missing. Bonus
	/// and vehicle entries are then resolved and terrain is rebuilt from the height map.
	/// </summary>
	private void LoadLevelMap()
	{
		// load for debug map
		if(m_debugLayer != null && m_debugLayer.LoadDebugMap(m_workingLevelConfig))
		{
			LoadGroundInfoFromHeightMap();
			return;
		}

		List<int> heightMapInfo = null;

		// Gap width that LoadGroundInfoFromHeightMap bridges, taken as the next speed cut to an
		// int, e.g. 5.15 gives 5.
		int minBombWidth = (int) GetNextMoveXSpeed();
		LevelConfig rLevelConfig = null;

		var zoneParam = DataConfigMrg.Instance.zoneParams[ m_activeMaps[m_zoneIdx] ];
		int tunnelIdx = m_tunnelIdx;
		if(m_activeMaps.Count > 1)
		{
			// Scales the tunnel count to the theme range with integer division: tunnel 3 with 4
			// active maps gives 3 * 6 / 3 = 6; with 7 active maps it gives 3.
			tunnelIdx = m_tunnelIdx * TOTAL_THEMES / (m_activeMaps.Count - 1);
		}

		string tunnelIdxStr = tunnelIdx.ToString();
		string typeMap = "a";
		try {
			if(m_zoneIdx < zoneDataConfig.Count)
			{
				UIZoneData zoneData = zoneDataConfig[m_zoneIdx];

				UIZoneData.Tunnel_Config tunnelConfig = zoneData.tunnelConfig;
				// A tunnel key not in the zone config falls back to the largest numeric key
				// present, e.g. keys "1", "2", "4" and a wanted "6" give "4". Keys that fail to
				// parse count as 0.
				if(!tunnelConfig.ContainsKey(tunnelIdxStr))
				{
					int zonesCount = tunnelConfig.Count;
					int tunnelConfigMaxValue = Int32.MinValue;
					int tunnelKey = 0;
					for (int i = 0; i < zonesCount; i++)
					{
						Int32.TryParse( tunnelConfig.ElementAt(i).Key, out tunnelKey);
						if(tunnelKey > tunnelConfigMaxValue)
						{
							tunnelConfigMaxValue = tunnelKey;
						}
					}
					tunnelIdxStr = tunnelConfigMaxValue.ToString();
				}

				List<string> typeTunnel = tunnelConfig[tunnelIdxStr].ToList();
				// One variant name is drawn at random from those listed for the key; if anything
				// in the lookup throws, the error is logged and the variant stays "a".
				typeMap = typeTunnel[GLRandom.Range(0, typeTunnel.Count)];
			}
		} catch {
			LoggerUtils.LogError("Loading Error");
		}

		// The path is LEVEL_WORKING_DIR, the zone's id name, the tunnel key and the variant joined
		// by underscores.
		string path = string.Format("{0}{1}_{2}_"+typeMap, GameDefines.LEVEL_WORKING_DIR, zoneParam.GetIdName(), tunnelIdxStr);
		nameMap.gameObject.SetActive(false);

		// Read map from resource
		rLevelConfig = DataConfigMrg.Instance.LoadRawLevelConfig(path);
		if(rLevelConfig == null)
		{
			LoggerUtils.LogError("FILE NOT FOUND: " + path + " Do RANDOM");
			heightMapInfo = ZoneSpawnHelper.RandomZoneMap(zoneParam, 0, minBombWidth);
		} else
		{
			LoggerUtils.LogFormat("LoadRawLevelConfig {0}", path);
			heightMapInfo = rLevelConfig.GetHeightMap();
		}

		m_workingLevelConfig.SetHeightMap(heightMapInfo);

		List<PlacementObjectInfo> placementObjects = null;
		if(rLevelConfig == null)
		{
			placementObjects = ZoneSpawnHelper.RandomObjects(heightMapInfo, tunnelIdx);
		} else
		{
			placementObjects = rLevelConfig.PlacementObjects;
		}

		// For bonus entries, Count holds a percent chance: a roll above it removes the entry,
		// otherwise Count is replaced with a random bonus type. Walking backwards keeps RemoveAt
		// from skipping the next entry; e.g. Count 30 and a roll of 45 removes it.
		for(int i = placementObjects.Count - 1; i >= 0; i--)
		{
			if(placementObjects[i].ObjectType == ObjectType.Bonus)
			{
				int randVal = GLRandom.Range(0, 101);
				if(randVal > placementObjects[i].Count)
				{
					placementObjects.RemoveAt(i);
				} else
				{
					placementObjects[i].Count = (int) RandomNextBonusType();
				}
			}
		}

		// Vehicle entries store a VehicleType in Count; it is converted here to the skin index
		// that GenerateZoneMap spawns.
		for(int i = 0; i < placementObjects.Count; i++)
		{
			if(placementObjects[i].ObjectType == ObjectType.Vehicle)
			{
				VehicleType vType = (VehicleType) placementObjects[i].Count;
				placementObjects[i].Count = VehicleTypeToId(vType);
			}
		}

		m_workingLevelConfig.PlacementObjects = placementObjects;
		LoadGroundInfoFromHeightMap();
	}

	/// <summary>
	/// Maps a vehicle type to a skin index drawn with GLRandom.Range: dust bins from (0, 2), cars
	/// from (2, 4), buses fixed at 4, tanks and planes from (5, 8). Unknown types give 0.
	/// </summary>
	private int VehicleTypeToId(VehicleType vehicleType)
	{
		int skinIdx = 0;
		switch(vehicleType)
		{
			case VehicleType.DUST_BIN:
				skinIdx = GLRandom.Range(0, 2);
				break;
			case VehicleType.CAR:
				skinIdx = GLRandom.Range(2, 4);
				break;
			case VehicleType.BUS:
				skinIdx = 4;
				break;
			case VehicleType.TANK:
			case VehicleType.AIR_PLANE:
				skinIdx = GLRandom.Range(5, 8);
				break;
		}
		return skinIdx;
	}

	/// <summary>
	/// Turns the height map into terrain entries placed ahead of the level's own entries. Runs of
	/// equal height become one ground piece of that width and height * 1.2 + 1 tall; -1 runs become
	/// a hole that starts the run, and negative runs wider than the gap width get a stepping piece
	/// at gap width.
	/// </summary>
	private void LoadGroundInfoFromHeightMap()
	{
		List<int> heightMapInfo = m_workingLevelConfig.GetHeightMap();

		int minBombWidth = (int) GetNextMoveXSpeed();

		var placementObjects = m_workingLevelConfig.PlacementObjects;
		m_workingLevelConfig.PlacementObjects = new List<PlacementObjectInfo>();

		int heightMapLength = heightMapInfo.Count;
		for(int i = 0; i < heightMapLength;) {
			int currHeight = heightMapInfo[i];

			int nextObjectIndex = i + 1;
			for (
				;
				nextObjectIndex < heightMapInfo.Count && heightMapInfo[i] == heightMapInfo[nextObjectIndex];
				nextObjectIndex++)
			{
			}

			// Run width; e.g. heights 0, 0, 1, 1, 1, -1, -1, 0 give runs of 2 at x 0, 3 at x 2, 2
			// at x 5 and 1 at x 7.
			int realWidth = nextObjectIndex - i;

			if(currHeight >= 0)
			{
				// CREATE THE GROUND
				PlacementObjectInfo placementObject = new PlacementObjectInfo();
				placementObject.ObjectType = ObjectType.Ground;
				placementObject.SizeX = realWidth;
				placementObject.SizeY = currHeight * 1.2f - (-1f);
				placementObject.Count = 1;
				placementObject.MapX = i;
				placementObject.MapY = currHeight;
				m_workingLevelConfig.PlacementObjects.Add(placementObject);
			} else
			{
				// With gap width 3, a negative run of 5 gets a stepping piece at i + 3 whose y is
				// 4 below the height before the run, and scanning resumes after that piece,
				// splitting the rest of the run off.
				if(realWidth > minBombWidth)
				{
					int sHoleSize = 1;
					if(minBombWidth > realWidth + 1)
					{
						sHoleSize = GLRandom.Range(1, 3);
					}

					int brickHeight = 0;

					if(i > 0)
					{
						brickHeight = heightMapInfo[i - 1];
					}

					PlacementObjectInfo placementObject = new PlacementObjectInfo();
					placementObject.ObjectType = ObjectType.Ground;
					placementObject.SizeX = sHoleSize;
					placementObject.SizeY = 2f * 1.1f;
					placementObject.Count = 1;
					placementObject.MapX = i + minBombWidth;
					placementObject.MapY = -4 + brickHeight;
					m_workingLevelConfig.PlacementObjects.Add(placementObject);

					nextObjectIndex = i + minBombWidth + sHoleSize;
				}

				if(currHeight == -1)
				{
					// A hole is added only where the -1 stretch begins, covering the width found
					// there, so the part resumed after a stepping piece adds no second hole. Runs
					// below -1 get no hole.
					if(i == 0 || heightMapInfo[i - 1] != -1)
					{
						PlacementObjectInfo placementObject = new PlacementObjectInfo();
						placementObject.ObjectType = ObjectType.Hole;
						placementObject.SizeX = realWidth;
						placementObject.SizeY = 1;
						placementObject.Count = 1;
						placementObject.MapX = i;
						placementObject.MapY = -3;
						m_workingLevelConfig.PlacementObjects.Add(placementObject);
					}
				}
			}

			i = nextObjectIndex;
		}

		// The level's own entries are appended after the terrain so ground exists before the
		// objects standing on it are placed.
		for(int i = 0; i < placementObjects.Count; i++)
		{
			m_workingLevelConfig.PlacementObjects.Add(placementObjects[i]);
		}
	}

	/// <summary>
	/// A level whose height map string is sixteen '3' characters, with nothing else in it.
	/// </summary>
	private LevelConfig GenerateTransitionGround()
	{
		LevelConfig levelConfig = new LevelConfig();
		levelConfig.Clear();
		levelConfig.HeightMap = "3333333333333333";
		return levelConfig;
	}

	private void PreloadZone()
	{
	}

	/// <summary>
	/// Polls every 0.01 seconds until the preloader reports all objects loaded, then calls cb when
	/// it is not null.
	/// </summary>
	private IEnumerator WaitPreloadFinish(Action cb)
	{
		while(!GameObjectPreloader.AllObjectsLoaded)
		{
			yield return new WaitForSeconds(0.01f);
		}

		if(cb != null)
		{
			cb();
		}

		yield break;
	}


	/// <summary>
	/// Set when leaving through the in-game menu; EndGame then skips the second-chance dialog, and
	/// ResetGame clears it.
	/// </summary>
	bool isBackFromIGM = false;

	bool m_hasJoinTutorialMode = false;

	/// <summary>
	/// Set by EndMission; while set, taps are ignored and OnGameStep stops after simulating
	/// physics.
	/// </summary>
	private bool m_hasWinMission = false;

	/// <summary>
	/// Extends the map ahead in one of three ways. While a zone is preloading, the transition
	/// ground is widened by twice the speed per call. When the current level is used up, the next
	/// tunnel and level are started (or the next tutorial map). Otherwise up to ten more columns of
	/// the level are placed at initDist.
	/// </summary>
	private void GenerateZoneMap(float initDist)
	{
		if(m_bIsZoneLoading)
		{
			if(!GameObjectPreloader.AllObjectsLoaded)
			{
				LoggerUtils.Log("expanding groundTransition");
				var mapSize = m_groundTransition.mapSize;
				// E.g. at speed 5 the transition grows by 10 units and m_mapMaxView moves with it
				// so the ground-ahead check stays in step.
				int extraWidth = (int) (GetCurrenMoveXSpeed() * 2);
				mapSize.x += extraWidth;
				m_mapMaxView += extraWidth;
				m_groundTransition.SetSize(mapSize);
				m_groundTransition.Setup();
				return;
			} else {
				m_bIsZoneLoading = false;
			}
		}

		if(m_levelSubStep >= m_workingLevelConfig.HeightMap.Length)
		{
			// get next biome ground
			if(!m_bTutorialMode)
			{
				m_tunnelIdx++;
				m_bIsZoneLoading = true;
				m_groundTransition.gameObject.SetActive(true);
				// load the next zone
				float tunnelWidth = m_tunnelIdx == 0 ? 1 : 16;
				m_mapMaxView += tunnelWidth;

				m_groundTransition.SetMapPos(new Vector2(initDist, 0f));
				m_groundTransition.SetSize(new Vector2(tunnelWidth, 1));

				if(m_tunnelIdx > 0)
				{
					if(m_activeMaps.Count > 1)
					{
						// After the first tunnel, zones cycle through active maps 1 to Count - 1;
						// with four maps, tunnels 1, 2, 3, 4 use zones 1, 2, 3, 1. With one map
						// the zone stays at 0.
						m_zoneIdx = 1 + (m_tunnelIdx - 1) % (m_activeMaps.Count - 1);
					}

					m_transtionTheme.transform.SetParent(m_groundTransition.transform, false);
					m_transtionTheme.rectTransform.anchoredPosition = Vector3.zero;
					m_transtionTheme.transform.localScale = Vector3.one;
					m_transtionTheme.gameObject.SetActive(true);
					m_groundTransition.Setup();
				} else
				{
					m_groundTransition.Setup();
				}

				m_workingLevelConfig.Clear();
				m_levelSubStep = 0;


				LoadLevelMap();
				// Preloading sized by the current pack begins here; the loading flag set above
				// keeps the next calls widening the tunnel until it finishes.
				GameObjectPreloader.PreloadLevel(m_workingLevelConfig, CountZombie());
			}
			else {
				m_bIsZoneLoading = false;
				m_workingLevelConfig.Clear();
				m_levelSubStep = 0;

				m_workingLevelConfig.SetHeightMap(GenerateTutorialMap());
				m_workingLevelConfig.PlacementObjects = GenerateTutorialObjects();
				LoadGroundInfoFromHeightMap();
				// The first tutorial map moves the step from -1 to 0; the step-6 map shows its
				// hint for five seconds and advances to step 7, which OnEndBonus then completes.
				if(m_tutorialStep == -1)
				{
					m_tutorialStep = 0;
				} else if(m_tutorialStep == 6) {
					ShowTut(6);
					LeanTween.delayedCall(5.0f, () => {
						HideTut(6);
					});
					m_tutorialStep += 1;
				}
			}

			return;
		}

		// Converts level columns to distance from the origin: the level's column m_levelSubStep
		// lands at the passed initDist.
		initDist -= m_levelSubStep;

		var heightMap = m_workingLevelConfig.GetHeightMap();

		// Up to ten columns per call; entries with MapX from m_levelSubStep to m_levelSubStep +
		// diffLength inclusive are placed. With subStep 10 the window is 10 to 20; an entry at 20
		// is placed now and skipped next time by its placed flag.
		int diffLength = Mathf.Min(10, heightMap.Count - m_levelSubStep);
		float mapScaleX =  1;
		var placementObjects = m_workingLevelConfig.PlacementObjects;
		// True while the UFO is carrying a reborn pack with no zombie on the ground; bombs and
		// race cars are held back then, and because they skip the placed flag they can still
		// appear on a later call while in the window.
		bool hasPrepareToDrop = m_ufoObject.gameObject.activeSelf && GetHeadZombie() == null;
		for(int i = 0; i < placementObjects.Count; i++)
		{
			if(placementObjects[i].MapX < m_levelSubStep || placementObjects[i].MapX > m_levelSubStep + diffLength || placementObjects[i].hasPlacedOnMap)
			{
				continue;
			}

			ObjectType objType = placementObjects[i].ObjectType;
			Vector2 objSize = new Vector2(placementObjects[i].SizeX, placementObjects[i].SizeY);
			int keyValue = placementObjects[i].Count;
			Vector2 objPos = new Vector2(initDist + placementObjects[i].MapX, placementObjects[i].MapY * 1.2f);
			if(objType == ObjectType.Ground)
			{
				// Ground at or above 0 is walkable ground; lower pieces, such as stepping pieces,
				// use the buffer object.
				if(objPos.y >= 0)
				{
					GroundObject groundObject = SpawnGameObject<GroundObject>();
					groundObject.SetMapPos(objPos);
					groundObject.SetSize(objSize);
					groundObject.Setup();
				} else
				{
					GroundBufferObject groundObject = SpawnGameObject<GroundBufferObject>();
					groundObject.SetMapPos(objPos);
					groundObject.SetSize(objSize);
					groundObject.Setup();

				}
			}
			else if(objType == ObjectType.Hole)
			{
				HoleObject hole = SpawnGameObject<HoleObject>();
				hole.SetMapPos(objPos);
				hole.SetSize(objSize);
				hole.Setup();
			} else if(objType == ObjectType.Human)
			{
				int keyId = keyValue;
				for(int j = 0; j < keyId; j++)
				{
					var hObject = SpawnGameObject<HumanObject>();

					float subPos = 0.5f;
					if(keyId > 1)
					{
						// Spreads members across the width: three humans on width 3 stand at 0.5,
						// 1.5 and 2.5; a single one stands at 0.5.
						subPos = 0.5f + (objSize.x - 1) * (float) j / (float)(keyId - 1);
					}
					hObject.Setup(m_objectsGroupId, objPos + new Vector2(subPos, 0f), false);
				}

				// The humans share the current group id; the group's counters are added at that
				// index before the id advances.
				m_processGroups.Add(0);
				m_memberGroups.Add(keyId);
				m_objectsGroupId++;

				if(m_tutorialStep == 0)
				{
					ShowTut(0);
				} else if(m_tutorialStep == 3)
				{
					ShowTut(3);
				}
			} else if(objType == ObjectType.Vehicle)
			{
				int skinId = keyValue;
				// Pool names are one above the skin index, so skin 0 uses "VehicleObject_1".
				var vObject = SpawnVehicleObject(skinId + 1);
				vObject.SetMapPos(objPos);
				vObject.Setup(skinId);

				if(m_tutorialStep == 1)
				{
					ShowTut(1);
				} else if(m_tutorialStep == 4) {
					ShowTut(4);
				}
			} else if(objType == ObjectType.Bomb)
			{
				if(hasPrepareToDrop)
				{
					continue;
				}

				for(int j = 0; j < keyValue; j++)
				{
					var nObject = SpawnGameObject<BombObject>();

					float subPos = 0.5f;
					if(keyValue > 1)
					{
						subPos = 0.5f + (objSize.x - 1) * (float) j / (float)(keyValue - 1);
					}

					// Half the bombs are lifted one unit plus 0.12 and drawn without their ground
					// part; the rest sit on the ground.
					float bombLift = GLRandom.Range(0, 2) == 0 ? 1f : 0f;
					if(bombLift == 1)
					{
						nObject.EnableGroundBomb(false);
						nObject.SetMapPos(objPos + new Vector2(subPos, bombLift + 0.12f));
					} else
					{
						nObject.EnableGroundBomb(true);
						nObject.SetMapPos(objPos + new Vector2(subPos, bombLift));
					}

					nObject.Setup();
				}
			} else if(objType == ObjectType.CarRace)
			{
				if(hasPrepareToDrop)
				{
					continue;
				}

				var nObject = SpawnGameObject<MovingCar>();
				// A moving car starts at the right end of its area; the plane variant also starts
				// one unit higher.
				objPos.x += objSize.x - 1;
				nObject.SetMoveArea(objPos, objSize, false);
			} else if(objType == ObjectType.PlaneRace)
			{
				if(hasPrepareToDrop)
				{
					continue;
				}

				var nObject = SpawnGameObject<MovingCar>();
				objPos.x += objSize.x - 1;
				objPos.y += 1;
				nObject.SetMoveArea(objPos, objSize, true);
			} else if(objType == ObjectType.Diamond)
			{
				objPos.x += 0.5f;
				CreateGoldGroup(3, objPos, -1);
			} else if(objType == ObjectType.Bonus)
			{
				objPos.x += 0.5f;
				objPos.y += 1.25f;
				var nObject = SpawnGameObject<BonusObject>();
				// A mission that names a bonus type overrides the type rolled for the level.
				BonusType bonusType = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.bonusType;
				if(bonusType != BonusType.None)
				{
					nObject.SetDropBonus(bonusType);
				} else
				{
					nObject.SetDropBonus((BonusType) keyValue);
				}

				nObject.SetMapPos(objPos);

				if(m_tutorialStep == 5)
				{
					ShowTut(5);
				}
			}

			placementObjects[i].hasPlacedOnMap = true;
		}

		// The window is consumed even when it held no entries, so generation always advances by
		// diffLength.
		m_levelSubStep += diffLength;
		m_lastZoneSize = mapScaleX * diffLength;
		m_mapMaxView += mapScaleX * diffLength;
	}

	/// <summary>
	/// Counts one member of the group as processed and returns true only on the call that makes the
	/// count equal the member total; for a group of three the third call returns true and a fourth
	/// returns false.
	/// </summary>
	public bool SignalGroup(int groupId)
	{
		m_processGroups[groupId]++;
		return m_processGroups[groupId] == m_memberGroups[groupId];
	}

	public int GroupMember(int groupId)
	{
		return m_memberGroups[groupId];
	}

	/// <summary>
	/// Jump input is dropped after a mission win and when the touch lands on the pause button's
	/// rect.
	/// </summary>
	public void OnTapDown(int touchId, Vector2 toughPos)
	{
		if(m_hasWinMission)
        {
			return;
        }

		bool isUsedGui = ingameView.IsContainButton(ingameView.pauseRect);
		if(isUsedGui)
		{
			return;
		}

		m_currentController.SignalJump();
	}

	public void OnTapUp(int touchId)
	{
		m_currentController.ReleaseJump();
	}

	public void OnTapMove(int touchId, Vector2 toughPos)
	{

	}

	/// <summary>
	/// With TOTAL_THEMES 6 this is 0.5, halving DELTA_SPEED in both speed formulas.
	/// </summary>
	private float themeFactor
	{
		get
		{
			return TOTAL_THEMES / 12f;
		}
	}

	/// <summary>
	/// Speed for the tunnel the pack is in. Tutorial runs stay at 3. In the first tunnel it is 3
	/// plus increaseSpeedOffset; later it is 3 + min(6.5, 4.3 * 0.5 * realTunnel / (maps - 1)),
	/// e.g. four maps and tunnel 6 give 3 + 4.3 = 7.3, plus the offset.
	/// </summary>
	public float GetCurrenMoveXSpeed()
	{
		if(m_bTutorialMode)
		{
			return BASE_SPEED;
		}

		float speed = BASE_SPEED;
		if(m_realTunnelIdx <= 0)
		{
			return speed + increaseSpeedOffset;
		}

		if(m_activeMaps.Count > 1)
		{
			speed = BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * themeFactor * m_realTunnelIdx / ( m_activeMaps.Count - 1));
		} else
		{
			speed = BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * themeFactor * m_realTunnelIdx);
		}

		activeMap.gameObject.SetActive(false);

		speed += increaseSpeedOffset;
		return speed;
	}

	/// <summary>
	/// Same formula driven by the generated tunnel count and without the motor offset; level
	/// generation uses it for gap widths.
	/// </summary>
	public float GetNextMoveXSpeed()
	{
		if(m_bTutorialMode)
		{
			return BASE_SPEED;
		}

		float speed = BASE_SPEED;
		if(m_tunnelIdx <= 0)
		{
			return speed;
		}

		if(m_activeMaps.Count > 1)
		{
			return BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * themeFactor * m_tunnelIdx / ( m_activeMaps.Count - 1));
		}

		return BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * themeFactor * m_tunnelIdx);
	}

	/// <summary>
	/// Twice the distance covered in the last slice at the current speed, e.g. dt 0.02 at speed 3
	/// gives 0.12; the stuck slide and release are fractions of it.
	/// </summary>
	public float MaxChop
	{
		get
		{
			return m_dtGameTime * GetCurrenMoveXSpeed() * 2f;
		}
	}

	public BasePlayerObject GetHeadZombie()
	{
		return m_currentController.GetHeadZombie();
	}

	public int CountZombie()
	{
		return m_currentController.CountZombie();
	}

	public int GetZomForce(BasePlayerObject zom)
	{
		return m_currentController.GetZomForce(zom);
	}

	private BaseController m_currentController;

	private int m_brainCollected;
	private int m_goldCollected;

	BonusType m_currentBonusType;
	private float m_bonusDuration;
	public BonusType bonusCheckMission;
	public bool isEndBonus;

	/// <summary>
	/// Adds a zombie to the pack at mapPos, shows a +1 bubble 90 units right of it and counts one
	/// brain. In the tutorial, the first gain ends step 0 and reaching four zombies ends step 3.
	/// </summary>
	public void SignalGainZombie(Vector2 mapPos)
	{
		m_currentController.SignalGainZombie(mapPos);

		Vector2 bPos = mapPos * 120f;
		bPos.x += 90f;

		ShowPlusZombieBuble(bPos);

		m_brainCollected += 1;
		m_brainCollectedText.text = string.Format("{0}", m_brainCollected);

		if(m_bTutorialMode)
		{
			if(m_tutorialStep == 0)
			{
				HideTut(0);
				m_tutorialStep = 1;
			} else if(m_tutorialStep == 3)
			{
				if(CountZombie() >= 4)
				{
					HideTut(3);
					m_tutorialStep = 4;
				}
			}
		}

		countZombieDeath = 0;

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.GET_MONSTER);
        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.GET_MONSTER_BONUS);
    }

    /// <summary>
    /// Removes a zombie from the pack. A hole death records which hole took it (and, in tutorial
    /// step 2, keeps the hole from advancing the tutorial); the zombie's hat id is removed once
    /// from the wearing list.
    /// </summary>
    public void SignalKillZombie(BasePlayerObject zomObject, DeathReason reason)
	{
		if(reason == DeathReason.Unknown)
		{

		} else if(reason == DeathReason.Hole)
		{
			var dropingHole = FindKillerHole(zomObject.mapPos);
			if(dropingHole != null)
			{
				if(m_bTutorialMode && m_tutorialStep == 2)
				{
					m_flagTutorialDieInHole = true;
					m_tutorialDieHole = dropingHole.gameObject;
				}
				m_gameStatisticData.SignalZomInHole(dropingHole.spawnId);

			}
		}

		m_gameStatisticData.m_noneZombieDie = true;
		m_gameStatisticData.m_lastDeathReason = reason;
		ShowMinusZombieBubble(zomObject.mapPos * 120f);
		m_currentController.SignalKillZombie(zomObject);

		if(zomObject.GetComponent<ZombieObject>() != null) {
			Instance.WearingHatId.Remove(zomObject.GetComponent<ZombieObject>().WearingHatId);
		}

		countZombieDeath += 1;

        /// check run target number 4 monter
		if(CountZombie() < 4 && Singleton<MissionTargetManager>.Instance.IsRunLessMeter)
		{
			Singleton<MissionTargetManager>.Instance.IsRunLessMeter = false;
		}
		if(CountZombie() < 4 && Singleton<MissionTargetManager>.Instance.IsRunLessTime)
		{
			Singleton<MissionTargetManager>.Instance.IsRunLessTime = false;
		}
		Singleton<MissionTargetManager>.Instance.IsCountGainMonster = false;

	}

	/// <summary>
	/// One simulation tick. Time is consumed in whole 0.005 s slices: 0.0167 s pending gives three
	/// slices, dt 0.015, and 0.0017 s carried over. A single tick simulates at most 0.5 s, and time
	/// beyond that is dropped instead of carried.
	/// </summary>
	private void OnGameStep()
	{
		m_pendingGameTime += Time.deltaTime;
		int stepCount = (int) (m_pendingGameTime / 0.005f);
		if(stepCount <= 0)
		{
			return;
		}

		float dt = stepCount * 0.005f;
		m_pendingGameTime -= dt;
		if(dt > 0.5f)
		{
			dt = 0.5f;
		}
		m_dtGameTime = dt;
		Physics2D.Simulate(dt);

		// After a mission win, physics still runs but objects, controllers and chopping stop.
		if(m_hasWinMission)
		{
			return;
		}

		foreach(var obj in m_activeObjects)
		{
			obj.OnGameStep(dt);
		}

		if(m_ufoObject.gameObject.activeSelf)
		{
			m_ufoObject.OnGameStep(dt);
		}

		if(m_groundTransition.gameObject.activeSelf)
		{
			m_groundTransition.OnGameStep(dt);
		}

		if(m_currentController != null)
		{
			m_currentController.OnGameStep(dt);
		}

		// Read after m_dtGameTime is updated, so the stuck slide uses this tick's slice.
		float maxChop = Instance.MaxChop;
		m_currentController.ChopX(dt);

		// The chop is the lead zombie's x, or the UFO's x when no zombie leads and the UFO is
		// right of 0, never negative. Subtracting it from every tagged object, the lead included,
		// puts the lead back at x 0 each tick.
		float chopX = 0f;
		BasePlayerObject headZombie = m_currentController.GetHeadZombie();
		if(headZombie != null)
		{
			chopX = headZombie.mapPos.x;
			m_lastLeaderInfo = headZombie.gameObject.name;
			m_lastLeaderInfo += string.Format("\ndtTime: {0}", dt);
			m_lastLeaderInfo += string.Format("\nmapX: {0}", headZombie.mapPos.x);
			m_lastLeaderInfo += string.Format("\nmapY: {0}", headZombie.mapPos.y);
			m_lastLeaderInfo += string.Format("\nisJumping: {0}", headZombie.isJumping);
			m_lastLeaderInfo += string.Format("\nvelocity: {0}", headZombie.rigidbody2D.velocity);
		} else if(m_ufoObject.gameObject.activeSelf)
		{
			if(m_ufoObject.mapPos.x > 0f)
			{
				chopX = m_ufoObject.mapPos.x;
			}
		}

		if(chopX < 0f)
		{
			chopX = 0f;
		}

		// Stuck means no UFO and the lead advanced less than 0.001 * dt this tick.
		bool isStuck = !m_ufoObject.gameObject.activeSelf && chopX < 0.001f * dt;

		// After 0.2 s stuck, the holder slides left by a quarter of MaxChop per tick so the view
		// keeps moving; once unstuck it slides back at 0.6 of MaxChop without passing zero. With
		// MaxChop 0.12 that is 0.03 per tick out and 0.072 back.
		if(m_stuckFactor >= STUCK_DELAY_TIME)
		{
			float stuckChop = maxChop * 0.25f;
			m_stuckWeight += stuckChop;
			m_objectHolder.anchoredPosition = new Vector2(m_centerX - m_stuckWeight * 120f, m_shakeY);
		} else if(m_stuckWeight > 0f)
		{
			float releaseChop = maxChop * 0.6f;
			if(releaseChop >= m_stuckWeight)
			{
				releaseChop = m_stuckWeight;
			}
			m_stuckWeight -= releaseChop;
			m_objectHolder.anchoredPosition = new Vector2(m_centerX - m_stuckWeight * 120f, m_shakeY);
		}

		m_mapWeight += chopX;
		QuerryAndChop(chopX);

		if(m_rebornBuffDuration > 0f && !m_ufoObject.gameObject.activeSelf)
		{
			m_rebornBuffDuration -= dt;
		}

		if(m_shakeDuration > 0f)
		{
			m_shakeDuration -= dt;
			if(m_shakeDuration <= 0f)
			{
				m_shakeY = 0f;
				m_objectHolder.anchoredPosition = new Vector2(m_objectHolder.anchoredPosition.x, m_shakeY);
			} else
			{
				float shakeMagnitude = 60f;
				// A random offset of up to 60 units, scaled by remaining time capped at 1; with
				// 0.25 s left it stays within 15 units.
				m_shakeY = UnityEngine.Random.insideUnitSphere.y * shakeMagnitude * Mathf.Min(m_shakeDuration, 1f);
				m_objectHolder.anchoredPosition = new Vector2(m_objectHolder.anchoredPosition.x, m_shakeY);
			}
		}

		int zomCount = m_currentController.CountZombie();
		if(m_gameStatisticData.m_maxZombies < zomCount)
		{
			m_gameStatisticData.m_maxZombies = zomCount;
		}
		m_zombieCountText.text = zomCount.ToString();

		int targetCenterX = -120;
		if(m_centerX != targetCenterX)
		{
			// Eases the holder back to -120 at 240 anchored units per second.
			m_centerX = (int) Mathf.MoveTowards((float) m_centerX, (float) targetCenterX, dt * 2f * 120f);
			m_objectHolder.anchoredPosition = new Vector2(m_centerX - m_stuckWeight * 120f, m_shakeY);
		}

		m_beginStuckMapWeight = 0f;

		m_realPlayTime += dt;
		m_relativePlayTime += dt * GetCurrenMoveXSpeed();
		m_relativePlayTimeStep = (int) (m_relativePlayTime * 100f);
		int stepDiff = m_relativePlayTimeStep - m_lastPlayTimeStep;
		m_lastPlayTimeStep = m_relativePlayTimeStep;
		m_currentController.ProcessJump(stepDiff);

		// Minutes and seconds without zero padding; 75 s shows "1:15".
		m_timeText.text = string.Format("{0}:{1}", (int) m_realPlayTime / 60, (int) m_realPlayTime % 60);

		if(isStuck)
		{
			if(m_beginStuckMapWeight < m_mapWeight)
			{
				m_beginStuckMapWeight = m_mapWeight;
			}
			// While stuck the factor grows by dt; afterwards it falls at twice dt, to 0 if the map
			// has moved past m_beginStuckMapWeight, otherwise not below 0.2.
			m_stuckFactor += dt;
		} else if(m_stuckFactor > 0f)
		{
			if(m_mapWeight > m_beginStuckMapWeight)
			{
				m_stuckFactor = Mathf.Max(0f, m_stuckFactor - 2f * dt);
			} else
			{
				m_stuckFactor = Mathf.Max(STUCK_DELAY_TIME, m_stuckFactor - 2f * dt);
			}
		}

		if(isStuck && m_stuckFactor > 0f)
		{
			// The controller receives the stuck factor doubled and truncated, e.g. 0.7 gives 1.
			m_currentController.SignalStuck((int) (m_stuckFactor * 2f));
		}

		// More ground is generated once less than ten units remain ahead; the new window starts at
		// the far end, measured without the stuck slide.
		if(m_mapMaxView - m_mapWeight - m_stuckWeight + firstOffsetX < 10f)
		{
			float initDist = m_mapMaxView - m_mapWeight + firstOffsetX;
			GenerateZoneMap(initDist);
		}

		if(zomCount >= 4 && !Singleton<MissionTargetManager>.Instance.IsRunLessMeter)
		{
			Singleton<MissionTargetManager>.Instance.IsRunLessMeter = true;
			Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_LESS_METER, null);
		}

		if(zomCount >= 4 && !Singleton<MissionTargetManager>.Instance.IsRunLessTime)
		{
			Singleton<MissionTargetManager>.Instance.IsRunLessTime = true;
			Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_S_LESS, null);
		}

		if(m_currentBonusType != BonusType.None)
		{
			m_bonusDuration -= dt;
			if(m_bonusDuration <= 0f)
			{
				OnEndBonus();
			}
		}

		// The run ends only when the pack is empty and no UFO is carrying a reborn pack.
		if(zomCount == 0 && !m_ufoObject.gameObject.activeSelf)
		{
			EndGame(false);
			Singleton<BackBtnManager>.Instance.isEndGame = true;
		}
	}

	/// <summary>
	/// Only the first touch is handled; Stationary and Canceled phases do nothing.
	/// </summary>
	private void Update()
	{
		if(IsPlaying && !m_bBusing)
		{
			OnGameStep();
		}

		int touchCount = Input.touchCount;
		if(touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			switch(touch.phase)
			{
				case TouchPhase.Began:
					OnTapDown(touch.fingerId, touch.position);
					break;
				case TouchPhase.Moved:
					OnTapMove(touch.fingerId, touch.position);
					break;
				case TouchPhase.Ended:
					OnTapUp(touch.fingerId);
					break;
			}
		}
	}

	/// <summary>
	/// Shifts every tagged object directly under the holder left by chopX and advances two tutorial
	/// steps as things pass behind the pack. It does nothing unless a run is in progress. The pool
	/// is queried again each call, so m_activeObjects, which IsInGround and GainBonusPauseObject
	/// also read, holds this tick's objects.
	/// </summary>
	private void QuerryAndChop(float chopX)
	{
		if(!Instance.IsPlaying)
		{
			return;
		}

		float dt = m_dtGameTime;
		if(m_debugLayer != null)
		{
			// The debug readout is chop per slice divided by dt, scaled by 0.1.
			m_debugLayer.SetChopX(chopX * 0.1f / dt);
		}

		GameObjectPreloader.QueryAllActivated(ref m_activeObjects, ref m_activeGroundObjets);
		m_activeObjects.AddRange(listPreloadGround.ToArray());

		foreach(var obj in m_activeObjects)
		{
			// Objects reparented elsewhere, such as bubbles, are not scrolled.
			if(obj.transform.parent != m_objectHolder.transform)
			{
				continue;
			}

			if(obj.tag == "Player" || obj.tag == "Car" || obj.tag == "Human" || obj.tag == "Bomb" || obj.tag == "Diamond" ||
				obj.tag == "Tsunami" || obj.tag == "Ground" || obj.tag == "Hole" || obj.tag == "Moving" || obj.tag == "Bonus" || obj.tag == "UFO")
			{
				Vector2 mapPos = obj.mapPos;
				mapPos.x -= chopX;
				obj.SetMapPos(mapPos);
			}

			// Tutorial step 1 ends when a car passes x -1; step 2 ends when a hole passes x -1
			// without a zombie having died in it.
			if(m_bTutorialMode && m_tutorialStep == 1 && obj.tag == "Car")
			{
				if(obj.mapPos.x < -1f)
				{
					HideTut(1);
					m_tutorialStep = 2;
					m_flagTutorialDieInHole = false;
				}
			}

			if(m_bTutorialMode && m_tutorialStep == 2 && obj.tag == "Hole")
			{
				if(obj.mapPos.x < -1f && !m_flagTutorialDieInHole)
				{
					HideTut(2);
					m_tutorialStep = 3;
				}
			}
		}

		if(m_groundTransition.gameObject.activeSelf)
		{
			Vector2 transitionPos = m_groundTransition.mapPos;
			transitionPos.x -= chopX;
			m_groundTransition.SetMapPos(transitionPos);
		}
	}

	/// <summary>
	/// Anchored-unit test for an object sunk into a rect. Inside the rect's width it must lie
	/// between the centre and the top; within padX past either edge it must lie less than 96 units
	/// (0.8 map unit) below the top.
	/// </summary>
	private bool IsObjectBelowGround(Vector2 pos, float padX, RectTransform collRect)
	{
		Vector2 center = collRect.anchoredPosition + collRect.rect.center;
		float top = center.y + collRect.sizeDelta.y * 0.5f;
		float halfWidth = collRect.sizeDelta.x * 0.5f;

		if(pos.x > center.x - halfWidth && pos.x < center.x + halfWidth)
		{
			return pos.y < top && pos.y > center.y;
		}

		if(pos.x > center.x - halfWidth - padX && pos.x < center.x + halfWidth + padX && pos.y < top && pos.y > top - 96f)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same test for a starting tile, with the tile's position converted into its parent's space
	/// first and the top taken at 0.4 of the height instead of 0.5.
	/// </summary>
	private bool IsObjectBelowFirstGround(Vector2 pos, float padX, RectTransform collRect)
	{
		Vector2 rectPos = switchToRectTransform(collRect, collRect.transform.parent.GetComponent<RectTransform>());
		Vector2 center = rectPos + collRect.rect.center;
		float top = center.y + collRect.sizeDelta.y * 0.4f;
		float halfWidth = collRect.sizeDelta.x * 0.5f;

		if(pos.x > center.x - halfWidth && pos.x < center.x + halfWidth)
		{
			return pos.y < top && pos.y > center.y;
		}

		if(pos.x > center.x - halfWidth - padX && pos.x < center.x + halfWidth + padX && pos.y < top && pos.y > top - 96f)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Pushes an object that has sunk into ground back toward the surface by at most eight map
	/// units per second (dt 0.015 gives 14.4 anchored units). The edge margin is 85% of half its
	/// width clamped to 12 to 54, so width 80 gives 34. Only the first matching generated ground
	/// counts; starting tiles and the transition are all checked.
	/// </summary>
	public void FixObjectInGround(BasePlayerObject obj)
	{
		bool isFixed = false;
		float maxDelta = m_dtGameTime * 8f * 120f;
		Vector2 objPos = obj.rectTransform.anchoredPosition;
		float padX = 0.85f * obj.rectTransform.rect.width / 2f;
		padX = Mathf.Min(Mathf.Max(12f, padX), 54f);

		foreach(var groundObj in m_activeGroundObjets)
		{
			if(groundObj.name.Contains("Ground"))
			{
				RectTransform groundRect = groundObj.rectTransform;
				Vector2 center = groundRect.anchoredPosition + groundRect.rect.center;
				float top = center.y + groundRect.sizeDelta.y * 0.5f;
				if(IsObjectBelowGround(objPos, padX, groundRect))
				{
					objPos.y = Mathf.MoveTowards(objPos.y, top, maxDelta);
					obj.SetMapPos(objPos / 120f);
					isFixed = true;
					break;
				}
			}
		}

		foreach(var tiles in firstGroundTiles)
		{
			if(!tiles.gameObject.activeSelf)
			{
				continue;
			}

			for(int i = 0; i < tiles.transform.childCount; i++)
			{
				Transform tile = tiles.transform.GetChild(i);
				RectTransform tileRect = tile.GetComponent<RectTransform>();
				Vector2 tilePos = switchToRectTransform(tileRect, tiles.GetComponent<RectTransform>());
				Vector2 center = tilePos + tileRect.rect.center;
				float top = center.y + tileRect.sizeDelta.y * 0.5f;
				if(IsObjectBelowFirstGround(objPos, padX, tileRect))
				{
					objPos.y = Mathf.MoveTowards(objPos.y, top, maxDelta);
					obj.SetMapPos(objPos / 120f);
					isFixed = true;
				}
			}
		}

		if(m_groundTransition.gameObject.activeSelf)
		{
			RectTransform transitionRect = m_groundTransition.rectTransform;
			Vector2 center = transitionRect.anchoredPosition + transitionRect.rect.center;
			float top = center.y + transitionRect.sizeDelta.y * 0.5f;
			if(IsObjectBelowGround(objPos, padX, transitionRect))
			{
				objPos.y = Mathf.MoveTowards(objPos.y, top, maxDelta);
				obj.SetMapPos(objPos / 120f);
				isFixed = true;
			}
		}

		// A fixed object resolves its ground contact; otherwise, during the reborn buff or before
		// its spawn completes, an object below 0 is raised toward 0 at the same rate.
		if(isFixed)
		{
			obj.SolveInGround();
		} else if(isInRebornBuff || !obj.isSpawnDone)
		{
			if(objPos.y < 0f)
			{
				objPos.y = Mathf.MoveTowards(objPos.y, 0f, maxDelta);
				obj.SetMapPos(objPos / 120f);
			}
		}
	}

	/// <summary>
	/// True when pos is inside the width and between the centre and padY above the top, or within
	/// padX past an edge and no more than 96 units below that padded top.
	/// </summary>
	private bool IsAboveGround(Vector2 pos, Vector2 centerColl, Vector2 sizeColl, float padX, float padY)
	{
		if(pos.x > centerColl.x - sizeColl.x * 0.5f && pos.x < centerColl.x + sizeColl.x * 0.5f)
		{
			if(pos.y < centerColl.y + sizeColl.y * 0.5f + padY && pos.y > centerColl.y)
			{
				return true;
			}
		} else if(pos.x > centerColl.x - sizeColl.x * 0.5f - padX && pos.x < centerColl.x + sizeColl.x * 0.5f + padX &&
			pos.y < centerColl.y + sizeColl.y * 0.5f + padY && pos.y > centerColl.y + sizeColl.y * 0.5f + padY - 96f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True inside the car's box widened by padX on each side and raised by padY on top.
	/// </summary>
	private bool IsAboveCar(Vector2 pos, Vector2 centerColl, Vector2 sizeColl, float padX, float padY)
	{
		if(pos.y > centerColl.y - sizeColl.y * 0.5f && pos.y < centerColl.y + sizeColl.y * 0.5f + padY &&
			pos.x > centerColl.x - sizeColl.x * 0.5f - padX && pos.x < centerColl.x + sizeColl.x * 0.5f + padX)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Converts from's pivot position into an anchored position in to's parent space, through a
	/// screen point with no camera. It assumes the canvas is in overlay space.
	/// </summary>
	private Vector2 switchToRectTransform(RectTransform from, RectTransform to)
	{
		Vector2 localPoint;
		Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(null, from.position);
		screenPoint += fromPivotDerivedOffset;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenPoint, null, out localPoint);
		Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);
		return to.anchoredPosition + localPoint - pivotDerivedOffset;
	}

	/// <summary>
	/// Checks whether pos stands on generated ground, a car or moving car, a starting tile or the
	/// transition ground. padX is scaled to 85% and clamped to 12 to 54; padY is 12.
	/// </summary>
	public bool IsInGround(Vector2 pos, float padX)
	{
		padX *= 0.85f;
		padX = Mathf.Min(Mathf.Max(12f, padX), 54f);
		float padY = 12f;

		foreach(var obj in m_activeObjects)
		{
			if(obj.name.Contains("Ground"))
			{
				RectTransform groundRect = obj.rectTransform;
				Vector2 center = groundRect.anchoredPosition + groundRect.rect.center;
				if(IsAboveGround(pos, center, groundRect.sizeDelta, padX, padY))
				{
					return true;
				}
			} else if(obj.tag == "Car" || obj.tag == "Moving")
			{
				RectTransform carRect = obj.rectTransform;
				Vector2 center = carRect.anchoredPosition + carRect.rect.center;
				if(IsAboveCar(pos, center, carRect.sizeDelta, padX, padY))
				{
					return true;
				}
			}
		}

		foreach(var tiles in firstGroundTiles)
		{
			if(!tiles.gameObject.activeSelf)
			{
				continue;
			}

			for(int i = 0; i < tiles.transform.childCount; i++)
			{
				Transform tile = tiles.transform.GetChild(i);
				RectTransform tileRect = tile.GetComponent<RectTransform>();
				Vector2 tilePos = switchToRectTransform(tileRect, tiles.GetComponent<RectTransform>());
				Vector2 center = tilePos + tileRect.rect.center;
				if(IsAboveGround(pos, center, tileRect.sizeDelta, padX, padY))
				{
					return true;
				}
			}
		}

		RectTransform transitionRect = m_groundTransition.rectTransform;
		Vector2 transitionCenter = transitionRect.anchoredPosition + transitionRect.rect.center;
		if(IsAboveGround(pos, transitionCenter, transitionRect.sizeDelta, padX, padY))
		{
			return true;
		}

		return false;
	}

	public BonusType currentBonusType {
		get {
			return m_currentBonusType;
		}
	}

	/// <summary>
	/// Picks uniformly among bonus types with at least the first tier bought, starting after type
	/// 0. With none bought, or when the pick is Random or has no controller, it returns Ninja.
	/// </summary>
	private BonusType RandomNextBonusType()
	{
		List<int> bonusIdxes = new List<int>();
		for (int i = 1; i < m_bonusLevels.Length; i++)
		{
			if (m_bonusLevels[i] < 0)
			{
				continue;
			}
			bonusIdxes.Add(i);
		}

		if(bonusIdxes.Count == 0)
		{
			return BonusType.Ninja;
		}

		int bonusIdx = GLRandom.Range(0, bonusIdxes.Count);
		var bonusType = (BonusType) bonusIdxes[bonusIdx];

		if(bonusType == BonusType.Random || m_allControllers[(int) bonusType] == null)
		{
			bonusType = BonusType.Ninja;
		}

		return bonusType;
	}

	public int CurrentThemeGroundTileIndex
	{
		get
		{
			return currentThemeGroundTileIndex;
		}
	}

	public bool BEnded
	{
		get { return m_bEnded; }
	}

	/// <summary>
	/// Starts, refreshes or ends a bonus. The duration is 15 s plus tier extras and equipped-bird
	/// extras, e.g. Tsunami at level 2 gives 25 s, and bird 7 at level 2 adds 5 more. Passing None
	/// ends the bonus and swaps back to the base controller.
	/// </summary>
	public void OnGainBonus(BonusType bonusType)
	{
		if(bonusType == BonusType.None)
		{
			Singleton<MissionTargetManager>.Instance.IsOnBonus = false;
		}

		if(bonusType == BonusType.Random) {
			bonusType = BonusType.Balloons;
		}

		// A type with no controller is ignored with a warning and leaves the current bonus
		// running.
		if(m_allControllers[(int)bonusType] == null)
		{
			LoggerUtils.LogWarningFormat("Not handle bonus {0} yes!", bonusType);
			return;
		}

		bonusCheckMission = bonusType;

		m_bonusDuration = 15f;
		switch (bonusType)
		{
			case BonusType.Tsunami:
				if (GetBonusLevel(bonusType) >= 1)
				{
					m_bonusDuration += 5;
				}

				if (GetBonusLevel(bonusType) >= 2) {
					m_bonusDuration += 5;
				}
				break;
			case BonusType.Ninja:
				if(GetBonusLevel(bonusType) >= 3)
				{
					m_bonusDuration += 5;
				}
				break;
			case BonusType.GiantZ:
				if(GetBonusLevel(bonusType) >= 3)
				{
					m_bonusDuration += 5;
				}
				break;
			case BonusType.Dragon:
				if(GetBonusLevel(bonusType) >= 2)
				{
					m_bonusDuration += 5;
				}
				break;
			case BonusType.Quarterback:
				if(GetBonusLevel(bonusType) >= 1)
				{
					m_bonusDuration += 5;
				}
				break;
			case BonusType.GoldZ:
				if(GetBonusLevel(bonusType) >= 3)
				{
					m_bonusDuration += 5;
				}
				break;
		}

		// The tutorial bonus is set to 20 s and advances to step 6; bird extras below still add to
		// it.
		if(m_bTutorialMode)
		{
			if(m_tutorialStep == 5)
			{
				HideTut(5);
				m_bonusDuration = 20f;
				m_tutorialStep++;
			}
		}

		int markVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(7);
		if(markVal >= 1)
		{
			m_bonusDuration += (3 + markVal);
		}

		int tZomVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(13);
		if(tZomVal >= 1)
		{
			m_bonusDuration += (7 + tZomVal);
		}

		if(bonusType != BonusType.None) {
			isEndBonus = false;
			LeanTween.cancel(m_bonusAlertText.gameObject);
			m_bonusAlertText.text = bonusType.ToString();
			m_bonusAlertText.gameObject.SetActive(true);
			m_bonusAlertText.transform.localScale = Vector3.zero;


			// v runs 0 to 3 over 0.9 s: the text scales up during the first third, holds at full
			// size, then shrinks back, and is hidden at the end.
			LeanTween
				.value(m_bonusAlertText.gameObject, 0, 3f, 0.9f)
				.setOnUpdate((float v) => {
					if(v < 1f)
					{
						m_bonusAlertText.transform.localScale = Vector3.one * v;
					} else if(v < 2f) {
						m_bonusAlertText.transform.localScale = Vector3.one;
					} else {
						m_bonusAlertText.transform.localScale = Vector3.one * (3f - v);
					}
				})
				.setOnComplete(() => {
					m_bonusAlertText.gameObject.SetActive(false);
				})
				;
		}

		// Starter item 2 adds 10 s, and 5 s more when upgrade slot 44 is bought.
		if(m_markStarterItems[2])
		{
			m_bonusDuration += 10f;
			if(LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[44])
			{
				m_bonusDuration += 5f;
			}
		}

		// Picking up the active bonus again only refreshes the duration and alert; the controller
		// is not rebuilt.
		if(m_currentBonusType == bonusType)
		{
			return;
		}

		var currController = m_allControllers[(int) m_currentBonusType];
		var headZombie = currController.GetHeadZombie();

		// The new controller takes over the pack size and the lead's position, or (m_mapWeight, 0)
		// when there is no lead.
		Vector2 spawnPos = new Vector2(m_mapWeight, 0);
		if(headZombie != null)
		{
			spawnPos = headZombie.mapPos;
		}
		int zomCount = currController.CountZombie();
		currController.gameObject.SetActive(false);
		currController.Clear();

		BaseController bController = null;

		if(bonusType != BonusType.None)
		{
			bController = m_allControllers[(int)bonusType];
			m_currentBonusType = bonusType;
		}
		else {
		    bController = m_allControllers[(int)BonusType.None];
			m_currentBonusType = BonusType.None;
		}

		bController.gameObject.SetActive(true);
		bController.Setup(zomCount, spawnPos);
		m_currentController = bController;

		if(bonusType != BonusType.None) {
			// trigger trasition
			uiBonusEffect_landscape.SetGainBonus(bonusType);
			uiBonusEffect_portrait.SetGainBonus(bonusType);
			Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Transform);
			DoozyUI.UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(0).GetComponent<Animator>().Play("animTransform_landscape");
			DoozyUI.UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(1).GetComponent<Animator>().Play("animTransform_portrait");
			// Objects and the tick are frozen for the two-second transform animation;
			// WaitForEndBonusEffect releases them.
			GainBonusPauseObject(true);
			StartCoroutine(WaitForEndBonusEffect(2));
		}
	}

	/// <summary>
	/// Ends the current bonus, clears the bonus mission flags, makes the ground ahead safe and
	/// switches back to the base controller. At tutorial step 7 it also completes the tutorial and,
	/// five seconds later, turns on the mission panels.
	/// </summary>
	public void OnEndBonus()
	{
		if(m_tutorialStep == 7)
		{
			ShowTut(7);
			EndTutorial();
			m_bTutorialMode = false;
			LocalPlayerProfile.Instance.gameData.HasDoneTutorial = true;

			LocalPlayerProfile.Instance.SaveCommonData(true);

			LeanTween.delayedCall(5.0f, () => {
				ingameView.ShowPanelTarget(1);
				uiInGame.GetComponent<IngameView>().ShowMissionProgress(true);
				Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_S, null);
				Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_METER, null);
				Singleton<MissionTargetManager>.Instance.IsRunLessMeter = false;
				Singleton<MissionTargetManager>.Instance.IsRunLessTime = false;

				HideTut(7);
			});
		}

		bonusCheckMission = BonusType.None;
		isEndBonus = true;
		Singleton<MissionTargetManager>.Instance.IsGetMonsterBonus = false;
		Singleton<MissionTargetManager>.Instance.IsColCoinBonus = false;
		Singleton<MissionTargetManager>.Instance.IsOnBonus = false;

		MakeSafeNextArea();
		OnGainBonus(BonusType.None);
	}

	/// <summary>
	/// Adds val to the run's gold and updates the counter.
	/// </summary>
	public void GainDiamon(int val, int groupId = -1)
	{
		m_goldCollected += val;
		m_goldCollectedText.text = string.Format("{0}", m_goldCollected);
	}

	public void StatisticJump(bool bLongJump)
	{
		m_gameStatisticData.m_totalJump++;
		if(!bLongJump)
		{
			m_gameStatisticData.m_tunnelShortJump++;
		}
	}

	public void StatisticDustbins()
	{
		m_gameStatisticData.m_totalDustbin++;
		m_gameStatisticData.m_tunnelDustbin++;
	}

	public void StatisticCar()
	{
		if(m_bTutorialMode && m_tutorialStep == 4)
		{
			HideTut(4);
			m_tutorialStep += 1;
		}
	}

	public void StatisticBonus()
	{
		m_gameStatisticData.m_totalBonus++;
		QuestMgr.Instance.SignalAction("collect_bonus");
	}

	public void StatisticSkipCar(int no)
	{
		if(m_gameStatisticData.m_flipFirstCarStrike == -1)
		{
			m_gameStatisticData.m_flipFirstCarStrike = no;
		}
	}

	/// <summary>
	/// Chance of a coin from a car. Starting at 100, each equipped bird bonus shrinks the threshold
	/// and the chance is 100 minus it: bird 3 at level 1 gives 95, bird 17 at level 2 gives 79,
	/// bird 21 gives 63, so the chance is 37. Starter item 4 sets the threshold to 0 first.
	/// </summary>
	public bool RandomCoinCar()
	{
		int threshHold = 100;
		if(m_markStarterItems[4])
		{
			threshHold = threshHold * 0 / 100;
		}

		int markVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(3);
		if(markVal == 1)
		{
			threshHold = threshHold * 95 / 100;
		} else if(markVal == 2)
		{
			threshHold = threshHold * 92 / 100;
		} else if(markVal == 3)
		{
			threshHold = threshHold * 90 / 100;
		}

		int collVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(17);
		if(collVal == 1)
		{
			threshHold = threshHold * 88 / 100;
		} else if(collVal == 2)
		{
			threshHold = threshHold * 84 / 100;
		} else if(collVal == 3)
		{
			threshHold = threshHold * 80 / 100;
		}

		int allDemVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(21);
		if(allDemVal >= 1)
		{
			threshHold = threshHold * 80 / 100;
		}

		int diffVal = 100 - threshHold;

		if(diffVal <= 0)
		{
			return false;
		}

		return GLRandom.Range(0, 101) <= diffVal;
	}

	/// <summary>
	/// Same scheme for bombs: starter item 3 takes the threshold to 80, bird 2 at level 3 to 72, so
	/// the chance is 28 before any other bird.
	/// </summary>
	public bool RandomCoinBomb()
	{
		int threshHold = 100;
		if(m_markStarterItems[3])
		{
			threshHold = threshHold * 80 / 100;
		}
		int markVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(2);
		if(markVal == 1)
		{
			threshHold = threshHold * 95 / 100;
		} else if(markVal == 2)
		{
			threshHold = threshHold * 92 / 100;
		} else if(markVal == 3)
		{
			threshHold = threshHold * 90 / 100;
		}

		int collVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(16);
		if(collVal == 1)
		{
			threshHold = threshHold * 88 / 100;
		} else if(collVal == 2)
		{
			threshHold = threshHold * 84 / 100;
		} else if(collVal == 3)
		{
			threshHold = threshHold * 80 / 100;
		}

		int allDemVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(21);
		if(allDemVal >= 1)
		{
			threshHold = threshHold * 80 / 100;
		}

		int diffVal = 100 - threshHold;


		if(diffVal <= 0)
		{
			return false;
		}

		return GLRandom.Range(0, 101) <= diffVal;
	}

	/// <summary>
	/// Extra coins for a perfect action: 2 to 4 from bird 6, 6 to 10 from bird 15, and 10 from bird
	/// 21; e.g. levels 1 and 3 of the first two give 12.
	/// </summary>
	public int GetExtraPerfectCoin()
	{
		int retValue = 0;
		int markVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(6);
		if(markVal == 1)
		{
			retValue += 2;
		} else if(markVal == 2)
		{
			retValue += 3;
		} else if(markVal == 3)
		{
			retValue += 4;
		}

		int colVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(15);
		if(colVal == 1)
		{
			retValue += 6;
		} else if(colVal == 2)
		{
			retValue += 8;
		} else if(colVal == 3)
		{
			retValue += 10;
		}

		int allDemVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(21);
		if(allDemVal >= 1)
		{
			retValue += 10;
		}

		return retValue;
	}

	/// <summary>
	/// Extra brains at run end: the level of bird 1, 3 plus the level of bird 11, and 6 from bird
	/// 20; e.g. bird 1 at level 2 and bird 11 at level 1 give 6.
	/// </summary>
	public int GetExtraEndGameBrain()
	{
		int retValue = 0;
		int gainVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(1);
		if(gainVal >= 1)
		{
			retValue += gainVal;
		}

		int sTunnelVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(11);
		if(sTunnelVal >= 1)
		{
			retValue += 3 + sTunnelVal;
		}

		int allDemVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(20);
		if(allDemVal >= 1)
		{
			retValue += 6;
		}

		return retValue;
	}

	/// <summary>
	/// Reborn zombies from birds: bird 5 gives one with a 50, 75 or 100 chance by level, and bird 9
	/// gives two (three at level 3) with a 50 or 100 chance, so both at level 3 give 4.
	/// </summary>
	private int BirdReborn()
	{
		int reBirdCount = 0;

		int birdMarkValue = 0;
		int bMarkBirdRadom = 1;

		int markVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(5);
		if(markVal == 1)
		{
			birdMarkValue = 50;
		} else if(markVal == 2)
		{
			birdMarkValue = 75;
		} else if(markVal == 3)
		{
			birdMarkValue = 100;
		}

		int rand = GLRandom.Range(0, 101);
		if(rand <= birdMarkValue)
		{
			reBirdCount += bMarkBirdRadom;
		}

		int birdMarkRValue = 0;
		int bMarkRBirdRadom = 2;
		int markRVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(9);

		if(markRVal == 1)
		{
			birdMarkRValue = 50;
		} else if(markRVal == 2)
		{
			birdMarkRValue = 100;
		} else if(markRVal == 3)
		{
			birdMarkRValue = 100;
			bMarkRBirdRadom = 3;
		}

		int randr = GLRandom.Range(0, 101);
		if(randr <= birdMarkRValue)
		{
			reBirdCount += bMarkRBirdRadom;
		}

		return reBirdCount;
	}

	/// <summary>
	/// Freezes or releases the run around the bonus transform. m_bBusing stops OnGameStep and every
	/// active body becomes static or dynamic again. Nothing happens once the mission is finished.
	/// </summary>
	public void GainBonusPauseObject(bool isPause) {
		if(Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.isFinish)
		{
		    return;
		}
		m_bBusing = isPause;
		UpdateTimeScale();

		GameObjectPreloader.QueryAllActivated(ref m_activeObjects, ref m_activeGroundObjets);

		foreach(var item in m_activeObjects)
		{
			Rigidbody2D body = item.GetComponent<Rigidbody2D>();
			if(body != null)
			{
				if(isPause) {
					body.bodyType = RigidbodyType2D.Static;
				} else {
					body.bodyType = RigidbodyType2D.Dynamic;
				}
			}
		}
	}

	/// <summary>
	/// After secs the transform animation plays out; 0.5 s later the dialog is hidden and the bonus
	/// mission is triggered, while the objects are released right away.
	/// </summary>
	private IEnumerator WaitForEndBonusEffect(float secs) {
		yield return new WaitForSeconds(secs);

	    DoozyUI.UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(0).GetComponent<Animator>().Play("animTransform_out_landscape");
		DoozyUI.UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(1).GetComponent<Animator>().Play("animTransform_out_portrait");


		LeanTween.delayedCall(0.5f, () => {
		    var transformDialog = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Transform);
		    Singleton<DialogManager>.Instance.HideDialog(transformDialog);
            Singleton<MissionTargetManager>.Instance.IsOnBonus = true;
            Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.RUN_S_BONUS, bonusCheckMission);
        });
		GainBonusPauseObject(false);
	}

	/// <summary>
	/// equippedHats is indexed like the hat shop group's items, so index i adds items[i].id. The
	/// wearing list is cleared too and is rebuilt by hat gains and shop calls.
	/// </summary>
	public void UpdateEquippedHats()
	{
		WearingHatId.Clear();
		EquippedHatIdx.Clear();
			for (int i = 0, n = LocalPlayerProfile.Instance.gameData.equippedHats.Length; i < n; i++) {
				if (LocalPlayerProfile.Instance.gameData.equippedHats[i]) {
					var iapGroups = SIS.IAPManager.GetInstance().IAPs;
					SIS.IAPGroup hatGroup = iapGroups.Find(group => group.name == "HATSHOP");
					var hatId = hatGroup.items[i].id;
					EquippedHatIdx.Add(hatId);
				}
			}
	}

	/// <summary>
	/// The +1 bubble rises 100 units, drifts 10 left and 75 up in 0.4 s, then flies 200 left and 75
	/// down while shrinking to 0.1, and is hidden at the end.
	/// </summary>
	private void ShowPlusZombieBuble(Vector2 spawnPos)
	{
		GameObject objectSpawn = CFX_SpawnSystem.GetNextObject(m_bubblePlus, true);
		RectTransform bubbleTransform = objectSpawn.GetComponent<RectTransform>();

		Vector2 bubbleSpawnPos = spawnPos;
		bubbleSpawnPos.y += 100;

		bubbleTransform.transform.parent = DamageHintMgr.Instance.transform;
		bubbleTransform.anchoredPosition = bubbleSpawnPos;
		bubbleTransform.transform.localScale = new Vector3(1, 1, 1);

		Vector2 flyPos = bubbleSpawnPos;
		flyPos.x -= 10;
		flyPos.y += 75;

		bubbleTransform.DOAnchorPos(flyPos, 0.4f).onComplete = delegate()
		{
			Vector2 targetPos = flyPos;
			targetPos.x -= 200f;
			targetPos.y -= 75;
			bubbleTransform.DOAnchorPos(targetPos, 0.4f).onComplete = delegate()
			{
				bubbleTransform.gameObject.SetActive(false);
			};
			bubbleTransform.DOScale(0.1f, 0.8f);
		};
		bubbleTransform.DOScale(1f, 0.5f);
	}

	/// <summary>
	/// The -1 bubble flies 240 left and 20 up in 0.5 s, then 120 left and 50 down while shrinking,
	/// and is hidden at the end.
	/// </summary>
	private void ShowMinusZombieBubble(Vector2 spawnPos)
	{
		GameObject buble = CFX_SpawnSystem.GetNextObject(m_bubbleMinus, true);
		RectTransform bubbleTransform = buble.GetComponent<RectTransform>();

		Vector2 bubbleSpawnPos = spawnPos;

		buble.transform.SetParent(DamageHintMgr.Instance.transform, false);
		bubbleTransform.anchoredPosition = bubbleSpawnPos;
		buble.transform.localScale = new Vector3(1, 1, 1);

		Vector2 flyPos = bubbleSpawnPos;
		flyPos.x -= 240;
		flyPos.y += 20;

		bubbleTransform.DOAnchorPos(flyPos, 0.5f).onComplete = delegate()
		{
			Vector2 targetPos = flyPos;
			targetPos.x -= 120f;
			targetPos.y -= 50;
			bubbleTransform.DOAnchorPos(targetPos, 0.5f).onComplete = delegate()
			{
				buble.gameObject.SetActive(false);
			};
			bubbleTransform.DOScale(0.1f, 0.3f);
		};
		bubbleTransform.DOScale(1.5f, 0.5f);
	}

	/// <summary>
	/// Moves to the next owned background theme, or wraps to 0 when no later one is owned.
	/// </summary>
	public void ChangeTheme()
	{
		LoggerUtils.Log("Change Theme");
		var ownThemes = LocalPlayerProfile.Instance.gameData.ownThemes;
		// E.g. with owned flags true, false, true, false and current index 2, no later theme is
		// owned, so the index wraps to 0.
		int newBackgroundThemeTIndex = currentThemeBackgroundIndex + 1;
		bool foundOwned = false;
		if (newBackgroundThemeTIndex < ownThemes.Length) {
			for (int i = newBackgroundThemeTIndex; i < ownThemes.Length; i++) {
				if (ownThemes[i]) {
					newBackgroundThemeTIndex = i;
					foundOwned = true;
					break;
				}
			}
		}

		if(!foundOwned) {
			newBackgroundThemeTIndex = 0;
		}
		currentThemeBackgroundIndex = newBackgroundThemeTIndex;

		GetTheme();
	}

	/// <summary>
	/// Detaches the transition theme from the tunnel ground and resets its trigger children so they
	/// fire again the next time it is attached.
	/// </summary>
	public void HideTransitionTheme()
	{
		m_transtionTheme.transform.SetParent(null);
		m_transtionTheme.transform.GetComponentInChildren<TriggerChangeTheme>(true).ResetTrigger();
		m_transtionTheme.transform.GetComponentInChildren<TriggerChangeSpeed>(true).ResetTrigger();
		m_transtionTheme.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs as the pack enters a new tunnel; it acts only while fewer tunnels have been reached
	/// than generated. It records the pack peak, grants a zombie for bird 4 at certain zones,
	/// advances the real tunnel and zone name, and moves the ground tile theme to the next owned
	/// one.
	/// </summary>
	public void IncreaseSpeed()
	{
		int currZomAmount = m_currentController.CountZombie();
		if(m_gameStatisticData.m_maxZombies < currZomAmount)
		{
			m_gameStatisticData.m_maxZombies = currZomAmount;
		}

		if(m_tunnelIdx != m_realTunnelIdx)
		{
			// Same cycle as GenerateZoneMap, driven by tunnels reached: with four maps, real
			// tunnel 0 gives zone 1 and 3 gives 1 again.
			int realZoneIdx =  m_activeMaps.Count > 1 ? 1+ m_realTunnelIdx % (m_activeMaps.Count - 1) : 0;
			var nextZoneParam = DataConfigMrg.Instance.zoneParams[ m_activeMaps[realZoneIdx] ];

			int markValH3Val = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(4);

			if((markValH3Val == 1 && realZoneIdx == 2) || (markValH3Val == 2 && realZoneIdx == 1))
			{
				SignalGainZombie(LocalPlayerProfile.Instance.gameData.equipedBird0 == 4 ? m_birds[0].mapPos : m_birds[1].mapPos);
			}

			m_realTunnelIdx += 1;
			LoggerUtils.LogError("Increase Speed: " + GetCurrenMoveXSpeed() + " Tunnel:" + m_realTunnelIdx + "/" + m_activeMaps.Count);

			m_zoneNameText.text = nextZoneParam.Name;

			m_gameStatisticData.m_tunnelShortJump = 0;
			m_gameStatisticData.m_tunnelDustbin = 0;

			var ownThemes = LocalPlayerProfile.Instance.gameData.ownThemes;
			int newBackgroundThemeTIndex = currentThemeBackgroundIndex + 1;
			bool foundOwned = false;
			if (newBackgroundThemeTIndex < ownThemes.Length) {
				for (int i = newBackgroundThemeTIndex; i < ownThemes.Length; i++) {
					if (ownThemes[i]) {
						newBackgroundThemeTIndex = i;
						foundOwned = true;
						break;
					}
				}
			}

			if(!foundOwned) {
				newBackgroundThemeTIndex = 0;
			}
			currentThemeGroundTileIndex = newBackgroundThemeTIndex;
		}
	}

	public void AddToInitZombieList(ZombieObject zom)
	{
		m_initZombieList.Add(zom);
		zom.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
	}

	/// <summary>
	/// Keeps the longer of the running and requested shake; OnGameStep applies it.
	/// </summary>
	public void DoShake(float duration = 0.5f)
	{
		m_shakeDuration = Mathf.Max(m_shakeDuration, duration);
	}

	/// <summary>
	/// Moves the object by noise for 0.5 s. The damper stays 1 for the first half and falls to 0 at
	/// the end, e.g. 0.5 at three quarters; the position is restored afterwards.
	/// </summary>
	private IEnumerator Shake()
	{
		float elapsed = 0.0f;
		float duration = 0.5f;
		float speed = 1.0f;
		float magnitudeY = 20.0f;
		float magnitudeX = 10.0f;

		Vector3 originalPos = transform.position;

		float randomStart = GLRandom.Range(-1000.0f, 1000.0f);

		while (elapsed < duration) {
			elapsed += Time.deltaTime;

			float percentComplete = elapsed / duration;
			float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

			var alpha = randomStart + speed * percentComplete;

			// map noise to [-1, 1]
			float x = Util.Noise.GetNoise(alpha, 0, 0) * 2.0f - 1.0f;
			float y = Util.Noise.GetNoise(0, alpha, 0) * 2.0f - 1.0f;

			x *= magnitudeX * damper;
			y *= magnitudeY * damper;

			transform.position = new Vector3(x, y, originalPos.z);

			yield return null;
		}

		transform.position = originalPos;
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// The motor boost adds 2 to the move speed while active.
	/// </summary>
	public void GainMotorSpeedUp(bool gain)
	{
		increaseSpeedOffset = gain ? 2 : 0;
	}

	public void WatchAdsAndGainGoldBonus(GoldBonusStatus status , Button btnStatus)
	{
		OnGainGoldBonus(1, status, btnStatus);
	}

	int prevPressGoldButtonIndx = -1;

	/// <summary>
	/// Only a result of 1 grants the boost: ten units of gold bonus time with the given status, and
	/// the button is hidden.
	/// </summary>
	public void OnGainGoldBonus(int adShowResult, GoldBonusStatus status, Button btnStatus)
	{
		if(adShowResult == 1)
		{
			prevPressGoldButtonIndx++;

			// start gold boost effect
			LocalPlayerProfile.Instance.gameData.GoldBonusTimeLeft = 10;
			LocalPlayerProfile.Instance.gameData.CurrentGoldBonusStatus = status;
			btnStatus.gameObject.SetActive(false);
		}
	}

	private void CheckAdsReadyForShowGoldBoost()
	{
	}

	UnityEngine.UI.Button [] goldBoostButton;

	private IEnumerator CheckAdsCoroutine()
	{
		yield return new WaitForSeconds(5f);
	}

	/// <summary>
	/// Recomputes one type's upgrade level after a purchase: slot 6 belongs to type 1, whose tiers
	/// are slots 4 to 7. Only a level change of type 0 rebuilds the starting pack.
	/// </summary>
	public void UpdateBonusLevel(int bonusIdx)
	{
		int oldLevel = -1;
		int bonusType = bonusIdx / 4;
		if (bonusType==0) {
			oldLevel = m_bonusLevels[bonusType];
		}
		int startIdx = bonusType * 4;
		int currLevel = -1;
		for(int j = 0; j < 4; j++)
		{
			bool isBought = false;

			isBought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[startIdx + j];
			if(isBought)
			{
				currLevel = j;
			} else
			{
				break;
			}
		}
		m_bonusLevels[bonusType] = currLevel;

		if (bonusType==0 && oldLevel!=currLevel) {
			//ZombieMode Changed
			CreateInitZombie();
		}
	}

	/// <summary>
	/// Rebuilds the starting pack, but not during a run. Size is 2 plus the pack upgrade level,
	/// plus bird extras, doubled by starter item 1: level 1 gives 3, bird 4 at level 2 makes 4,
	/// bird 14 at level 1 makes 7, and the item makes 14. The tutorial forces 1 and the debug layer
	/// can override it.
	/// </summary>
	private void CreateInitZombie()
	{
		if(IsPlaying)
		{
			return;
		}

		int zomAmount = 1 + (m_bonusLevels[(int) BonusType.None] + 1);

		int markVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(4);
		if( markVal == 2)
		{
			zomAmount += 1;
		}
		int tZomVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(14);
		if(tZomVal >= 1)
		{
			zomAmount += 2 + tZomVal;
		}

		int allDemVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(20);
		if(allDemVal == 2)
		{
			zomAmount += 5;
		}

		if(m_markStarterItems[1])
		{
			zomAmount *= 2;
		}

		if(m_bTutorialMode)
		{
			zomAmount = 1;
		}

		if(m_debugLayer != null && m_debugLayer.GetInitZom() != -1)
		{
			zomAmount = m_debugLayer.GetInitZom();
		}

		m_currentController.Clear();
		m_initZombieList.Clear();
		m_currentController.Setup(zomAmount, Vector2.zero);
		m_currentController.FreeZombie();
		m_brainCollected = zomAmount;
		m_brainCollectedText.text = string.Format("{0}", m_brainCollected);
	}

	/// <summary>
	/// Plays the hide animation on the child named "tut_" + step in both the landscape and the
	/// portrait layout.
	/// </summary>
	private void HideTut(int tutStep) {
		string tagStr = "tut_" + tutStep;
		m_tutorialLandscape.transform.Find(tagStr).GetComponent<Animator>().Play("animHideTut");
		m_tutorialPortrait.transform.Find(tagStr).GetComponent<Animator>().Play("animHideTut");
	}

	/// <summary>
	/// Shows the step's hint in both layouts and hides the previous step's hint.
	/// </summary>
	private void ShowTut(int tutStep) {

		string tagStr = "tut_" + tutStep;

		m_tutorialLandscape.transform.Find(tagStr).gameObject.SetActive(true);
		m_tutorialPortrait.transform.Find(tagStr).gameObject.SetActive(true);

		if(tutStep > 0)
			{

			tagStr = "tut_" + (tutStep - 1);
			m_tutorialLandscape.transform.Find(tagStr).gameObject.SetActive( false );
			m_tutorialPortrait.transform.Find(tagStr).gameObject.SetActive( false );

		}
	}

	/// <summary>
	/// Pausing also mutes the bonus sound effects; time scale follows the new state.
	/// </summary>
	public void OnPauseGame(bool bPause)
	{
		m_bPausing = bPause;

		if(bPause) {
			MusicManager.instance.OffSFXBonus();
		}
		UpdateTimeScale();
	}

	/// <summary>
	/// Time runs when the run is in progress or ended (menus and results), and stops only while
	/// paused mid-run.
	/// </summary>
	private void UpdateTimeScale()
	{
		int timeScale;
		if(m_bEnded ||  IsPlaying)
		{
			timeScale = 1;
		} else
		{
			timeScale = 0;
		}
		Time.timeScale = timeScale;
	}

	public void ShowWarningMovingCar()
	{
		m_warningIcon.SetActive(true);
	}

	LTDescr m_warningDelayCall;

	/// <summary>
	/// Hides the icon half a second after the call, only if it is showing.
	/// </summary>
	public void HideWarningMovingCar() {
		if(m_warningIcon.activeSelf)
		{
			LeanTween.delayedCall(0.5f, () => {
				m_warningIcon.SetActive(false);
			});
		}
	}

	public void RemoveHatFromShop( string hatId)
	{
		Instance.WearingHatId.Remove(hatId);
		uiShop.UpdateNumberHat();
	}

	public void AddHatFromShop( string hatId)
	{
		Instance.WearingHatId.Add(hatId);
		uiShop.UpdateNumberHat();
	}

	public void BackFromShop()
	{
		CreateInitZombie();
		DoozyUI.UIManager.HideUiElement("Shop_panel_info", "MontersRun", true);
		Singleton<BoostControl>.Instance.SetVisiblePanelStatus(true);
		bool viewResultVisibleStatus = DoozyUI.UIManager.GetUiElements("Result", "MontersRun")[0].isVisible;
	}

	/// <summary>
	/// Leaves a run from the in-game menu: resumes audio, then shows the target notice or, with no
	/// target passed, the results and main menu before resetting the game.
	/// </summary>
	public void BackFromIGM()
	{
		isBackFromIGM = true;
		MusicManager.instance.OnSFXBonus();
		MusicManager.instance.StopSoundBonus();
		OnPauseGame(false);
		MusicManager.instance.RunSoundResult();
		var igm = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.IGM);
		Singleton<DialogManager>.Instance.HideDialog(igm);
		int currentTarget = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget.currentTarget;
		if (currentTarget > 1) {
			ingameView.ShowNotify(
				() => Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.FadeWin, null, true),
				"YOU REACHED " + (currentTarget-1) + " TARGET");
		} else if (currentTarget <= 1) {
			// SHOW FADE TO RESULT
			var uIResult = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Result).GetComponent<UIResult>();
			uIResult.currentMissionFailed = Singleton<MissionTargetManager>.Instance.CurrentMissionTarget;
			Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Result);
			var viewResult = Singleton<ViewManager>.Instance.FindView(ViewIndex.MainMenu);
			if(!viewResult.isVisible) {
				Singleton<ViewManager>.Instance.SwitchView(ViewIndex.MainMenu);
			}
            ResetGame();
        }
	}

	/// <summary>
	/// Position of the hat id in the hat shop group, or -1 when absent.
	/// </summary>
	public int GetHatIndex(string hat)
	{
		return hatGroup.items.FindIndex( (item) => {
			return item.id == hat;
		});
	}

	SIS.IAPGroup hatGroup;

	public void ResumeFromIGM()
	{
		MusicManager.instance.RunSoundIG();
		MusicManager.instance.OnSFXBonus();
		OnPauseGame(false);
		var igm = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.IGM);
		Singleton<DialogManager>.Instance.HideDialog(igm);
	}

	/// <summary>
	/// Walks the portrait layout's child count for both layouts, so the landscape layout needs at
	/// least as many children.
	/// </summary>
	private void HideAllTut()
	{
		for(int i = m_tutorialPortrait.transform.childCount, j = 0; j < i; j++)
		{
			m_tutorialPortrait.transform.GetChild(j).gameObject.SetActive( false );
			m_tutorialLandscape.transform.GetChild(j).gameObject.SetActive( false );
		}
	}

	float m_rebornBuffDuration;
	public bool isInRebornBuff
	{
		get {
			return m_rebornBuffDuration > 0f;
		}
	}

	/// <summary>
	/// Checks the connection first; with internet the top 10 are requested and the leaderboard is
	/// shown after the loading popup, otherwise a toast reports it.
	/// </summary>
	private void ShowLeaderBoard() {
		Singleton<InternetConntectionWatcher>.Instance.CheckInternetImmediately(
			(hasInternet) => {
				if(hasInternet) {
					scvLeaderBoard.GetLeaderBoardFromServer(10);
					Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.LoadingPopup, () => {
						Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Leaderboard);
					}, true);
				}else {
					Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.PopUp);
					UIPopupToast.Instance.ShowPopup("There is no internet connection! Please check the connection and try again!");
				}
			}
		);
	}

	/// <summary>
	/// Replaces the inspector references with those held by DataInGame.
	/// </summary>
	private void MappingData() {
		m_zombieCountText = Singleton<DataInGame>.Instance.zombieCountText;
		m_brainCollectedText = Singleton<DataInGame>.Instance.brainCollectedText;
		m_goldCollectedText = Singleton<DataInGame>.Instance.goldCollectedText;
		uiBonusEffect_landscape = Singleton<DataInGame>.Instance.uIBonusEffect_Landscape;
		uiBonusEffect_portrait = Singleton<DataInGame>.Instance.uIBonusEffect_Portrait;
		m_tutorialLandscape = Singleton<DataInGame>.Instance.tutorialLanscape;
		m_tutorialPortrait = Singleton<DataInGame>.Instance.tutorialPortrait;
		m_warningIcon = Singleton<DataInGame>.Instance.warningIcon;
		uiShop = Singleton<DataInGame>.Instance.uiShop;
		m_txtHighScore = Singleton<DataInGame>.Instance.txtHighScore;
		btnPause = Singleton<DataInGame>.Instance.btnPause;
		panelOverlay = Singleton<DataInGame>.Instance.panelOverlay;
		btnLeaderBoard = Singleton<DataInGame>.Instance.btnLeaderBoard;
		scvLeaderBoard = Singleton<DataInGame>.Instance.scvLeaderBoard;
		uiInGame = Singleton<DataInGame>.Instance.uIInGame;
	}

	private bool m_bEnded;

	private bool hasShowSecondChance = false;

	[SerializeField]
	private GroundTransition m_groundTransition;

	/// <summary>
	/// Per-group processed and member counts, indexed by group id; CreateGoldGroup and
	/// GenerateZoneMap append both together as ids are handed out.
	/// </summary>
	private List<int> m_processGroups = new List<int>();
	private List<int> m_memberGroups = new List<int>();

	/// <summary>
	/// Refilled from the pool by QuerryAndChop and GainBonusPauseObject; OnGameStep steps the
	/// objects held here.
	/// </summary>
	private List<BaseObject> m_activeObjects = new List<BaseObject>();
	private List<BaseObject> m_activeGroundObjets = new List<BaseObject>();

	/// <summary>
	/// Adds a preload ground entry sized from length: up to 5 gives count 2 and size 5, up to 8
	/// gives 3 and 8, up to 10 gives 4 and 10, longer gives 5 and 12; e.g. 7 gives count 3, size 8.
	/// </summary>
	private void GetGroundObject(int length, int posX, int posY)
	{
		int preloadCount = 0;
		int preloadLength = 0;

		if(length <= 1)
		{
			preloadCount = 0;
			preloadLength = 1;
		} else if(length <= 2)
		{
			preloadCount = 1;
			preloadLength = 2;
		}

		if(length <= 5)
		{
			preloadCount = 2;
			preloadLength = 5;
		} else if(length <= 8)
		{
			preloadCount = 3;
			preloadLength = 8;
		} else if(length <= 10)
		{
			preloadCount = 4;
			preloadLength = 10;
		} else {
			preloadCount = 5;
			preloadLength = 12;
		}
		PlacementObjectInfo placementObject = new PlacementObjectInfo();
		placementObject.ObjectType = ObjectType.PreloadGround;
		placementObject.Count = preloadCount;
		placementObject.MapX = posX;
		placementObject.MapY = posY;
		placementObject.SizeX = preloadLength;
		placementObject.SizeY = 4f;
		m_workingLevelConfig.PlacementObjects.Add(placementObject);
	}

	/// <summary>
	/// Destroys the component only if it is in the preload list, removing it from the list first.
	/// </summary>
	internal void RemovePreloadGround(GroundObject groundObject)
	{
		if (this.listPreloadGround.Contains(groundObject))
		{
			this.listPreloadGround.Remove(groundObject);
			Destroy(groundObject);
		}
	}

	/// <summary>
	/// Audio is paused when this component is disabled and follows the application's pause state.
	/// </summary>
	private void OnDisable()
	{
		AudioListener.pause = true;
	}

	void OnApplicationPause(bool pauseStatus)
	{
        AudioListener.pause = pauseStatus;
	}
}
