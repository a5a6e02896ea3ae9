/*
 * Knight death state. It removes the Animator, disables the NavMeshAgent and makes every ragdoll
 * rigid body non-kinematic so physics drops the body. After timeDieAnimation seconds it moves to
 * Destroy.
 */
using UnityEngine;
using UnityEngine.AI;

public class DyingKnight : BaseState
{
	private Knight knightRef;

	private float deadTimer;

	public override int TypeIdentifier => (int)KnightStates.Dead;

	public DyingKnight(BaseStateMachine stateMachine, Knight newKni)
		: base(stateMachine)
	{
		knightRef = newKni;
	}

	public override void EnterState()
	{
		base.EnterState();
		// With the Animator gone it can no longer pose the bones, which leaves them to the ragdoll
		// physics.
		Object.Destroy(knightRef.Animator);
		knightRef.GetComponent<NavMeshAgent>().enabled = false;
		for (int i = 0; i < knightRef.RagdollRigidBody.Length; i++)
		{
			// Non-kinematic bodies respond to gravity and collisions.
			knightRef.RagdollRigidBody[i].isKinematic = false;
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		deadTimer += dt;
	}

	public override int MustChangeState()
	{
		// After timeDieAnimation seconds, the knight moves to the sinking state.
		if (deadTimer >= knightRef.timeDieAnimation)
		{
			return (int)KnightStates.Destroy;
		}
		return TypeIdentifier;
	}
}
