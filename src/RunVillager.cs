using UnityEngine;

/// <summary>
/// State the villager stays in while its nav agent walks to a destination; each frame
/// MustChangeState decides where it goes next.
/// </summary>
public class RunVillager : BaseState
{
    private Villager villagerRef;
    private int animationHash;

    public RunVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
    {
        villagerRef = newVill;

        animationHash = Animator.StringToHash("Moving");
    }

    public override int TypeIdentifier { get { return VillagerStateMachine.RUN_VILLAGER_STATE; } }

    public override void EnterState()
    {
        base.EnterState();
        villagerRef.Animator.SetBool(animationHash, true);

        // Clearing the flag on entry marks the pending player order as consumed by this run.
        villagerRef.PlayerOrderReceived = false;
    }

    public override void Update(float dt)
    {
        base.Update(dt);
    }

    public override void ExitState()
    {
        base.ExitState();
        villagerRef.Animator.SetBool(animationHash, false);
    }

    /// <summary>
    /// The order of checks is the priority: death, arriving at a build site, reaching a resource,
    /// delivering to the town hall, then stopping idle.
    /// </summary>
    public override int MustChangeState()
    {
        //dead
        if (villagerRef.Dead)
        {
            return VillagerStateMachine.DYING_VILLAGER_STATE;
        }
        //if we are going to build, we change to building state when we arrive
        if (villagerRef.OnTheWayToBuild && villagerRef.DistToBuildPos() <= villagerRef.MinDistToStartBuilding)
        {
            villagerRef.OnTheWayToBuild = false;
            // Setting the destination to the current position stops the agent on the spot before
            // building starts.
            villagerRef.NewDestination = villagerRef.transform.position; //we stand where we are
            villagerRef.Moving = true;
            return VillagerStateMachine.BUILDING_VILLAGER_STATE;
        }

        //If he has a target
        if (villagerRef.targetResource != null)
        {
            //we check if we arrived to its position
            if ((villagerRef.mining || villagerRef.choping) && villagerRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon
                && Vector3.Distance(villagerRef.transform.position, villagerRef.targetResource.position) < villagerRef.targetResource.GetComponent<UnityEngine.AI.NavMeshObstacle>().radius + 1)
            {
                return VillagerStateMachine.GET_RESOURCE_VILLAGER_STATE;
            }
        }
        else //He does not exist anymore, he was removed when the mine or tree pieces finished
        {
            // With no target left only chopping looks for a replacement; mining is simply dropped.
            villagerRef.mining = false;
            //find closest tree now
            if (villagerRef.choping)
            {
                if (villagerRef.GetClosestTree())
                {
                    // The villager's own obstacle is turned off so it does not block its own path
                    // while the agent moves.
                    villagerRef.NavMeshObstacle.enabled = false;
                    villagerRef.Moving = true;
                    // GetClosestTree has just set targetResource, so reading its position here is
                    // valid.
                    villagerRef.targetResourcePosition = villagerRef.targetResource.position;
                    villagerRef.NewDestination = villagerRef.targetResourcePosition;
                }
                else //no more trees
                {
                    villagerRef.choping = false;
                }
            }
        }
        //if he has wood or gold and the townHall to deliver them
        if (villagerRef.townHall != null)
        {
            return VillagerStateMachine.RETURN_RESOURCE_VILLAGER_STATE;
        }
        if (!villagerRef.choping && !villagerRef.mining) //not running to complete his order
        {
            //if he stopped standing
            if (villagerRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon)
            {
                return VillagerStateMachine.IDLE_VILLAGER_STATE;
            }
        }
        return VillagerStateMachine.RUN_VILLAGER_STATE;
    }
}
