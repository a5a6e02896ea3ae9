/*
 * Soldier death state. On entry it destroys the Animator, disables the NavMeshAgent and makes
 * every ragdoll rigid body non-kinematic so the body collapses under physics. deadTimer then
 * accumulates dt, and the soldier hands over to DESTROY_SOLDIER after timeDieAnimation seconds.
 */
using UnityEngine;
using UnityEngine.AI;

public class DyingSoldier : BaseState
{
	private Soldier soldierRef;

	private float deadTimer;

	public override int TypeIdentifier => (int)StateIdentifiers.SoldierStates.DYING_SOLDIER;

	public DyingSoldier(BaseStateMachine stateMachine, Soldier newSol)
		: base(stateMachine)
	{
		soldierRef = newSol;
	}

	public override void EnterState()
	{
		base.EnterState();
		// This is done before the bodies are freed, so no animation pose competes with the
		// physics.
		Object.Destroy(soldierRef.Animator);
		soldierRef.GetComponent<NavMeshAgent>().enabled = false;
		for (int i = 0; i < soldierRef.RagdollRigidBody.Length; i++)
		{
			soldierRef.RagdollRigidBody[i].isKinematic = false;
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		deadTimer += dt;
	}

	public override int MustChangeState()
	{
		// After timeDieAnimation seconds, the soldier moves to the sinking state.
		if (deadTimer >= soldierRef.timeDieAnimation)
		{
			return (int)StateIdentifiers.SoldierStates.DESTROY_SOLDIER;
		}
		return TypeIdentifier;
	}
}
