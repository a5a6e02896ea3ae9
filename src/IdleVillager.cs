/*
 * Keeps a villager at rest with the moving animation off; MustChangeState sends it to dying when
 * dead and otherwise to running as soon as its agent has any velocity, so a move order is what
 * wakes it.
 */
using UnityEngine;

public class IdleVillager : BaseState
{
	private Villager villagerRef;
	private int animationHash;


	public IdleVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef = newVill;
		animationHash = Animator.StringToHash("Moving");
	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.VillagerStates.IDLE_VILLAGER; } }


	public override void EnterState()
	{
		base.EnterState();
		villagerRef.Animator.SetBool(animationHash, false);
	}

	public override void Update(float dt)
	{
		base.Update(dt);
	}

	public override int MustChangeState()
	{
		if (villagerRef.Dead)
			return (int)StateIdentifiers.VillagerStates.DYING_VILLAGER;

		return villagerRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon ? (int)StateIdentifiers.VillagerStates.RUN_VILLAGER : TypeIdentifier;
	}



}
