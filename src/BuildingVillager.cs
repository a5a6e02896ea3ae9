/*
 * Keeps a villager building its assigned construction: entering plays the building animation,
 * points the villager at the site, starts building and stops the agent, and leaving releases the
 * site.
 */
using UnityEngine;

public class BuildingVillager : BaseState
{
	private Villager villagerRef;
	private int buildingHash = Animator.StringToHash("Building");
	private int movingHash = Animator.StringToHash("Moving");


	public BuildingVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef		= newVill;
	}



	public override int TypeIdentifier { get { return VillagerStateMachine.BUILDING_VILLAGER_STATE; } }


	public override void EnterState()
	{
		base.EnterState();
		villagerRef.Animator.SetBool(buildingHash, true);
        villagerRef.PointVillagerToBuild();
        villagerRef.BuildAssignedBuild();
        // Zeroing velocity matters because MustChangeState treats any agent velocity as movement
        // and would switch straight to running.
        villagerRef.NavMeshAgent.velocity = Vector3.zero;
    }

	public override void ExitState()
	{
		base.ExitState();
		villagerRef.Animator.SetBool(buildingHash, false);
        villagerRef.LeaveCurrBuildBeingBuilt();
    }

	public override void Update(float dt)
	{
		base.Update(dt);
	}

	public override int MustChangeState()
	{
        if (villagerRef.Dead)
            return (int)StateIdentifiers.VillagerStates.DYING_VILLAGER;

        //Some building velocity issues ---------------------------
        Debug.Log(villagerRef.NavMeshAgent.velocity.magnitude);
        // Death is checked first, then movement, so a move order interrupts building before
        // completion is tested; a finished site returns the villager to idle.
        if (villagerRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
        {
            return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;

        }

        if (villagerRef.CurrentBuildBeingBuiltFinished())
            return (int)StateIdentifiers.VillagerStates.IDLE_VILLAGER;



        return TypeIdentifier;
	}



}
