/*
 * Final knight state. On entry it removes the nav agent and every ragdoll joint and rigid body.
 * Update then drifts the knight by speedDissapearing per second and destroys its game object after
 * timeToDissapear seconds. MustChangeState always returns this state.
 */
using UnityEngine;

public class DestroyKnight : BaseState
{
	private Knight knightRef;

	private float destroyTimer;

	public override int TypeIdentifier => (int)KnightStates.Destroy;

	public DestroyKnight(BaseStateMachine stateMachine, Knight newKni)
		: base(stateMachine)
	{
		knightRef = newKni;
	}

	public override void EnterState()
	{
		base.EnterState();
		Object.Destroy(knightRef.NavMeshAgent);
		for (int i = 0; i < knightRef.RagdollCharacterJoint.Length; i++)
		{
			Object.Destroy(knightRef.RagdollCharacterJoint[i]);
		}
		for (int j = 0; j < knightRef.RagdollRigidBody.Length; j++)
		{
			Object.Destroy(knightRef.RagdollRigidBody[j]);
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		destroyTimer += dt;
		// Uses the dt argument, so the total drift is roughly speedDissapearing times
		// timeToDissapear.
		knightRef.transform.position += knightRef.speedDissapearing * dt;
		if (destroyTimer >= knightRef.timeToDissapear)
		{
			Object.Destroy(knightRef.gameObject);
		}
	}

	public override int MustChangeState()
	{
		return TypeIdentifier;
	}
}
