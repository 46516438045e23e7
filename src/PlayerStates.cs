/// <summary>
/// The player states PlayerControl creates, declared so far with their ids only; every hook is
/// still BasicState's no-op.
/// </summary>
public class PlayerIdleState : BasicState
{
	private PlayerControl _parent;

	public PlayerIdleState(PlayerControl fighter)
	{
		_stateID = StateID.IdleStateID;
		_parent = fighter;
	}
}

public class PlayerMoveState : BasicState
{
	private PlayerControl _parent;

	public PlayerMoveState(PlayerControl fighter)
	{
		_stateID = StateID.MoveStateID;
		_parent = fighter;
	}
}

public class PlayerAtkComboState : BasicState
{
	private PlayerControl _parent;
	private int _comboIndex;

	public PlayerAtkComboState(PlayerControl fighter, int comboIndex)
	{
		_stateID = StateID.AtkComboStateID;
		_parent = fighter;
		_comboIndex = comboIndex;
	}
}

public class PlayerDashState : BasicState
{
	private PlayerControl _parent;

	public PlayerDashState(PlayerControl fighter)
	{
		_stateID = StateID.DashStateID;
		_parent = fighter;
	}
}

public class PlayerBlockState : BasicState
{
	private PlayerControl _parent;

	public PlayerBlockState(PlayerControl fighter)
	{
		_stateID = StateID.BlockStateID;
		_parent = fighter;
	}
}

public class PlayerCounterState : BasicState
{
	private PlayerControl _parent;

	public PlayerCounterState(PlayerControl fighter)
	{
		_stateID = StateID.CounterStateID;
		_parent = fighter;
	}
}

public class PlayerChargeEnergyState : BasicState
{
	private PlayerControl _parent;

	public PlayerChargeEnergyState(PlayerControl fighter)
	{
		_stateID = StateID.ChargeEnergyStateID;
		_parent = fighter;
	}
}

public class PlayerHitNormalState : BasicState
{
	private PlayerControl _parent;
	public HitData hitData;

	public PlayerHitNormalState(PlayerControl fighter)
	{
		_stateID = StateID.HitNormalStateID;
		_parent = fighter;
	}
}

public class PlayerHitHardState : BasicState
{
	private PlayerControl _parent;
	public HitData hitData;

	public PlayerHitHardState(PlayerControl fighter)
	{
		_stateID = StateID.HitHardStateID;
		_parent = fighter;
	}
}

/// <summary>
/// Uses NullStateID, as NPCDeadState does.
/// </summary>
public class PlayerDeadState : BasicState
{
	private PlayerControl _parent;

	public PlayerDeadState(PlayerControl fighter)
	{
		_stateID = StateID.NullStateID;
		_parent = fighter;
	}
}
