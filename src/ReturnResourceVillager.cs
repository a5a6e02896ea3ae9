/*
 * Carries a villager's gold and wood to the nearest town hall: MustChangeState picks a hall if
 * none is set. Once the villager is within the hall's obstacle radius plus one unit, it adds the
 * load to the player, sends the villager back to its resource or to the closest tree, empties the
 * load and switches to running.
 */
using UnityEngine;
using UnityEngine.AI;

public class ReturnResourceVillager : BaseState
{
	private Villager villagerRef;
	private int animationHash;
    private int goldAnimationHash;
    private int woodAnimationHash;


	public ReturnResourceVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef = newVill;
		animationHash = Animator.StringToHash("Moving");
        goldAnimationHash = Animator.StringToHash("Gold");
        woodAnimationHash = Animator.StringToHash("Wood");
    }



	public override int TypeIdentifier { get { return (int)StateIdentifiers.VillagerStates.RETURN_RESOURCE_VILLAGER; } }


	public override void EnterState()
	{
		base.EnterState();
		villagerRef.Animator.SetBool(animationHash, true);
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
        // Clearing the hall on exit makes the next trip choose the nearest hall afresh.
        villagerRef.townHall = null;
    }

	public override int MustChangeState()
	{
        if(villagerRef.Dead)
            return (int)StateIdentifiers.VillagerStates.DYING_VILLAGER;

        if (villagerRef.townHall != null)
        {

            // With an obstacle radius of 3, delivery happens once the villager is within 4 units
            // of the hall's centre.
            if (Vector3.Distance(villagerRef.transform.position, villagerRef.townHall.transform.position) <= 
                                 villagerRef.townHall.GetComponent<NavMeshObstacle>().radius + 1f)
            {

                //Here we deliver the gold inventory to the player trough the villager
                villagerRef.playerRef.Gold += villagerRef.gold;
                villagerRef.playerRef.Wood += villagerRef.wood;



                //If the resource still exists, we send the villager back to it
                if (villagerRef.targetResource != null)
                {
                    // Disabling the obstacle lets the agent move again; the gathering flags are
                    // restored from what was carried, so a gold load resumes mining and a wood
                    // load resumes chopping.
                    villagerRef.NavMeshObstacle.enabled = false;

                    villagerRef.Moving = true;
                    villagerRef.NewDestination = villagerRef.targetResource.transform.position;

                    if (villagerRef.gold != 0)
                    {
                        villagerRef.mining = true;
                    }
                    if (villagerRef.wood != 0)
                    {
                        villagerRef.choping = true;
                    }
                }
                //Here we give more workload to the villager
                else
                {
                    // Only a wood carrier is given a new tree; a gold carrier whose mine is gone
                    // gets no new destination.
                    if (villagerRef.wood != 0 &&
                        villagerRef.GetClosestTree())
                    {
                        villagerRef.NavMeshObstacle.enabled = false;

                        villagerRef.Moving = true;
                        villagerRef.targetResourcePosition = villagerRef.targetResource.transform.position;
                        villagerRef.NewDestination = villagerRef.targetResourcePosition;
                        villagerRef.choping = true;
                    }
                }

                // The load is emptied only after both branches have read it to choose the next
                // job.
                villagerRef.gold = 0;
                villagerRef.wood = 0;

                villagerRef.Animator.SetBool(goldAnimationHash, false);
                villagerRef.Animator.SetBool(woodAnimationHash, false);
                return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;
            }


        }
        else
        {
            // Without a set hall, the nearest one is chosen and the agent is steered there
            // directly; with no halls at all, the villager drops to running.
            if(villagerRef.playerRef.townHalls != null && villagerRef.playerRef.townHalls.Length > 0)
            {
                villagerRef.townHall = GetClosestTownHall(villagerRef.playerRef.townHalls);
                villagerRef.NavMeshAgent.destination = villagerRef.townHall.position;
            }
            else
            {
                return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;
            }

        }

        if (villagerRef.PlayerOrderReceived)
            return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;


        return TypeIdentifier;
	}

    Transform GetClosestTownHall(Transform[] builds)
    {
        Transform bestTarget = null;
        float closestDistance = Mathf.Infinity;
        Vector3 currentPosition = villagerRef.transform.position;

        // A null array falls back to every TownHall in the scene.
        if (builds == null)
        {
            TownHall[] townHalls = GameObject.FindObjectsOfType<TownHall>();
            builds = new Transform[townHalls.Length];

            for (int i = 0; i < townHalls.Length; i++)
            {
                builds[i] = townHalls[i].transform;
            }
        }


        // A linear nearest search: ties keep the earlier entry because the comparison is strict,
        // and an empty array returns null.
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
