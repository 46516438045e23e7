/*
 * The first ultimate move for an NPC. While the clock is below chargeEnergyTime, it warns the
 * opponent once and sets canBeDashAtk, so a DashState targeting this NPC can enter. A reload
 * reporting a lost push fight hides the push button and applies an ultimate hit to this NPC. On
 * exit it starts superSkill once, clears canBeDashAtk and completes the AI task.
 */
using UnityEngine;
using DG.Tweening;

public class UltimateMoveS1State2 : NpcBaseState
{

	#region Properties

	private NpcControl _parent;
	private float _runStateTime;
	private UltimateMoveS1Data stateData;

	private bool isSpawnProjectile;
	private BaseSkill superSkill;
	private Vector3 atkDirection;
	private bool hitUltimateMove;
	private float _pushUltimateMoveSpd;
	#endregion

	#region Functions
	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveS1Data;
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		if (reloadData != null)
		{
			// A reload with no parameters is ignored.
			var reloadParams = reloadData as SuperSkillReloadParam;
			if (reloadParams.isLosehitFight)
			{
				SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
				_parent.OnGetHit(_parent.GetHitData(HitDataIndexName.Ultimate), Vector3.zero);
			}
		}
	}

	public override void ExcuseState()
	{
		if (_runStateTime < stateData.chargeEnergyTime)
			if (!_parent.canBeDashAtk)
			{
				_parent._oppenent.AlertUltimateMove();
				_parent.canBeDashAtk = true;
			}
	}

	public override bool CanEnterState()
	{
		return _parent.KI >= stateData.kiCost;
	}

	/// <summary>
	/// This flag lets superSkill start at most once for the life of this state object; nothing here
	/// resets it.
	/// </summary>
	bool mIsStartSkill = false;
	public override void ExitState()
	{
		if (!mIsStartSkill && superSkill != null)
		{
            mIsStartSkill = true;
			superSkill.StartSkill(_parent);
			_parent.canBeDashAtk = false;
			_parent.aiControl.CompleteTask();
		}
	}

	public override void CheckNextState()
	{
		// While hitUltimateMove is set, the endTime return to idle is held back.
		if (!hitUltimateMove)
			if (_runStateTime > stateData.endTime)
			{
				_parent.ChangeState(_parent.idleState);
			}
	}

	#endregion


}
