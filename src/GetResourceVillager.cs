using UnityEngine;
using UnityEngine.AI;

public class GetResourceVillager : BaseState
{
	private Villager villagerRef;
    private int miningAnimationHash;
    private int goldAnimationHash;
    private int woodAnimationHash;
    private int chopAnimationHash;
    private float timerGatheringResources;
    private bool newResource;
    private bool returnResource;
    private Vector3 targetDirection;



    public GetResourceVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef = newVill;
        miningAnimationHash = Animator.StringToHash("Mining");
        goldAnimationHash = Animator.StringToHash("Gold");
        chopAnimationHash = Animator.StringToHash("Choping");
        woodAnimationHash = Animator.StringToHash("Wood");
    }



	public override int TypeIdentifier { get { return (int)StateIdentifiers.VillagerStates.GET_RESOURCE_VILLAGER; } }


	public override void EnterState()
	{
		base.EnterState();
        if (villagerRef.mining)
        {
            villagerRef.Animator.SetBool(miningAnimationHash, true);
        }
        if (villagerRef.choping)
        {
            villagerRef.Animator.SetBool(chopAnimationHash, true);
        }

        timerGatheringResources = 0;
        // Read without a null check; a target must be set before this state is entered.
        targetDirection = villagerRef.targetResource.transform.position - villagerRef.transform.position;

		//We tell the villager to face its target
		villagerRef.transform.rotation = Quaternion.LookRotation(targetDirection.normalized);
	}

	public override void Update(float dt)
	{
		base.Update(dt);

        if(villagerRef.targetResource == null)
        {
            return;
        }

		timerGatheringResources += dt;
		// One gathering tick per second, each adding 5 of the resource up to 50, so a load fills
		// in 10 ticks.
		if (timerGatheringResources >= 1f)
		{
            //If they are mining, we add this gold to the villager inventary and clean 
            //a sprite in the gold mine
            if (villagerRef.mining && villagerRef.gold < 50)
            {
                GoldMine goldMine = villagerRef.targetResource.GetComponent<GoldMine>();

                villagerRef.gold += 5;
                // Unlike the wood branch, a missing GoldMine component is not checked here.
                goldMine.Mine();

                villagerRef.Animator.SetBool(goldAnimationHash, true);
            }
            //If he is chopping we add this wood to the villager inventory and clean 
            //a sprite in the wood
            if ( villagerRef.choping && villagerRef.wood < 50)
            {
                Wood wood = villagerRef.targetResource.GetComponent<Wood>();

                villagerRef.wood += 5;
                if (wood != null)
                {
                    wood.Chop();
                }
                villagerRef.Animator.SetBool(woodAnimationHash, true);
            }

            timerGatheringResources = 0;
		}
    }

	public override void ExitState()
	{
		base.ExitState();

        // When heading to a new tree the chopping flag is kept, so it carries into the next
        // gather.
        if (!newResource)
        {
            villagerRef.mining = false;
            villagerRef.choping = false;
        }
        else
            newResource = false;

        villagerRef.Animator.SetBool(miningAnimationHash, false);
        villagerRef.Animator.SetBool(chopAnimationHash, false);
	}

	public override int MustChangeState()
	{
		//Death check
		if (villagerRef.Dead)
			return (int)StateIdentifiers.VillagerStates.DYING_VILLAGER;

        //If the villager has to return with his resources to the town hall
        if (returnResource)
        {
            //First of all we break the loop of the current resource, because we are about to take a look
            //for a new resource from the town halls

            if (villagerRef.playerRef.townHalls != null && villagerRef.playerRef.townHalls.Length > 0)
            {
                villagerRef.townHall = GetClosestTownHall(villagerRef.playerRef.townHalls);
            }
            else
            {
                return (int)StateIdentifiers.VillagerStates.IDLE_VILLAGER;
            }



            returnResource = false;
            villagerRef.Moving = true;
            villagerRef.NewDestination = villagerRef.townHall.transform.position;
            return (int)StateIdentifiers.VillagerStates.RETURN_RESOURCE_VILLAGER;
        }

        //If the resource inventory is full, we are ready to return to florishium base
        if (villagerRef.gold == 50 || villagerRef.wood == 50)
        {

            villagerRef.NavMeshObstacle.enabled = false;
            returnResource = true;
        }

        //If the resource is gone, we will look for a new one
        if (villagerRef.targetResource == null)
        {

            //There is not more gold mines so we give back to idle state
			if (villagerRef.mining)
			{
				return (int)StateIdentifiers.VillagerStates.IDLE_VILLAGER;
			}

            //We will look for another tree so we are going to set the new destination to the next tree
            if (villagerRef.choping)
            {
                if (villagerRef.GetClosestTree())
                {
                    villagerRef.NavMeshObstacle.enabled = false;
                    villagerRef.Moving = true;
                    villagerRef.targetResourcePosition = villagerRef.targetResource.transform.position;
                    villagerRef.NewDestination = villagerRef.targetResourcePosition;
                    newResource = true;
                    return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;
                }
                else
                {
                    return (int)StateIdentifiers.VillagerStates.IDLE_VILLAGER;
                }
            }
        }

		if (villagerRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
			return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;

		return TypeIdentifier;
	}
    /// <summary>
    /// The nearest of the given transforms, or null when the array is empty.
    /// </summary>
    Transform GetClosestTownHall(Transform[] builds)
    {
        Transform bestTarget = null;
        float closestDistance = Mathf.Infinity;
        Vector3 currentPosition = villagerRef.transform.position;

        foreach (Transform potentialTarget in builds)
        {
            float dTatget = Vector3.Distance(potentialTarget.position, currentPosition);

            if (dTatget < closestDistance)
            {
                bestTarget = potentialTarget;
                closestDistance = dTatget;
                    
            }
        }

        return bestTarget;
    }
}
