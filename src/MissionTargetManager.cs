/*
 * Tracks the player's current mission and its three staged targets, turning gameplay events into
 * progress and showing it in the main menu, the in-game view and dialogs. TriggerMission ignores
 * events that do not match the mission's type. Counting events add to CurrentMissionTarget.doing
 * directly, while time and distance types start a coroutine that ticks once a second. Progress
 * goes through DoMission, which passes the value to MissionDataManager and then calls
 * UpdateIngameMissionProgress to redraw text, fill bar and stars. View, dialog and data references
 * are looked up on first use and cached in fields.
 */
using DoozyUI;
using Simple_Utility_Template;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MissionTargetManager : Singleton<MissionTargetManager>
{
	/// <summary>
	/// Caches the same MainMenuView lookup as mainMenuView; ShowMissionTarget fills this one and
	/// ShowIconMission fills the other.
	/// </summary>
	private MainMenuView menuView;

	private MissionDataManager missionData;

	private IngameView ingameView;

	private IGMDialog igmDialog;

	private MainMenuView mainMenuView;

	private FadeWinDialog fadeWinDialog;

	/// <summary>
	/// The looping coroutines check this after each one-second wait, so setting it true ends them
	/// on their next tick; TriggerMission sets it back to false.
	/// </summary>
	public bool isStop;

	/// <summary>
	/// Matched by sprite name against CurrentMissionTarget.nameIcon in ShowIconMission.
	/// </summary>
	public Sprite[] missionIcon;

	/// <summary>
	/// Shared elapsed-second count for the time and distance coroutines; only one of them runs at a
	/// time because TriggerMission stops all coroutines before starting one.
	/// </summary>
	private int timeCount;

	/// <summary>
	/// Seconds counted by RunBonus, which only advances while isOnBonus is true.
	/// </summary>
	private int timeCountBonus;

	private bool isRunLessMeter;

	private bool isRunLessTime;

	private bool isGetMonsterBonus;

	private bool isColCoinBonus;

	private bool isCountGainMonster;

	private bool isOnBonus;

	/// <summary>
	/// Start value for the animated counter of distance missions; a tween sets it to the reached
	/// value when it completes, so the next tween continues from there.
	/// </summary>
	private float lastCounterValue;

	/// <summary>
	/// The getter finds MissionDataManager when none is cached, but the setter does not, so it
	/// relies on an earlier lookup having filled missionData.
	/// </summary>
	public MissionInfo CurrentMissionTarget
	{
		get
		{
			if (missionData == null)
			{
				missionData = UnityEngine.Object.FindObjectOfType<MissionDataManager>();
			}
			return missionData.currentMissionInfo;
		}
		set
		{
			missionData.currentMissionInfo = value;
		}
	}

	public int TimeCount
	{
		set
		{
			timeCount = value;
		}
	}

	public int TimeCountBonus
	{
		set
		{
			timeCountBonus = value;
		}
	}

	public bool IsRunLessMeter
	{
		get
		{
			return isRunLessMeter;
		}
		set
		{
			isRunLessMeter = value;
		}
	}

	public bool IsRunLessTime
	{
		get
		{
			return isRunLessTime;
		}
		set
		{
			isRunLessTime = value;
		}
	}

	public bool IsGetMonsterBonus
	{
		get
		{
			return isGetMonsterBonus;
		}
		set
		{
			isGetMonsterBonus = value;
		}
	}

	public bool IsColCoinBonus
	{
		get
		{
			return isColCoinBonus;
		}
		set
		{
			isColCoinBonus = value;
		}
	}

	public bool IsCountGainMonster
	{
		get
		{
			return isCountGainMonster;
		}
		set
		{
			isCountGainMonster = value;
		}
	}

	public bool IsOnBonus
	{
		get
		{
			return isOnBonus;
		}
		set
		{
			isOnBonus = value;
		}
	}

	/// <summary>
	/// Every call raises the saved reset counter, which can override the requested difficulty:
	/// multiples of 5 give Normal, other multiples of 8 give Hard. For example 5 and 10 give
	/// Normal, 8 and 16 give Hard, and 40 gives Normal because the 5 test runs first. Progress
	/// fields, counters and flags are then cleared and the menu, icons and in-game progress are
	/// redrawn.
	/// </summary>
	private void CreateMissionTarget(DifficultMisison difficult)
	{
		if (missionData == null)
		{
			missionData = UnityEngine.Object.FindObjectOfType<MissionDataManager>();
		}
		LocalPlayerProfile.Instance.gameData.ResetTimesMissionInfo++;
		int resetTimesMissionInfo = LocalPlayerProfile.Instance.gameData.ResetTimesMissionInfo;
		if (resetTimesMissionInfo > 0)
		{
			if (resetTimesMissionInfo % 5 == 0)
			{
				difficult = DifficultMisison.Normal;
			}
			else if (resetTimesMissionInfo % 8 == 0)
			{
				difficult = DifficultMisison.Hard;
			}
		}
		CurrentMissionTarget.doing = 0;
		CurrentMissionTarget.currentTarget = 1;
		CurrentMissionTarget.isFinish = false;
		missionData.CreateMissionTarget(difficult);
		lastCounterValue = 0f;
		timeCount = 0;
		timeCountBonus = 0;
		isRunLessMeter = false;
		isRunLessTime = false;
		isGetMonsterBonus = false;
		isColCoinBonus = false;
		isCountGainMonster = false;
		ShowMissionTarget();
		ShowIconMission();
		UpdateIngameMissionProgress();
	}

	/// <summary>
	/// Fills the main menu mission panel and sets the in-game stars; "%d" in the description is
	/// replaced by the threshold of the current stage, and other currentTarget values leave it
	/// unreplaced.
	/// </summary>
	public void ShowMissionTarget()
	{
		if (missionData == null)
		{
			missionData = UnityEngine.Object.FindObjectOfType<MissionDataManager>();
		}
		if (menuView == null)
		{
			menuView = Singleton<ViewManager>.Instance.FindView(ViewIndex.MainMenu).GetComponent<MainMenuView>();
		}
		if (ingameView == null)
		{
			ingameView = Singleton<ViewManager>.Instance.FindView(ViewIndex.InGame).GetComponent<IngameView>();
		}
		if (CurrentMissionTarget != null)
		{
			menuView.missionTarget.typeName.text = CurrentMissionTarget.typeName;
			string description = CurrentMissionTarget.detailDescript;
			switch (CurrentMissionTarget.currentTarget)
			{
			case 1:
				description = description.Replace("%d", CurrentMissionTarget.target1.ToString());
				break;
			case 2:
				description = description.Replace("%d", CurrentMissionTarget.target2.ToString());
				break;
			case 3:
				description = description.Replace("%d", CurrentMissionTarget.target3.ToString());
				break;
			}
			menuView.missionTarget.description.text = description;
			// The cost shown here matches the 12 gems RefreshMission checks and deducts.
			menuView.missionTarget.costRefresh.text = "12";
			// Clearing listeners first keeps repeated calls from stacking several RefreshMission
			// handlers on the button.
			menuView.missionTarget.refreshBtn.onClick.RemoveAllListeners();
			menuView.missionTarget.refreshBtn.onClick.AddListener(RefreshMission);
			// One star is lit per completed stage: with currentTarget 3, stars 0 and 1 are active
			// and the rest hidden.
			for (int i = 0; i < ingameView.starLst.Length; i++)
			{
				if (i < CurrentMissionTarget.currentTarget - 1)
				{
					ingameView.starLst[i].gameObject.SetActive(value: true);
				}
				else
				{
					ingameView.starLst[i].gameObject.SetActive(value: false);
				}
			}
		}
		else
		{
			LoggerUtils.LogError("Not load mission");
		}
	}

	/// <summary>
	/// Spends 12 gems to replace the mission with a new one and saves the profile; with fewer gems
	/// it opens the token dialog instead.
	/// </summary>
	public void RefreshMission()
	{
		UIManager.PlaySound("sfxPurchase");
		if (LocalPlayerProfile.Instance.gameData.gem >= 12)
		{
			ResetMission();
			LocalPlayerProfile.Instance.gameData.gem -= 12;
			LocalPlayerProfile.Instance.SaveCommonData(false);
		}
		else
		{
			Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Trigger_Token, null, false);
		}
	}

	/// <summary>
	/// Requests Easy, though CreateMissionTarget may raise it to Normal or Hard from the reset
	/// counter; ingameView has been cached by ShowMissionTarget during that call.
	/// </summary>
	public void ResetMission()
	{
		CreateMissionTarget(DifficultMisison.Easy);
		ingameView.ResetAniMission();
	}

	/// <summary>
	/// Clears only the local counters and flags, leaving the stage and UI as they are; missionData
	/// is used without a lookup, so it must already be cached.
	/// </summary>
	public void RebootMission()
	{
		lastCounterValue = 0f;
		timeCount = 0;
		timeCountBonus = 0;
		isRunLessMeter = false;
		isRunLessTime = false;
		isGetMonsterBonus = false;
		isColCoinBonus = false;
		isCountGainMonster = false;
		missionData.ReBootMission();
	}

	/// <summary>
	/// The value is the absolute progress to record, not an amount to add.
	/// </summary>
	public void DoMission(int value)
	{
		if (missionData == null)
		{
			missionData = UnityEngine.Object.FindObjectOfType<MissionDataManager>();
		}
		missionData.DoMission(value);
		UpdateIngameMissionProgress();
	}

	/// <summary>
	/// Ignored in tutorial mode and whenever the trigger is not the current mission's type. The
	/// timed cases stop all coroutines before starting their own, which also cancels a running
	/// GetMonsterNoDieInS.
	/// </summary>
	public void TriggerMission(MissionTrigger trigger, object data = null)
	{
		if (Gameplay.Instance.m_bTutorialMode)
		{
			return;
		}
		int type = CurrentMissionTarget.type;
		if (type == (int)trigger)
		{
			isStop = false;
			switch (type)
			{
			case (int)MissionTrigger.RUN_S:
				StopAllCoroutines();
				StartCoroutine(RunCountTime());
				break;
			case (int)MissionTrigger.RUN_METER:
				StopAllCoroutines();
				StartCoroutine(RunMeter());
				break;
			case (int)MissionTrigger.RUN_S_BONUS:
				// Bonus-time counting starts only when the active bonus is the one the mission
				// asks for.
				if (CurrentMissionTarget.bonusType == Gameplay.Instance.bonusCheckMission)
				{
					StopAllCoroutines();
					StartCoroutine(RunBonus());
				}
				break;
			case (int)MissionTrigger.RUN_LESS_METER:
				StopAllCoroutines();
				StartCoroutine(RunLessMeter());
				break;
			case (int)MissionTrigger.RUN_S_LESS:
				StopAllCoroutines();
				StartCoroutine(RunLessTime());
				break;
			case (int)MissionTrigger.GET_MONSTER:
				CurrentMissionTarget.doing++;
				DoMission(CurrentMissionTarget.doing);
				break;
			case (int)MissionTrigger.GET_MONSTER_BONUS:
				if (isGetMonsterBonus && CurrentMissionTarget.bonusType == Gameplay.Instance.bonusCheckMission)
				{
					CurrentMissionTarget.doing++;
					DoMission(CurrentMissionTarget.doing);
				}
				break;
			// data carries the coin amount as a boxed int; a missing amount is ignored.
			case (int)MissionTrigger.COLL_COIN:
				if (data != null)
				{
					CurrentMissionTarget.doing += (int)data;
					DoMission(CurrentMissionTarget.doing);
				}
				break;
			case (int)MissionTrigger.COLL_COIN_BONUS:
				if (data != null && isColCoinBonus && CurrentMissionTarget.bonusType == Gameplay.Instance.bonusCheckMission)
				{
					CurrentMissionTarget.doing += (int)data;
					DoMission(CurrentMissionTarget.doing);
				}
				break;
			case (int)MissionTrigger.COLL_COIN_ANY_BONUS:
				// Counts coins taken while any non-zero bonus value is active.
				if (data != null && Gameplay.Instance.bonusCheckMission != 0)
				{
					CurrentMissionTarget.doing += (int)data;
					DoMission(CurrentMissionTarget.doing);
				}
				break;
			case (int)MissionTrigger.COLL_COIN_PERFECT:
				// Counts coins only when no bonus is active.
				if (data != null && Gameplay.Instance.bonusCheckMission == BonusType.None)
				{
					CurrentMissionTarget.doing += (int)data;
					DoMission(CurrentMissionTarget.doing);
				}
				break;
			// data is the time of the previous gain; if it lies more than five seconds back the
			// streak flag is cleared. This case adds no progress itself; it only keeps
			// isCountGainMonster up to date.
			case (int)MissionTrigger.GET_MONSTER_NODIE_S:
				if (isCountGainMonster)
				{
					if (data != null)
					{
						TimeSpan timeSpan = DateTime.UtcNow.Subtract((DateTime)data);
						if (timeSpan.TotalSeconds > 5.0)
						{
							isCountGainMonster = false;
						}
					}
					// Each call restarts the 5-second timer.
					StopCoroutine("GetMonsterNoDieInS");
					StartCoroutine("GetMonsterNoDieInS");
				}
				else
				{
					StopCoroutine("GetMonsterNoDieInS");
				}
				break;
			// The plain event types below each add one per trigger.
			case (int)MissionTrigger.GET_BONUS_1G:
				CurrentMissionTarget.doing++;
				DoMission(CurrentMissionTarget.doing);
				break;
			case (int)MissionTrigger.JUMP_OBSTACLE:
				CurrentMissionTarget.doing++;
				DoMission(CurrentMissionTarget.doing);
				break;
			case (int)MissionTrigger.JUMP_HOLE:
				CurrentMissionTarget.doing++;
				DoMission(CurrentMissionTarget.doing);
				break;
			case (int)MissionTrigger.DESTROY_BOMB_1G:
				CurrentMissionTarget.doing++;
				DoMission(CurrentMissionTarget.doing);
				break;
			case (int)MissionTrigger.DESTROY_VEHICLE:
				CurrentMissionTarget.doing++;
				DoMission(CurrentMissionTarget.doing);
				break;
			}
		}
	}

	/// <summary>
	/// Counts seconds while gameplay is running; isStop is checked after the wait, so stopping
	/// takes effect on the next tick.
	/// </summary>
	private IEnumerator RunCountTime()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (Gameplay.Instance.IsPlaying)
			{
				timeCount++;
				DoMission(timeCount);
			}
			if (isStop)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Distance is elapsed seconds times the current speed, so a speed change rescales the whole
	/// total: 10 seconds at 5.5 gives 55. The cast truncates the fraction.
	/// </summary>
	private IEnumerator RunMeter()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (Gameplay.Instance.IsPlaying)
			{
				timeCount++;
				float currenMoveXSpeed = Gameplay.Instance.GetCurrenMoveXSpeed();
				float distance = (float)timeCount * currenMoveXSpeed;
				DoMission((int)distance);
			}
			if (isStop)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Same one-second loop as RunCountTime but counts into timeCountBonus and only while a bonus
	/// is on.
	/// </summary>
	private IEnumerator RunBonus()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (Gameplay.Instance.IsPlaying && isOnBonus)
			{
				timeCountBonus++;
				DoMission(timeCountBonus);
			}
			if (isStop)
			{
				break;
			}
		}
	}

	/// <summary>
	/// While isRunLessMeter is false it only waits, adding one extra frame per tick; distance is
	/// worked out as in RunMeter.
	/// </summary>
	private IEnumerator RunLessMeter()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (isRunLessMeter)
			{
				if (Gameplay.Instance.IsPlaying)
				{
					timeCount++;
					float currenMoveXSpeed = Gameplay.Instance.GetCurrenMoveXSpeed();
					float distance = (float)timeCount * currenMoveXSpeed;
					DoMission((int)distance);
				}
			}
			else
			{
				yield return null;
			}
			if (isStop)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Time version of RunLessMeter: counts seconds only while isRunLessTime is set and gameplay is
	/// running.
	/// </summary>
	private IEnumerator RunLessTime()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (isRunLessTime)
			{
				if (Gameplay.Instance.IsPlaying)
				{
					timeCount++;
					DoMission(timeCount);
				}
			}
			else
			{
				yield return null;
			}
			if (isStop)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Started and stopped by its name as a string, so renaming it breaks those calls; after five
	/// quiet seconds the streak flag is cleared.
	/// </summary>
	private IEnumerator GetMonsterNoDieInS()
	{
		yield return new WaitForSeconds(5f);
		isCountGainMonster = false;
	}

	/// <summary>
	/// Redraws the counter, remaining amount, fill bar and label for the current stage. When doing
	/// reaches the stage target it records the reward, animates a star, moves to the next stage and
	/// calls itself to redraw against the new target. For example with target1 10 and doing 10,
	/// stage 1 completes and the redraw then shows 10 out of target2.
	/// </summary>
	public void UpdateIngameMissionProgress()
	{
		if (ingameView == null)
		{
			ingameView = Singleton<ViewManager>.Instance.FindView(ViewIndex.InGame).GetComponent<IngameView>();
		}
		if (fadeWinDialog == null)
		{
			fadeWinDialog = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.FadeWin).GetComponent<FadeWinDialog>();
		}
		int maxTarget = 0;
		string detailProgress = CurrentMissionTarget.detailProgress;
		string shorcutDetail = CurrentMissionTarget.shorcutDetail;
		int type = CurrentMissionTarget.type;
		switch (CurrentMissionTarget.currentTarget)
		{
		case 1:
		{
			// Each stage's remaining count is threshold minus doing, so doing is never reset
			// between stages.
			maxTarget = CurrentMissionTarget.target1;
			// Distance types animate the counter from lastCounterValue; the other types set text at once.
			if (type == (int)MissionTrigger.RUN_LESS_METER || type == (int)MissionTrigger.RUN_METER)
			{
				// Counter and remaining text animate over one second from lastCounterValue to the
				// new distance.
				LeanTween.value(lastCounterValue, CurrentMissionTarget.doing, 1f).setOnUpdate(delegate(float value)
				{
					ingameView.currentDoing.text = ((int)value).ToString();
					ingameView.detailMission.text = shorcutDetail.Replace("%d", ((int)((float)maxTarget - value)).ToString());
				}).setOnComplete((Action)delegate
				{
					lastCounterValue = CurrentMissionTarget.doing;
				});
			}
			else
			{
				ingameView.currentDoing.text = CurrentMissionTarget.doing.ToString();
				ingameView.detailMission.text = shorcutDetail.Replace("%d", (maxTarget - CurrentMissionTarget.doing).ToString());
			}
			ingameView.detailPreview.text = detailProgress.Replace("%d", maxTarget.ToString());
			// The float casts avoid integer division: doing 7 of target 20 fills 0.35.
			float fillFraction = (float)CurrentMissionTarget.doing / (float)maxTarget;
			LeanTween.value(ingameView.progressPreview.fillAmount, fillFraction, 1f).setOnUpdate(delegate(float value)
			{
				ingameView.progressPreview.fillAmount = value;
			});
			ingameView.CalPosPercentProgress(maxTarget);
			// maxScore is bumped once per completed stage; the chest shows the old sprite and
			// stage 1 reward.
			if (CurrentMissionTarget.doing >= maxTarget)
			{
				Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.maxScore++;
				ingameView.iconChest.overrideSprite = ingameView.oldChest;
				CurrentMissionTarget.reward = CurrentMissionTarget.reward1;
				fadeWinDialog.currentTarget = 1;
				AnimStar(ingameView.starLst[CurrentMissionTarget.currentTarget - 1], ingameView.iconChest, ingameView.oldChest);
				CurrentMissionTarget.currentTarget++;
				ingameView.ShowPanelTarget(2);
				UpdateIngameMissionProgress();
			}
			break;
		}
		case 2:
		{
			maxTarget = CurrentMissionTarget.target2;
			if (type == (int)MissionTrigger.RUN_LESS_METER || type == (int)MissionTrigger.RUN_METER)
			{
				LeanTween.value(lastCounterValue, CurrentMissionTarget.doing, 1f).setOnUpdate(delegate(float value)
				{
					ingameView.currentDoing.text = ((int)value).ToString();
					ingameView.detailMission.text = shorcutDetail.Replace("%d", ((int)((float)maxTarget - value)).ToString());
				}).setOnComplete((Action)delegate
				{
					lastCounterValue = CurrentMissionTarget.doing;
				});
			}
			else
			{
				ingameView.currentDoing.text = CurrentMissionTarget.doing.ToString();
				ingameView.detailMission.text = shorcutDetail.Replace("%d", (maxTarget - CurrentMissionTarget.doing).ToString());
			}
			float fillFraction = (float)CurrentMissionTarget.doing / (float)maxTarget;
			LeanTween.value(ingameView.progressPreview.fillAmount, fillFraction, 1f).setOnUpdate(delegate(float value)
			{
				ingameView.progressPreview.fillAmount = value;
			});
			ingameView.detailPreview.text = detailProgress.Replace("%d", maxTarget.ToString());
			ingameView.CalPosPercentProgress(maxTarget);
			// Stage 2 completion mirrors stage 1, using reward2 and showing the third target
			// panel.
			if (CurrentMissionTarget.doing >= maxTarget)
			{
				Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.maxScore++;
				CurrentMissionTarget.reward = CurrentMissionTarget.reward2;
				fadeWinDialog.currentTarget = 2;
				AnimStar(ingameView.starLst[CurrentMissionTarget.currentTarget - 1], ingameView.iconChest, ingameView.oldChest);
				CurrentMissionTarget.currentTarget++;
				ingameView.ShowPanelTarget(3);
				UpdateIngameMissionProgress();
			}
			break;
		}
		case 3:
		{
			// Progress is clamped to target3 so the display cannot pass the final threshold.
			if (CurrentMissionTarget.doing >= CurrentMissionTarget.target3)
			{
				CurrentMissionTarget.doing = CurrentMissionTarget.target3;
			}
			maxTarget = CurrentMissionTarget.target3;
			if (type == (int)MissionTrigger.RUN_LESS_METER || type == (int)MissionTrigger.RUN_METER)
			{
				LeanTween.value(lastCounterValue, CurrentMissionTarget.doing, 1f).setOnUpdate(delegate(float value)
				{
					ingameView.currentDoing.text = ((int)value).ToString();
					ingameView.detailMission.text = shorcutDetail.Replace("%d", ((int)((float)maxTarget - value)).ToString());
				}).setOnComplete((Action)delegate
				{
					lastCounterValue = CurrentMissionTarget.doing;
				});
			}
			else
			{
				ingameView.currentDoing.text = CurrentMissionTarget.doing.ToString();
				ingameView.detailMission.text = shorcutDetail.Replace("%d", (maxTarget - CurrentMissionTarget.doing).ToString());
			}
			float fillFraction = (float)CurrentMissionTarget.doing / (float)maxTarget;
			LeanTween.value(ingameView.progressPreview.fillAmount, fillFraction, 1f).setOnUpdate(delegate(float value)
			{
				ingameView.progressPreview.fillAmount = value;
			});
			ingameView.detailPreview.text = detailProgress.Replace("%d", maxTarget.ToString());
			ingameView.CalPosPercentProgress(maxTarget);
			// isFinish lets completion run only once even if more progress arrives afterward.
			if (CurrentMissionTarget.doing >= maxTarget && !CurrentMissionTarget.isFinish)
			{
				// Restores normal game speed before the end sequence.
				Time.timeScale = 1f;
				CurrentMissionTarget.isFinish = true;
				Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.maxScore++;
				CurrentMissionTarget.reward = CurrentMissionTarget.reward3;
				fadeWinDialog.currentTarget = 3;
				AnimStar(ingameView.starLst[CurrentMissionTarget.currentTarget - 1], ingameView.iconChest, ingameView.goldChest);
				// After one second the completion sound plays, and once the notice is closed the
				// mission ends and the win dialog opens.
				LeanTween.delayedCall(1f, (Action)delegate
				{
					SFXManager.instance.PlaySound(TypeSound.Complete_Mission);
					ingameView.ShowNotify(delegate
					{
						Gameplay.Instance.EndMission();
						Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.FadeWin, null, true);
					}, "ALL TARGET HAS BEEN REACHED!");
				});
			}
			break;
		}
		}
	}

	/// <summary>
	/// The star pops from zero to double size and settles at normal size; the chest grows to 1.5,
	/// swaps to the given sprite at its peak, then shrinks back, and the light is hidden only at
	/// the end.
	/// </summary>
	private void AnimStar(GameObject target, Image chest, Sprite spriteChest)
	{
		target.transform.localScale = Vector3.zero;
		target.SetActive(value: true);
		LeanTween.scale(target, Vector3.one * 2f, 0.5f).setEaseOutBack().setOnComplete((Action)delegate
		{
			LeanTween.scale(target, Vector3.one, 0.5f).setEaseInOutBack();
		});
		chest.transform.localScale = Vector3.one;
		ingameView.light.SetActive(value: true);
		LeanTween.scale(chest.gameObject, Vector3.one * 1.5f, 0.5f).setEaseOutBack().setOnComplete((Action)delegate
		{
			chest.overrideSprite = spriteChest;
			LeanTween.scale(chest.gameObject, Vector3.one, 0.5f).setEaseInOutBack().setOnComplete((Action)delegate
			{
				ingameView.light.SetActive(value: false);
			});
		});
	}

	/// <summary>
	/// Applies the sprite whose name matches the mission's icon name to the pause dialog, in-game
	/// view and main menu; if no name matches, the icons are left as they were.
	/// </summary>
	public void ShowIconMission()
	{
		if (igmDialog == null)
		{
			igmDialog = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.IGM).GetComponent<IGMDialog>();
		}
		if (mainMenuView == null)
		{
			mainMenuView = Singleton<ViewManager>.Instance.FindView(ViewIndex.MainMenu).GetComponent<MainMenuView>();
		}
		if (ingameView == null)
		{
			ingameView = Singleton<ViewManager>.Instance.FindView(ViewIndex.InGame).GetComponent<IngameView>();
		}
		string nameIcon = CurrentMissionTarget.nameIcon;
		for (int i = 0; i < missionIcon.Length; i++)
		{
			if (nameIcon == missionIcon[i].name)
			{
				igmDialog.iconMission.overrideSprite = missionIcon[i];
				igmDialog.iconMission.SetNativeSize();
				ingameView.iconTarget.overrideSprite = missionIcon[i];
				ingameView.iconMission.overrideSprite = missionIcon[i];
				ingameView.iconMission.SetNativeSize();
				mainMenuView.iconMission.overrideSprite = missionIcon[i];
			}
		}
	}
}
