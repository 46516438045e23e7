/*
 * Drives the daily task panel. CheckDailyTask resets the slide position, wires the claim buttons
 * once, and redraws every row, returning whether any task can be claimed. Row i is paired with
 * configDailyMission record i, and its progress is read from DataManager by that record's id.
 * Claiming pays the reward, doubled when the saved doubleDailyTaskReward flag is set, and then
 * redraws. The x2 and refresh buttons each play a rewarded video whose callback sets a saved flag,
 * saves, and redraws; once a flag is set, its button is disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskPanel : MonoBehaviour
{
	public DailyTaskItem[] dailyTaskList;

	public Button BTN_DAILY_TASK_X2;

	public Button BTN_DAILY_TASK_REFRESH;

	private RectTransform rTransform;

	private bool initialised;

	/// <summary>
	/// Close tweens to initPositionX and Open tweens to disablePositionX, so "init" names the start
	/// position, not the open state.
	/// </summary>
	private float initPositionY = -255f;

	private float initPositionX = 230f;

	private float disablePositionX = -230f;

	private float MOVE_DURATION = 0.3f;

	public bool CheckDailyTask()
	{
		// rTransform is cached here, so Open and Close need CheckDailyTask to have run first.
		rTransform = GetComponent<RectTransform>();
		rTransform.anchoredPosition = new Vector2(initPositionX, initPositionY);
		// Descriptions and listeners are set only on the first call; later calls only redraw.
		if (!initialised)
		{
			InitButtonEvent();
			initialised = true;
		}
		return RefreshDailyTask();
	}

	private bool RefreshDailyTask()
	{
		// Becomes true if any unclaimed task has reached its target, for example number 5 against
		// target 3.
		bool result = false;
		bool doubleDailyTaskReward = SingletonMono<DataManager>.I.saveData.doubleDailyTaskReward;
		bool refreshDailyTaskReward = SingletonMono<DataManager>.I.saveData.refreshDailyTaskReward;
		int claimedCount = 0;
		// Rows index straight into the config records, so there must be at least as many records
		// as rows.
		int taskCount = dailyTaskList.Length;
		for (int i = 0; i < taskCount; i++)
		{
			ConfigDailyMissionRecord configDailyMissionRecord = ConfigDataManager.configDailyMission.records[i];
			DailyTaskData dailyMission = SingletonMono<DataManager>.I.GetDailyMission(configDailyMissionRecord.id);
			dailyTaskList[i].OBJ_ZENIE.SetActive(configDailyMissionRecord.reward_type == CurrencyType.ZENIE);
			dailyTaskList[i].OBJ_DIAMOND.SetActive(configDailyMissionRecord.reward_type == CurrencyType.DIAMOND);
			// The shown reward already includes the doubling: reward 50 displays x100 when the
			// flag is set.
			dailyTaskList[i].LBL_REWARD.text = string.Format("x{0}", configDailyMissionRecord.reward * (doubleDailyTaskReward ? 2 : 1));
			if (dailyMission.isClaimed)
			{
				// Claimed rows continue past the shared CLAIM label at the end of the loop.
				dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", configDailyMissionRecord.target, configDailyMissionRecord.target);
				dailyTaskList[i].LBL_CLAIM.text = "CLAIMED";
				dailyTaskList[i].BTN_CLAIM.interactable = false;
				claimedCount++;
				continue;
			}
			if (dailyMission.number >= configDailyMissionRecord.target)
			{
				// Progress past the target is shown capped, so 7 against a target of 5 reads 5/5.
				dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", configDailyMissionRecord.target, configDailyMissionRecord.target);
				dailyTaskList[i].BTN_CLAIM.interactable = true;
				result = true;
			}
			else
			{
				dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", dailyMission.number, configDailyMissionRecord.target);
				dailyTaskList[i].BTN_CLAIM.interactable = false;
			}
			dailyTaskList[i].LBL_CLAIM.text = "CLAIM";
		}
		BTN_DAILY_TASK_X2.interactable = !doubleDailyTaskReward;
		BTN_DAILY_TASK_X2.image.material = ((!BTN_DAILY_TASK_X2.interactable) ? SingletonMono<GlobalGUI>.I.GrayscaleMaterial : null);
		// Refresh is offered only when every row is claimed and no refresh has been used yet.
		BTN_DAILY_TASK_REFRESH.interactable = !refreshDailyTaskReward && claimedCount == taskCount;
		BTN_DAILY_TASK_REFRESH.image.material = ((!BTN_DAILY_TASK_REFRESH.interactable) ? SingletonMono<GlobalGUI>.I.GrayscaleMaterial : null);
		return result;
	}

	private void InitButtonEvent()
	{
		int taskCount = dailyTaskList.Length;
		for (int i = 0; i < taskCount; i++)
		{
			// Each closure gets its own copy of the index; capturing i directly would give every
			// button the value left after the loop.
			int index = i;
			ConfigDailyMissionRecord configDailyMissionRecord = ConfigDataManager.configDailyMission.records[i];
			dailyTaskList[i].LBL_TASK_DESCRIPTION.text = configDailyMissionRecord.desciption;
			// Clearing listeners first means one click never calls OnClaim twice.
			dailyTaskList[i].BTN_CLAIM.onClick.RemoveAllListeners();
			dailyTaskList[i].BTN_CLAIM.onClick.AddListener(delegate
			{
				OnClaim(index);
			});
		}
	}

	private void OnClaim(int taskIndex)
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		ConfigDailyMissionRecord configDailyMissionRecord = ConfigDataManager.configDailyMission.records[taskIndex];
		DailyTaskData dailyMission = SingletonMono<DataManager>.I.GetDailyMission(configDailyMissionRecord.id);
		// Claimed state and target are rechecked against saved data, so an out-of-date button
		// cannot pay twice or pay early.
		if (!dailyMission.isClaimed)
		{
			if (dailyMission.number < configDailyMissionRecord.target)
			{
				return;
			}
			bool doubleDailyTaskReward = SingletonMono<DataManager>.I.saveData.doubleDailyTaskReward;
			switch (configDailyMissionRecord.reward_type)
			{
			case CurrencyType.ZENIE:
				SingletonMono<DataManager>.I.AddZeni(configDailyMissionRecord.reward * (doubleDailyTaskReward ? 2 : 1));
				break;
			case CurrencyType.DIAMOND:
				SingletonMono<DataManager>.I.AddDiamond(configDailyMissionRecord.reward * (doubleDailyTaskReward ? 2 : 1));
				break;
			}
			// The task is marked claimed after payment, and UpdateDailyMission runs before the
			// redraw so the refreshed rows show its progress.
			SingletonMono<DataManager>.I.ClaimedDailyMission(configDailyMissionRecord.id);
			SingletonMono<DataManager>.I.UpdateDailyMission(5, 1);
			RefreshDailyTask();
		}
	}

	public void DoubleReward()
	{
		// Once saveData.rewardVideoView reaches 20, no video is tried; the same message appears
		// when ShowVideo returns false.
		if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 20)
		{
			MessageDialogParams messageDialogParams = new MessageDialogParams();
			messageDialogParams.msg = "Ads not available! Please come back later!";
			DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
		}
		else
		{
			if (!SingletonMono<AdsManager>.I.ShowVideo(AdsVideoEnd_DoubleReward))
			{
				MessageDialogParams messageDialogParams = new MessageDialogParams();
				messageDialogParams.msg = "Ads not available! Please come back later!";
				DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
			}
		}
	}

	public void Close()
	{
		rTransform.DOAnchorPosX(initPositionX, MOVE_DURATION);
	}

	public void Open()
	{
		rTransform.DOAnchorPosX(disablePositionX, MOVE_DURATION);
	}

	public void RefreshTask()
	{
		if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 20)
		{
			MessageDialogParams messageDialogParams = new MessageDialogParams();
			messageDialogParams.msg = "Ads not available! Please come back later!";
			DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
		}
		else
		{
			if (!SingletonMono<AdsManager>.I.ShowVideo(AdsVideoEnd_RefreshTask))
			{
				MessageDialogParams messageDialogParams = new MessageDialogParams();
				messageDialogParams.msg = "Ads not available! Please come back later!";
				DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
			}
		}
	}

	private void AdsVideoEnd_DoubleReward(AdsManager.AdsVideoEndError status)
	{
		// The reward applies only when the video ended with no error; otherwise nothing changes.
		if (status == AdsManager.AdsVideoEndError.None)
		{
			Singleton<GameDataManager>.I.WatchAds("DOUBLE_DAILY_REWARD");
			SingletonMono<DataManager>.I.saveData.doubleDailyTaskReward = true;
			SingletonMono<DataManager>.I.ViewRewaredAds();
			SingletonMono<DataManager>.I.SaveGameData();
			RefreshDailyTask();
		}
	}

	private void AdsVideoEnd_RefreshTask(AdsManager.AdsVideoEndError status)
	{
		if (status == AdsManager.AdsVideoEndError.None)
		{
			Singleton<GameDataManager>.I.WatchAds("REFRESH_DAILY_REWARD");
			SingletonMono<DataManager>.I.saveData.refreshDailyTaskReward = true;
			// Resetting with newday false and then saving lets the redraw show the reset tasks,
			// while the flag set just before keeps the refresh button disabled.
			SingletonMono<DataManager>.I.ResetDailyTask(newday: false);
			SingletonMono<DataManager>.I.ViewRewaredAds();
			SingletonMono<DataManager>.I.SaveGameData();
			RefreshDailyTask();
		}
	}
}
