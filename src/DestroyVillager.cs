/*
 * Removes a dead villager: on entry the agent, ragdoll joints and rigidbodies are destroyed, then
 * each frame the body shifts by speedDissapearing until timeToDissapear elapses and the object is
 * destroyed; the state never changes.
 */
using UnityEngine;
using UnityEngine.AI;

public class DestroyVillager : BaseState
{
	private Villager villagerRef;
	private float destroyTimer;


	public DestroyVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef = newVill;
	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.VillagerStates.DESTROY_VILLAGER; } }


	public override void EnterState()
	{
		base.EnterState();

		Object.Destroy(villagerRef.NavMeshAgent);

		for (int i = 0; i < villagerRef.RagdollCharacterJoint.Length; i++)
		{
			Object.Destroy(villagerRef.RagdollCharacterJoint[i]);
		}

		for (int i = 0; i < villagerRef.RagdollRigidBody.Length; i++)
		{
			Object.Destroy(villagerRef.RagdollRigidBody[i]);
		}
	}

	public override void Update(float dt)
	{
		base.Update(dt);

		

		destroyTimer += dt;
		// speedDissapearing acts as a per-second velocity, and scaling by dt keeps the motion
		// independent of frame rate.
		villagerRef.transform.position += villagerRef.speedDissapearing * dt;
		if (destroyTimer >= villagerRef.timeToDissapear)
		{
			Object.Destroy(villagerRef.gameObject);
		}
	}

	public override int MustChangeState()
	{
		return TypeIdentifier;
	}



}
