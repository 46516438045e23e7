/*
 * Defines the state contract for a state machine, plus parameter objects passed when a state is
 * reloaded. BasicState gives every hook an empty default and lets any state be entered, so
 * subclasses override only the hooks they need; the ID comes from the protected _stateID that each
 * subclass sets. Reload parameters derive from an empty base, so a receiver must cast to the
 * subclass it expects.
 */
using UnityEngine;

public abstract class BasicState 
{
    protected StateID _stateID;
    public StateID ID
    {
        get { return _stateID; }
    }
    public virtual void LoadData() {}
    public virtual void CheckNextState() { }
    
    public virtual void ReloadState(ReloadStateParam reloadData = null) { }
    public virtual void ExcuseState() { }
    public virtual void EnterState() { }
    public virtual void ExitState() { }
    public virtual bool CanEnterState() {  return true; }
}

/// <summary>
/// Placeholder state; it overrides no hooks and only assigns its ID.
/// </summary>
public class NullState : BasicState
{
    public NullState()
    {
        _stateID = StateID.NullStateID;
    }
}

/// <summary>
/// Carries no data itself; a null or base instance tells a state nothing beyond the reload call.
/// </summary>
public class ReloadStateParam {}

public class AtkReloadParam : ReloadStateParam
{
    public bool isHitOP;
    public bool isHitBlock;

    public AtkReloadParam(bool isHitOP_, bool isHitBlock_)
    {
        isHitOP = isHitOP_;
        isHitBlock = isHitBlock_;
    }
}

public class SuperSkillReloadParam : ReloadStateParam
{
    public bool isEndSkill;
    public bool isHitSuperSkill;
    public bool isLosehitFight;

    /// <summary>
    /// All flags default to false, so callers name only the ones they set.
    /// </summary>
    public SuperSkillReloadParam(bool isEndSkill_ = false, bool isHitSuperSkill_ = false, bool isLosehitFight_ = false)
    {
        isEndSkill = isEndSkill_;
        isHitSuperSkill = isHitSuperSkill_;
        isLosehitFight = isLosehitFight_;
    }
}

public class GrabReloadParam : ReloadStateParam
{
    public bool isGrab;
    public bool isGrabAtk;
}
