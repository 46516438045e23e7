/*
 * The basic KI blast for an NPC. Entry, ResetMove and PlaySkillOne each subtract kiCost, face the
 * enemy, play a sound, may play a hand animation and restart the clock. ExcuseState then spawns
 * one particle effect and one projectile as the clock passes their timeCreate. After endTime the
 * AI control decides whether to fire again or leave, and LoadData must run first because it
 * supplies the data and pools both prefabs.
 */
using UnityEngine;

public class NormalMoveState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;

	/// <summary>
	/// ResetMove, PlaySkillOne and ExitState each toggle this flag, and every animation in this
	/// class plays only while it is true, so shots alternate hands.
	/// </summary>
	private bool isLeftHand;
	private NormalMoveData stateData;

	private float _runStateTime;

	private bool isSpawnParticle, isSpawnProjectile;
	#endregion

	#region Functions
	public void ResetMove()
	{
		isLeftHand = !isLeftHand;
        _parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.BEAM);
		if (isLeftHand)
			_parent.animator.Play("Normal_Skill_5");
		_runStateTime = 0;
		isSpawnParticle = isSpawnProjectile = false;
	}

	private void SpawnParticleFX()
	{
		Transform particleGO = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
		particleGO.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
		particleGO.right = _parent.GetSkillDirection();
	}

	private void SpawnProjectile()
	{
		Transform projectileGO =
			_parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
		projectileGO.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
		// Both spawns point along the skill direction rather than the attack direction that the
		// other states use.
		projectileGO.right = _parent.GetSkillDirection();

		projectileGO.GetComponent<BaseSkill>().StartSkill(_parent);
	}

	public override void EnterState()
	{
		_parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.KAMEHAMEHA_BLOCK);
		if (isLeftHand)
			_parent.animator.Play("Normal_Skill_4");
		_runStateTime = 0;
		isSpawnParticle = isSpawnProjectile = false;
	}

	public void PlaySkillOne()
	{
		isLeftHand = !isLeftHand;
        _parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.BEAM);
		if (isLeftHand)
			_parent.animator.Play("Normal_Skill_1");
		_runStateTime = 0;
		isSpawnParticle = isSpawnProjectile = false;
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.aiControl.NormalMoveThinging();
		}
	}

	public override void ExitState()
	{
		isLeftHand = !isLeftHand;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.normalMoveData;
		// Registers both prefabs with the effect spawner before any shot asks for them.
		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 10);
		_parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 10);
	}

	public override void ExcuseState()
	{
		// Entry and each repeat restart this clock and clear the spawn flags.
		_runStateTime += Time.deltaTime;
		// Each spawn is gated by its own flag, so it happens once per shot.
		if (_runStateTime > stateData.particleFx.timeCreate && !isSpawnParticle)
		{
			SpawnParticleFX();
			isSpawnParticle = true;
		}
		if (_runStateTime > stateData.projectile.timeCreate && !isSpawnProjectile)
		{
			SpawnProjectile();
			isSpawnProjectile = true;
		}
	}

	public override bool CanEnterState()
	{
		// EnterState spends exactly this amount, so KI never drops below zero on entry.
		return _parent.KI >= stateData.kiCost;
	}
    #endregion
}
