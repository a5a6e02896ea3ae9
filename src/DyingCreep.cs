/*
 * Creep death state. It plays "Death" and disables the nav agent on entry, then counts elapsed
 * time. Once timeDieAnimation seconds have passed, it hands over to the Destroy state.
 */
using UnityEngine;

public class DyingCreep : BaseState
{
	private Creep creepRef;

	private float deadTimer;

	public override int TypeIdentifier => (int)CreepStates.Dead;

	public DyingCreep(BaseStateMachine stateMachine, Creep newCreep)
		: base(stateMachine)
	{
		creepRef = newCreep;
	}

	public override void EnterState()
	{
		creepRef.Animation.Play("Death");
		creepRef.NavMeshAgent.enabled = false;
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		// Uses the dt passed in by the state machine.
		deadTimer += dt;
	}

	public override int MustChangeState()
	{
		// After timeDieAnimation seconds, the creep hands over to the sinking state.
		if (deadTimer >= creepRef.timeDieAnimation)
		{
			return (int)CreepStates.Destroy;
		}
		return TypeIdentifier;
	}
}
