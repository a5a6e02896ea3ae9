/*
 * Final creep state. It removes the nav agent, drifts the creep by speedDissapearing per second,
 * and destroys the game object once timeToDissapear seconds have passed. MustChangeState always
 * reports staying.
 */
using UnityEngine;

public class DestroyCreep : BaseState
{
	private Creep creepRef;

	private float destroyTimer;

	public override int TypeIdentifier => (int)CreepStates.Destroy;

	public DestroyCreep(BaseStateMachine stateMachine, Creep newCreep)
		: base(stateMachine)
	{
		creepRef = newCreep;
	}

	public override void EnterState()
	{
		base.EnterState();
		Object.Destroy(creepRef.NavMeshAgent);
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		destroyTimer += dt;
		// Example: a speed of (0, -1, 0) with timeToDissapear 2 moves the creep about 2 units down
		// before removal.
		creepRef.transform.position += creepRef.speedDissapearing * dt;
		if (destroyTimer >= creepRef.timeToDissapear)
		{
			Object.Destroy(creepRef.gameObject);
		}
	}

	public override int MustChangeState()
	{
		return TypeIdentifier;
	}
}
