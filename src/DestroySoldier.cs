/*
 * Final soldier state. EnterState destroys the nav agent, each ragdoll CharacterJoint and each
 * ragdoll Rigidbody. Update moves the body by speedDissapearing scaled by dt and destroys the
 * soldier's game object once destroyTimer reaches timeToDissapear. MustChangeState never leaves
 * this state.
 */
using UnityEngine;

public class DestroySoldier : BaseState
{
	private Soldier soldierRef;

	private float destroyTimer;

	public override int TypeIdentifier => (int)StateIdentifiers.SoldierStates.DESTROY_SOLDIER;

	public DestroySoldier(BaseStateMachine stateMachine, Soldier newSol)
		: base(stateMachine)
	{
		soldierRef = newSol;
	}

	public override void EnterState()
	{
		base.EnterState();
		Object.Destroy(soldierRef.NavMeshAgent);
		for (int i = 0; i < soldierRef.RagdollCharacterJoint.Length; i++)
		{
			Object.Destroy(soldierRef.RagdollCharacterJoint[i]);
		}
		for (int j = 0; j < soldierRef.RagdollRigidBody.Length; j++)
		{
			Object.Destroy(soldierRef.RagdollRigidBody[j]);
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		destroyTimer += dt;
		soldierRef.transform.position += soldierRef.speedDissapearing * dt;
		if (destroyTimer >= soldierRef.timeToDissapear)
		{
			// This can be reached on several frames in a row before the object is gone.
			Object.Destroy(soldierRef.gameObject);
		}
	}

	public override int MustChangeState()
	{
		return TypeIdentifier;
	}
}
