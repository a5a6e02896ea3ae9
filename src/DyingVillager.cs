/*
 * Turns a killed villager into a ragdoll: the Animator is destroyed, the agent disabled and every
 * rigidbody made non-kinematic so physics takes over, then after timeDieAnimation seconds
 * MustChangeState moves to the destroy state.
 */
using UnityEngine;
using UnityEngine.AI;

public class DyingVillager : BaseState
{
	private Villager villagerRef;
	private float deadTimer;


	public DyingVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef = newVill;
	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.VillagerStates.DYING_VILLAGER; } }


	public override void EnterState()
	{
		base.EnterState();
		// Destroying the Animator stops it from posing the bones that the ragdoll now drives.
		Object.Destroy(villagerRef.Animator);
		villagerRef.GetComponent<NavMeshAgent>().enabled = false;

		for (int i = 0; i < villagerRef.RagdollRigidBody.Length; i++)
			villagerRef.RagdollRigidBody[i].isKinematic = false;
	}

	public override void Update(float dt)
	{
		base.Update(dt);

		deadTimer += dt;
	}

	public override int MustChangeState()
	{
		return (deadTimer >= villagerRef.timeDieAnimation)? (int)StateIdentifiers.VillagerStates.DESTROY_VILLAGER : TypeIdentifier;
	}



}
